/*
 * Shows a premium-purchase popup. Active logs the press, plays the open sound, registers the panel
 * with BackButton and fills the price from MasterControl entry 3. GetPremium closes the panel
 * before starting the purchase and a connection check.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class PremiumPanel : MonoBehaviour, OnBack, ICleanable
{
    [SerializeField] Text priceText;

    public void Clean()
    {
        
    }

    void Start()
    {
        
    }

    public void Deactive()
    {
        BackButton.Instance.Done();
        gameObject.active = false;
    }

    public void Active()
    {
        FireBaseManager.Instance.LogPressPremium();
        SoundManager.Instance.PlaySFX(SFX.popUpOpen,1f);
        BackButton.Instance.SetUp(this);
        gameObject.active = true;
        Init();
    }

    public void Init()
    {
        priceText.text = MasterControl.Instance.GetPrice(3);
    }

    public void Back()
    {
        GetComponent<Animator>().SetTrigger("Close");
        SoundManager.Instance.PlaySFX(SFX.popUpClose, 1f);
    }

    /// <summary>
    /// Unlike OnBack, which only plays the close animation and sound, Close also calls
    /// BackButton.Back(false).
    /// </summary>
    public void Close()
    {
        Back();
        BackButton.Instance.Back(false);
    }
    public void OnBack()
    {
        Back();
    }
    public void GetPremium()
    {
        Close();
        MasterControl.Instance.BuyPremium();
        MasterControl.Instance.CheckConnection();
    }
}

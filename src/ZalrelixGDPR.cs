/*
 * Shows a consent panel about 1.8 seconds after start unless agreement is already saved in
 * PlayerPrefs. Accepting stores the flag and hides this object. Cancelling only hides the panel
 * and re-enables the full-screen button, so the panel appears again on the next launch.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ZalrelixGDPR : MonoBehaviour
{
    public Button FullScreenButton;
    public GameObject ButtonPanel;

    /// <summary>
    /// Stored as 1 or 0 under "IsAgreeGDPR"; a missing key or any stored value other than 1 reads
    /// as false.
    /// </summary>
    public bool IsAgreeGDPR {
        get => PlayerPrefs.GetInt("IsAgreeGDPR", 0) == 1;
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("IsAgreeGDPR", 1);
            }
            else
            {
                PlayerPrefs.SetInt("IsAgreeGDPR", 0);
            }
        }
    }

    private void Start()
    {
        StartCoroutine(WaitToStart());
    }

    public void OnCancelClick()
    {
        FullScreenButton.interactable = true;
        ButtonPanel.SetActive(false);
    }

    public void OnEnterClick()
    {
        IsAgreeGDPR = true;
        ButtonPanel.SetActive(false);
        gameObject.SetActive(false);
    }

    private IEnumerator WaitToStart()
    {
        yield return new WaitForSeconds(1.8f);
        gameObject.SetActive(!IsAgreeGDPR);
        ButtonPanel.SetActive(!IsAgreeGDPR);
    } 
}

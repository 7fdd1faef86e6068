/*
 * Exit confirmation popup that registers with BackButton while shown. Back and OnBack only start
 * the Close animation and sound. Close also calls BackButton.Back(false), and Quit ends the app by
 * killing its process.
 */
using UnityEngine;

public class Exit : MonoBehaviour,OnBack {
	
	void Start () {
        
    }

    

    public void Deactive() {
        BackButton.Instance.Done();
        this.gameObject.active = false;
    }

    public void Active() {
        BackButton.Instance.SetUp(this);
        SoundManager.Instance.PlaySFX(SFX.popUpOpen, 1f);
        this.gameObject.active = true;
    }

    public void Back() {

        GetComponent<Animator>().SetTrigger("Close");
        SoundManager.Instance.PlaySFX(SFX.popUpClose, 1f);
    }

    public void OnBack() {


        Back();
    }

    public void Close() {
        SoundManager.Instance.PlaySFX(SFX.clickSFX, 1f);
        Back();
        BackButton.Instance.Back(false);
    }

    public void Quit() {
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }
}

/*
 * Flashes an image over the screen: it fades in over 0.2 s, holds, fades out over 0.2 s, and is
 * then hidden. Start sets the singleton that callers use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Flash : MonoBehaviour {
    public static Flash Instance;
    [SerializeField]
    Image flashImage;
	// Use this for initialization
	void Start () {
        Instance = this;
	}

    public void Active() {
        flashImage.gameObject.active = true;
        StartCoroutine(DoFlash());
    }

    private IEnumerator DoFlash() {
        // Alpha snaps to 0 and the fade-in starts a frame later, so each flash begins from
        // transparent.
        flashImage.CrossFadeAlpha(0f, 0f, true);
        yield return null;
        flashImage.CrossFadeAlpha(1f, 0.2f, true);
        yield return new WaitForSeconds(0.3f);
        System.GC.Collect();
        flashImage.CrossFadeAlpha(0f, 0.2f, true);
        yield return new WaitForSeconds(0.2f);
        Deactive();
    }

    public void Deactive() {
        flashImage.gameObject.active = false;
    }
}

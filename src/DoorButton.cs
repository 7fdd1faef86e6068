/*
 * Runs a door button once: the first collision with an object tagged Block or StarBox plays the
 * Active animation, calls Active on each linked listener, and plays a sound. Start tints the
 * sprite from the theme materials. It uses the button's own type when one is set, and the current
 * level map's theme otherwise.
 */
using UnityEngine;

public class DoorButton : MonoBehaviour {
    Animator ani;
    [SerializeField]
    GameObject[] obj;
    IOnButtonActivated[] listenner;
    bool active = false;
	// Use this for initialization
	void Start () {
        ani = GetComponent<Animator>();
        // One listener slot per serialized object, filled in the same order as obj.
        listenner = new IOnButtonActivated[obj.Length];

        for (int i = 0; i < obj.Length; i++) {
            listenner[i] = obj[i].GetComponent<IOnButtonActivated>();
        }
        int themeId = GameController.Instance.levelGenerator.selectedLevelMap.themeId;
        if (!type.Equals(BlockType.None)) {
            // The enum value minus one picks the material, so type 1 uses themeMaterials[0].
            sr.color = Controller.Instance.themeMaterials[((int)type) - 1].color;
        } else {
            sr.color = Controller.Instance.themeMaterials[themeId].color;
        }
    }
    [SerializeField]
    SpriteRenderer sr;
    [SerializeField]
    BlockType type;
    public void OnCollisionEnter2D(Collision2D c) {
        if (!active) {
            if (c.collider.CompareTag("Block") || c.collider.CompareTag("StarBox")) {
                ani.SetTrigger("Active");
                for (int i = 0; i < listenner.Length; i++) {
                    listenner[i].Active();
                }
                active = true;
                SoundManager.Instance.PlaySFX(SFX.button2, 0.4f);
            }
        }
	}
}

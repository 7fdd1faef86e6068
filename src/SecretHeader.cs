/*
 * Switches the Spine character on a SkeletonGraphic between looping walk and idle animations and a
 * one-shot jump, each replacing whatever is playing on track 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Spine.Unity;
using Spine;

public class SecretHeader : MonoBehaviour
{
    public SkeletonGraphic ani;

    void Start()
    {
        
    }

    public void Walk()
    {
        ani.AnimationState.SetAnimation(0, "animation", true);
    }
    public void Jump()
    {
        // Not looped, so the jump plays once and stays on its last frame until another animation
        // is set.
        ani.AnimationState.SetAnimation(0, "jump", false);
    }
    public void Idle()
    {
        ani.AnimationState.SetAnimation(0, "wait", true);
    }
}

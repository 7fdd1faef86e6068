/*
 * Runs the loading screen while the game scene (build index 1) loads additively in the background.
 * Start starts the load coroutine and a looping dot animation on the label. DoLoad holds scene
 * activation until the load reaches 0.9 progress and a minimum frame-count delay has passed. It
 * then plays the character's jump and activates the scene once the jump has had time to finish.
 * Clicking the mouse also triggers the jump, and isJumping keeps overlapping jumps from restarting
 * the animation.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameLoader : MonoBehaviour
{
    public static GameLoader Instance;

    public SkeletonGraphic momo;
    [SerializeField] private GameObject obj;
    [SerializeField] private Animator ani;
    [SerializeField] private UnityEngine.UI.Text text;

    [SerializeField] private string apiKey = string.Empty;

    private void Start()
    {
        Instance = this;
        isUnloaded = false;
        obj.SetActive(true);
        loading = SceneManager.GetActiveScene();
        LoadScene();
        StartCoroutine(AnimateLoadingText());
    }
    public void Walk()
    {
        momo.AnimationState.SetAnimation(0, "animation", true);
    }
    public void Jump()
    {
        // Both Update and DoLoad call Jump, so this guard stops a second call from restarting the
        // jump while one is in progress.
        if (isJumping)
        {
            return;
        }
        isJumping = true;
        StartCoroutine(Jumping());
    }
    IEnumerator Jumping()
    {
        // The jump track does not loop, so after 0.5 s the coroutine puts the looping idle
        // animation back on track 0 and clears isJumping.
        momo.AnimationState.SetAnimation(0, "jump", false);
        yield return new WaitForSeconds(0.5f);
        Idle();
        isJumping = false;
    }
    public void Idle()
    {
        momo.AnimationState.SetAnimation(0, "wait", true);
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !isJumping)
        {
            Jump();
        }
    }
    public void LoadScene()
    {
        StartCoroutine(DoLoad());
    }
    private IEnumerator AnimateLoadingText()
    {
        // Each pass shows the same prefix with 0, 1, 2, 3, 2 and then 1 dots, each for 0.15 s, so
        // one full cycle takes 0.9 s.
        while (enabled)
        {
            text.text = "加载中";
            yield return new WaitForSeconds(0.15f);
            text.text = "加载中.";
            yield return new WaitForSeconds(0.15f);
            text.text = "加载中..";
            yield return new WaitForSeconds(0.15f);
            text.text = "加载中...";
            yield return new WaitForSeconds(0.15f);
            text.text = "加载中..";
            yield return new WaitForSeconds(0.15f);
            text.text = "加载中.";
            yield return new WaitForSeconds(0.15f);
        }
    }

    IEnumerator DoLoad()
    {
        Scene loading = SceneManager.GetSceneAt(0);
        AsyncOperation async = SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive);
        game = SceneManager.GetSceneAt(1);
        // While allowSceneActivation is false, Unity stops the reported progress at 0.9 and does
        // not activate the scene, so the loop below waits for that value rather than 1.
        async.allowSceneActivation = false;
        SceneManager.SetActiveScene(loading);
        float timer = 0.0f;

        while (async.progress < 0.9f)
        {
            // The timer counts frames at a fixed 0.016 per frame, not real time, so reaching 1.5
            // takes at least 94 frames (1.5 / 0.016 = 93.75). Frames spent loading count toward
            // this minimum.
            timer += 0.016f;
            yield return null;
        }
        while (timer < 1.5f)
        {
            timer += 0.016f;
            yield return null;
        }
        Jump();
        // Waits 0.65 s, a little longer than the 0.5 s jump, so the character is back in idle
        // before the game scene activates.
        yield return new WaitForSeconds(0.65f);
        Load(async);
    }
    private Scene game;
    private Scene loading;
    private bool isJumping = false;
    private bool isUnloaded;
    public void Unload()
    {
        isUnloaded = true;
    }
    public void Load(AsyncOperation async)
    {
        async.allowSceneActivation = true;
    }
}

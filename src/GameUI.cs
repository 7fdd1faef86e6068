/*
 * Drives the in-level HUD. SetUp configures each level: mode name, theme colours, the zero-padded
 * level number and, in challenge mode only, the scroller that pans the camera. The three
 * SetRequirement_Mode methods refresh the cut, star, mass and box counters and briefly scale up
 * any value that changed. Hide and Show slide the panel off and on screen. canPress is the shared
 * gate for the buttons. Opening panels, dragging the scroller and showing the result clear it.
 * SetUp, Clean, OnNotScroll and the end of MoveCamera set it again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour, ICleanable
{
    [SerializeField] private Text totalSliceText;
    [SerializeField] private Text totalStarText;
    [SerializeField] private Text totalMassText;
    [SerializeField] private Image hintButtonPanel;
    [SerializeField] private Image skipButtonPanel;
    [SerializeField] private Image amountHintImage;
    [SerializeField] private Image amountSkipImage;

    [SerializeField] private Sprite buttonEmptySprite;
    [SerializeField] private Sprite buttonDefaultSprite;
    [SerializeField] private Sprite starSprite;
    [SerializeField] private Sprite candySprite;
    [SerializeField] private Sprite boxSprite;
    [SerializeField] private Text hintButtonText;
    [SerializeField] private Text skipButtonText;
    [SerializeField] private Text currentLevelText;
    [SerializeField] private Text sliceModeText;
    [SerializeField] private Text modeNameText;

    public HintPanel_Stuck hintPanel_Stuck;
    public HintPanel hintPanel;
    public SkipPanel skipPanel;

    private Transform _transform;
    private Coroutine hideUI;

    [SerializeField] private Transform bottomPanel;
    [SerializeField] private Transform sliceTextTransform;
    [SerializeField] private Animator sliceTextAni;
    public ResultPanel result;

    [SerializeField] private GameObject hintAmountPanel;
    [SerializeField] private GameObject skipAmountPanel;

    public Transform startPosPointer;
    public Transform endPosPointer;
    public Transform wormPos;
    [SerializeField] private Animator wormAni;
    private int retryCount = 0;
    public bool canPress = true;

    [HideInInspector]
    public int currentCut;
    [HideInInspector]
    public int maxCut;

    private Vector3 toPos;
    private Vector3 toScale;
    private Vector3 defPos;
    private Vector3 defScale;
    [SerializeField] private Vector3 initMapPosition = new Vector3(0, -1);

    [SerializeField] private GameObject skipAndHintHolder;
    [SerializeField] private GameObject hintHolder;

    [SerializeField] private Slider scroller;
    [SerializeField] private Image[] scrollerImages;
    private Transform camera;

    private LevelData levelData;
    private bool isUsingScroller;
    private bool isScrolling;
    private bool didShowMaxSlice;

    private bool isMovingCamera;

    private void Awake()
    {
        // Stores the slice counter's starting position and scale as the targets ShowingMaxSlice
        // returns to. The camera field is the CameraShake singleton's transform, so
        // CameraShake.Instance must already exist when this runs.
        wormAni = wormPos.GetComponent<Animator>();
        toPos = new Vector3(-30.3f, 96.6f, 0);
        toScale = new Vector3(1.5f, 1.5f, 1f);
        defPos = sliceTextTransform.localPosition;
        defScale = sliceTextTransform.localScale;
        camera = CameraShake.Instance.transform;

    }
    public void SetUp(LevelData levelData)
    {
        this.levelData = levelData;
        isMovingCamera = false;
        if (levelData.mode.Equals(GameMode.challenge))
        {
            isUsingScroller = true;
        }
        else
        {
            isUsingScroller = false;
        }
        // chapterNames is indexed by the mode's integer enum value, so its order must match
        // GameMode.
        modeNameText.text = Controller.chapterNames[(int)levelData.mode];
        SpriteRenderer endSprite = endPosPointer.GetComponent<SpriteRenderer>();
        // The chapter index is (level - 1) divided by the levels per chapter, using integer
        // division. For example, with 20 levels per chapter, levels 1–20 map to chapter 0 and
        // level 21 maps to chapter 1.
        Color _newColor = Controller.Instance.GetThemeColor((levelData.level - 1) / Controller.GetTotalLevelPerChapter(levelData.mode), levelData.mode);
        startPosPointer.GetComponent<SpriteRenderer>().color = _newColor;
        endSprite.color = _newColor;
        int lv = levelData.level;
        currentLevelText.text = string.Empty;
        // Pads the level number to three digits with grey leading zeros: 7 becomes grey "00" plus
        // "7", 42 becomes grey "0" plus "42", and 100 or more gets no padding.
        if (lv < 10)
        {
            currentLevelText.text += "<color=#878787>00</color>";
        }
        else if (lv < 100)
        {
            currentLevelText.text += "<color=#878787>0</color>";
        }
        currentLevelText.text += lv + string.Empty;
        hintHolder.transform.localPosition = new Vector3(0, 0);

        if (levelData.mode.Equals(GameMode.challenge))
        {
            scroller.gameObject.SetActive(true);
            scroller.value = 0f;
            skipAndHintHolder.SetActive(false);
            hintHolder.transform.localPosition = new Vector3(86.2f, 0);
            // A y of -1 marks the first setup since Hide. In that case the view scrolls from the
            // top of the map (mapSize) and the first hint's y is stored. Later setups then start
            // directly at that stored height.
            if (initMapPosition.y == -1)
            {
                // A speed of 0.01 closes only 1% of the remaining gap each frame, which gives a
                // slow, deliberate pan. Passing true lets a mouse click end it early.
                StartCoroutine(MoveCamera(new Vector3(0f, GameController.Instance.levelGenerator.selectedLevelMap.mapSize), 0.01f, true));
                initMapPosition.y = GameController.Instance.levelGenerator.selectedLevelMap.GetFirstHintPosition().y;
            }
            else
            {
                StartCoroutine(MoveCamera(new Vector3(0f, initMapPosition.y), 0.01f, true));
            }
        }
        else
        {
            scroller.gameObject.SetActive(false);
            skipAndHintHolder.SetActive(true);
        }
        amountHintImage.color = amountSkipImage.color = Controller.Instance.GetThemeColor(0, levelData.mode);
        // Places the camera at the bottom straight away. Any MoveCamera started above waits 0.1 s
        // before it begins changing the scroller.
        SetCamera(0f);
        canPress = true;
    }
    public void SetCamera(float rate)
    {
        // rate is a fraction of the map height. For example, rate 0.5 on a map of size 40 puts the
        // camera at y = 20.
        camera.localPosition = new Vector3(0, rate * GameController.Instance.levelGenerator.selectedLevelMap.mapSize);
    }
    public void SetCamera(Vector3 to)
    {
        StartCoroutine(MoveCamera(to, 0.3f, true));
    }
    private IEnumerator MoveCamera(Vector3 toPos, float speed = 0.3f, bool canSkip = false)
    {
        // After the 0.1 s delay, a coroutine that finds another pan already running exits instead
        // of fighting it over the scroller value.
        yield return new WaitForSeconds(0.1f);
        if (isMovingCamera)
        {
            yield break;
        }
        isMovingCamera = true;
        // Converts the world y into a scroller fraction, capped at 1 but not clamped below 0. For
        // example, y = 30 on a map of size 40 gives 0.75.
        float to = Mathf.Min(toPos.y / GameController.Instance.levelGenerator.selectedLevelMap.mapSize, 1f);
        while (Mathf.Abs(scroller.value - to) > 0.01f)
        {
            // Each frame the scroller moves the fraction given by speed toward the target. At 0.3
            // the remaining gap shrinks to 70% per frame, and the loop ends once it is within
            // 0.01.
            scroller.value = Mathf.LerpUnclamped(scroller.value, to, speed);
            if (canSkip && Input.GetMouseButtonDown(0))
            {
                break;
            }
            yield return null;
        }
        isMovingCamera = false;
        // canPress is set again even if the pan was cut short by a click. This releases buttons
        // that were blocked while the view was moving.
        canPress = true;
    }
    public void OnScroll()
    {
        // Blocks HUD buttons while the scroller is being dragged, so a drag does not also count as
        // a button press. The camera follows the scroller value directly.
        canPress = false;
        isScrolling = true;
        SetCamera(scroller.value);
        for (int i = 0; i < scrollerImages.Length; i++)
        {
            scrollerImages[i].CrossFadeAlpha(1f, 0f, true);
        }
    }
    public void OnNotScroll()
    {
        isScrolling = false;
        for (int i = 0; i < scrollerImages.Length; i++)
        {
            scrollerImages[i].CrossFadeAlpha(0.4f, 0.1f, true);
        }
        canPress = true;
    }
    public void UpdatePointer(Vector2 s, Vector2 e)
    {
        // Both pointers get a fixed z of -5, so only the 2D positions come from the caller.
        Vector3 start = new Vector3(s.x, s.y, -5);
        Vector3 end = new Vector3(e.x, e.y, -5);
        startPosPointer.localPosition = start;
        endPosPointer.localPosition = end;
    }
    public void UpdateHintAndSkipInfo()
    {
        int totalHint = PrefInfo.GetTotalHint();
        int totalSkip = PrefInfo.GetTotalSkip();
        hintButtonText.text = "0";
        skipButtonText.text = "0";
        // A zero count hides its badge. The label is still reset to "0" first, so it never keeps a
        // stale number.
        if (totalHint != 0)
        {
            hintAmountPanel.active = true;
            hintButtonText.text = totalHint + string.Empty;
        }
        else
        {
            hintAmountPanel.active = false;
        }
        if (totalSkip != 0)
        {
            skipAmountPanel.active = true;
            skipButtonText.text = totalSkip + string.Empty;
        }
        else
        {
            skipAmountPanel.active = false;
        }
    }
    int countWarning = 0;
    public void MaxWarning()
    {
        // Every call shakes the camera and pops the label. Every third call also opens the
        // tutorial message with the stored currentCut and maxCut, then resets the count. Clean
        // resets the count as well.
        countWarning++;
        StartCoroutine(PopText(sliceModeText.transform));
        CameraShake.Instance.Shake(0.05f, 0.08f);
        if (countWarning >= 3)
        {
            countWarning = 0;
            
            Controller.Instance.messagePanel.SetUp(string.Empty, string.Empty, "...");
            Controller.Instance.messagePanel.MaxSliceTut(currentCut, maxCut);
            Controller.Instance.messagePanel.Active();
        }
    }
    public void ShowMaxSlice()
    {
        // Runs once per level. Hide and ShowResult clear didShowMaxSlice so the effect can run
        // again on the next level.
        if (didShowMaxSlice)
        {
            return;
        }
        didShowMaxSlice = true;
        StartCoroutine(ShowingMaxSlice());
    }
    private bool isPopping = false;
    private IEnumerator ShowingMaxSlice()
    {
        yield return new WaitForSeconds(0.5f);
        // Grows the slice counter toward a scale of 1.5 and a fixed position at 30% per frame,
        // until x is within 0.02 of 1.5. It holds for 1 s, then eases back at 40% per frame and
        // snaps to the exact defaults.
        while (sliceTextTransform.localScale.x < toScale.x - 0.02f)
        {
            sliceTextTransform.localScale = Vector3.Lerp(sliceTextTransform.localScale, toScale, 0.3f);
            sliceTextTransform.localPosition = Vector3.Lerp(sliceTextTransform.localPosition, toPos, 0.3f);
            yield return null;
        }
        float timer = 1f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        while (sliceTextTransform.localScale.x > defScale.x + 0.02f)
        {
            sliceTextTransform.localScale = Vector3.Lerp(sliceTextTransform.localScale, defScale, 0.4f);
            sliceTextTransform.localPosition = Vector3.Lerp(sliceTextTransform.localPosition, defPos, 0.4f);
            yield return null;
        }
        sliceTextTransform.localPosition = defPos;
        sliceTextTransform.localScale = defScale;
    }

    public void SetRequirement_Mode1(int currentCut, int totalCut, int currentStar, int totalStar, bool isSliceLimit = false)
    {
        if (isSliceLimit)
        {
            // The counts are stored only in limit mode, because MaxWarning shows them in its
            // tutorial message.
            this.currentCut = currentCut;
            this.maxCut = totalCut;
            sliceModeText.text = "最大值";
            if (currentCut == totalCut)
            {
                sliceModeText.color = Color.red;
                StartCoroutine(PopText(sliceModeText.transform));
            }
            else
            {
                // Light grey (192/255 per channel) is the normal label colour. Red marks that the
                // cut limit has been reached.
                sliceModeText.color = new Color(0.7529412f, 0.7529412f, 0.7529412f, 1f);
            }

        }
        else
        {
            sliceModeText.text = "切割次数";
            sliceModeText.color = new Color(0.7529412f, 0.7529412f, 0.7529412f, 1f);
        }
        // The enlarge effect runs only at the start of a level (no cuts yet) that allows more than
        // one cut.
        if (totalCut > 1 && currentCut == 0)
        {
            ShowMaxSlice();
        }
        totalStarText.gameObject.active = true;
        totalSliceText.gameObject.active = true;
        totalMassText.gameObject.active = false;

        // The old text is compared before it is overwritten below, so a pop runs only when a value
        // actually changes. Because PopText shares one isPopping flag, a star pop started here
        // makes the slice pop in the same call do nothing.
        if (!totalStarText.text.Equals(currentStar + "/" + totalStar))
        {
            StartCoroutine(PopText(totalStarText.transform));
        }
        if (!totalSliceText.text.Equals(currentCut + "/" + totalCut))
        {
            // Snaps the slice counter back to its default place first, so a changed value pops
            // from its resting size rather than from the middle of ShowingMaxSlice.
            sliceTextTransform.localPosition = defPos;
            sliceTextTransform.localScale = defScale;
            StartCoroutine(PopText(totalSliceText.transform));
        }

        totalSliceText.text = currentCut + "/" + totalCut;
        totalStarText.text = currentStar + "/" + totalStar;
    }
    public void SetRequirement_Mode2(int currentCut, int totalCut, float currentMass, int totalMass, BlockType type, bool isSliceLimit = false)
    {
        if (isSliceLimit)
        {
            this.currentCut = currentCut;
            this.maxCut = totalCut;
            sliceModeText.text = "最大值";
            if (currentCut == totalCut)
            {
                sliceModeText.color = Color.red;
                StartCoroutine(PopText(sliceModeText.transform));
            }
            else
            {
                sliceModeText.color = new Color(0.7529412f, 0.7529412f, 0.7529412f, 1f);
            }
        }
        else
        {
            sliceModeText.text = "切割次数";
            sliceModeText.color = new Color(0.7529412f, 0.7529412f, 0.7529412f, 1f);
        }

        if (totalCut > 1 && currentCut == 0)
        {
            ShowMaxSlice();
        }
        totalStarText.gameObject.active = false;
        totalSliceText.gameObject.active = true;
        totalMassText.gameObject.active = true;
        // The mass is cut to an integer for both the comparison and the display. For example, 12.9
        // shows and compares as "12".
        if (!totalMassText.text.Equals(((int)currentMass) + "/" + totalMass))
        {
            StartCoroutine(PopText(totalMassText.transform));
        }
        if (!totalSliceText.text.Equals(currentCut + "/" + totalCut))
        {
            sliceTextTransform.localPosition = defPos;
            sliceTextTransform.localScale = defScale;
            StartCoroutine(PopText(totalSliceText.transform));
        }
        totalSliceText.text = currentCut + "/" + totalCut;
        totalMassText.text = ((int)currentMass) + "/" + totalMass;
        totalMassText.GetComponentInChildren<Image>().sprite = boxSprite;
        if (!type.Equals(BlockType.None))
        {
            // themeMaterials is indexed at type - 1, so the block type with value 1 uses material
            // 0.
            totalMassText.GetComponentInChildren<Image>().color = Controller.Instance.themeMaterials[(int)type - 1].color;
        }
        else
        {
            if (GameController.Instance.selectedLevelData.mode.Equals(GameMode.normal))
            {
                // With no block type, normal mode colours the icon by the current chapter, using
                // the same formula as SetUp. Other modes use the single theme colour for the mode.
                totalMassText.GetComponentInChildren<Image>().color = Controller.Instance.GetThemeColor((GameController.Instance.selectedLevelData.level - 1) / Controller.GetTotalLevelPerChapter(GameMode.normal), GameController.Instance.selectedLevelData.mode);
            }
            else
            {
                totalMassText.GetComponentInChildren<Image>().color = Controller.Instance.GetThemeColor(GameController.Instance.selectedLevelData.mode);
            }
        }
    }
    private IEnumerator PopText(Transform obj)
    {
        // One flag serves all texts, so only one pop runs at a time and any pop requested during
        // it is dropped.
        if (isPopping) { yield break; }
        isPopping = true;
        Vector3 defScale = obj.localScale;
        Vector3 toScale = defScale + new Vector3(0.2f, 0.2f);
        // Grows by 0.2 toward the target at 50% per frame. From scale 1 it goes 1.1, 1.15, 1.175,
        // 1.1875, 1.19375 and stops after five frames, then snaps to 1.2. It shrinks back the same
        // way and snaps to the starting scale.
        while (obj.localScale.x < toScale.x - 0.01f)
        {
            obj.localScale = Vector3.Lerp(obj.localScale, toScale, 0.5f);
            yield return null;
        }
        obj.localScale = toScale;
        while (obj.localScale.x > defScale.x + 0.01f)
        {
            obj.localScale = Vector3.Lerp(obj.localScale, defScale, 0.5f);
            yield return null;
        }
        obj.localScale = defScale;
        isPopping = false;
    }
    public void SetRequirement_Mode3(int currentCut, int totalCut, int currentBox, int totalZone, bool isSliceLimit = false)
    {
        if (isSliceLimit)
        {
            sliceModeText.text = "最大值";
            this.currentCut = currentCut;
            this.maxCut = totalCut;
            if (currentCut == totalCut)
            {
                sliceModeText.color = Color.red;
                StartCoroutine(PopText(sliceModeText.transform));
            }
            else
            {
                sliceModeText.color = new Color(0.7529412f, 0.7529412f, 0.7529412f, 1f);
            }
        }
        else
        {
            sliceModeText.text = "切割次数";
            sliceModeText.color = new Color(0.7529412f, 0.7529412f, 0.7529412f, 1f);
        }
        if (totalCut > 1 && currentCut == 0)
        {
            ShowMaxSlice();
        }
        totalStarText.gameObject.active = false;
        totalSliceText.gameObject.active = true;
        totalMassText.gameObject.active = true;
        if (!totalMassText.text.Equals(currentBox + "/" + totalZone))
        {
            StartCoroutine(PopText(totalMassText.transform));
        }
        if (!totalSliceText.text.Equals(currentCut + "/" + totalCut))
        {
            sliceTextTransform.localPosition = defPos;
            sliceTextTransform.localScale = defScale;
            StartCoroutine(PopText(totalSliceText.transform));
        }
        totalSliceText.text = currentCut + "/" + totalCut;
        totalMassText.text = currentBox + "/" + totalZone;
        Image img = totalMassText.GetComponentInChildren<Image>();
        LevelData levelData = GameController.Instance.selectedLevelData;
        img.sprite = starSprite;
        if (levelData.mode.Equals(GameMode.christmas))
        {
            img.color = Color.white;
        }
        else if (levelData.mode.Equals(GameMode.halloween))
        {
            img.color = new Color(1f, 0.9058824f, 0.827451f);
        }
        else
        {
            // Same chapter formula as SetUp. Here the chapter indexes themeMaterials directly,
            // without Mode2's -1 offset.
            int _chapter = (levelData.level - 1) / Controller.GetTotalLevelPerChapter(levelData.mode);
            // The star icon is recolored for the theme whose material is named "海洋" and is
            // black for the rest.
            if (Controller.Instance.themeMaterials[_chapter].name.Equals("海洋"))
            {
                img.color = new Color(1f, 0.9058824f, 0.827451f);
            }
            else
            {
                img.color = Color.black;
            }
        }
    }

    public void Hide()
    {
        if (_transform == null) _transform = transform;
        // The slide runs only while the object is active, because Unity cannot start a coroutine
        // on an inactive GameObject. The two resets let the next level show the max-slice effect
        // again and recompute the challenge start position.
        if (gameObject.active)
        {
            hideUI = StartCoroutine(HideUI());
            didShowMaxSlice = false;
            initMapPosition.y = -1;
        }
    }
    public void Show()
    {
        // The object is activated before the check below so that ShowUI can be started.
        Active();
        if (_transform == null) _transform = transform;
        if (gameObject.active)
        {
            // A slide-out still running would pull the other way and deactivate the shown HUD.
            if (hideUI != null) StopCoroutine(hideUI);
            StartCoroutine(ShowUI());
        }
    }
    IEnumerator HideUI()
    {
        Vector2 to = new Vector2(550f, 0f);
        // The target is 550 but the loop stops once x passes 500. A lerp never reaches its target
        // exactly, so aiming past the threshold makes the loop end in a finite number of frames.
        // The panel is then snapped to 500 and deactivated.
        while (_transform.localPosition.x < 500f)
        {
            _transform.localPosition = Vector3.Lerp(_transform.localPosition, to, 0.3f);
            yield return null;
        }
        _transform.localPosition = new Vector3(500f, 0f);
        Deactive();
        yield break;
    }
    IEnumerator ShowUI()
    {
        Vector2 from = new Vector2(500f, 0f);
        // Aims at -50 so that x crosses 0 instead of only approaching it. Frame by frame x goes
        // 500, 335, 219.5 and so on, and then snaps to exactly 0.
        Vector2 to = new Vector2(-50f, 0f);
        _transform.localPosition = from;
        while (_transform.localPosition.x > 0f)
        {
            _transform.localPosition = Vector3.Lerp(_transform.localPosition, to, 0.3f);
            yield return null;
        }
        _transform.localPosition = new Vector3(0f, 0f);
        yield break;
    }
    public void Active()
    {
        gameObject.active = true;
    }
    public void Deactive()
    {
        gameObject.active = false;
    }


    public void Back()
    {
        if (!canPress)
        {
            return;
        }
        // Leaving the level resets the retry streak and hides the worm.
        retryCount = 0;
        wormPos.gameObject.active = false;
        GameController.Instance.Close();
    }
    public void Retry()
    {
        if (!canPress)
        {
            return;
        }
        retryCount++;
        GameController.Instance.Retry();
        // On the eighth retry in a row (count above 7), the worm appears if it is hidden and the
        // streak starts over.
        if (retryCount > 7 && !wormPos.gameObject.active)
        {
            wormPos.gameObject.active = true;
            retryCount = 0;
        }
    }
    public void ShowHintPanel()
    {
        if (!canPress)
        {
            return;
        }
        FireBaseManager.Instance.LogPressHint();
        // Buttons stay blocked while the panel is open, until canPress is set again by SetUp,
        // Clean, OnNotScroll or the end of a camera pan.
        canPress = false;
        hintPanel.Active();
    }
    public void ShowSkipPanel()
    {
        if (!canPress)
        {
            return;
        }
        FireBaseManager.Instance.LogPressSkip();
        canPress = false;
        skipPanel.Active();
    }
    public void Hint()
    {
        // The counts are refreshed only when UseHint reports success.
        if (HintManager.Instance.UseHint(GameController.Instance.levelGenerator.selectedLevelMap))
        {
            UpdateHintAndSkipInfo();
        }
    }
    public void HintStuck()
    {
        hintPanel_Stuck.Active();
    }
    public void Skip()
    {
        if (HintManager.Instance.UseSkip(GameController.Instance.levelGenerator.selectedLevelMap))
        {
            UpdateHintAndSkipInfo();
        }
    }
    public void GetMoreSkip()
    {
        MasterControl.Instance.BuySkip();
    }
    public void GetMoreHint()
    {
        MasterControl.Instance.BuyHint();
    }
    public void ShowResult(int level, int totalStar)
    {
        // Blocks buttons and clears per-level state at once, then opens the result panel after a
        // 0.7 s wait that StopWaitForResult can cancel.
        canPress = false;
        retryCount = 0;
        wormPos.gameObject.active = false;
        didShowMaxSlice = false;
        StartCoroutine(WaitShowResult(level, totalStar));

    }
    private bool stopWaiting = false;
    public void StopWaitForResult()
    {
        // The cancel flag lives for only 0.1 s, so it affects a wait already in progress and does
        // not cancel a later result. ResetStop is called by name through Invoke, so renaming it
        // would break this.
        stopWaiting = true;
        Invoke("ResetStop", 0.1f);
    }
    private void ResetStop()
    {
        stopWaiting = false;
    }
    private IEnumerator WaitShowResult(int level, int totalStar)
    {
        float timer = 0.7f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            if (stopWaiting)
            {
                // Clears the flag when it is consumed, so one cancel stops only one pending
                // result.
                stopWaiting = false;
                yield break;
            }
            yield return null;
        }
        result.Active();
        result.SetUp(level, totalStar);
    }
    
    private bool isInitSliceText = false;
    /// <summary>
    /// Resets the HUD for a new attempt as part of ICleanable. It re-enables buttons, clears the
    /// warning count, refreshes the hint and skip counts, hides both pointers and returns the slice
    /// counter to its default place.
    /// </summary>
    public void Clean()
    {
        canPress = true;
        countWarning = 0;
        UpdateHintAndSkipInfo();
        // The slice counter's default position, scale and enlarge targets are captured only on the
        // first Clean.
        if (!isInitSliceText)
        {
            isInitSliceText = true;
            toPos = new Vector3(-30.3f, 96.6f, 0);
            toScale = new Vector3(1.5f, 1.5f, 1f);
            defPos = sliceTextTransform.localPosition;
            defScale = sliceTextTransform.localScale;
        }
        startPosPointer.gameObject.active = false;
        endPosPointer.gameObject.active = false;
        sliceTextTransform.localPosition = defPos;
        sliceTextTransform.localScale = defScale;
        // When PrefInfo.IsUsingAd() is true, the bottom panel sits 50 units higher (y 125 instead
        // of 75).
        if (PrefInfo.IsUsingAd())
        {
            bottomPanel.localPosition = new Vector3(31, 125);
        }
        else
        {
            bottomPanel.localPosition = new Vector3(31, 75);
        }
    }

}

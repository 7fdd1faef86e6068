/*
 * Runs one level on its own GameObject: a mouse press and release record a swipe in screen
 * coordinates, the release hands the slice to GameController, and DoSlice splits every active
 * child Block along those two points. Check runs when a Star is collected. It tests the chosen
 * requirement once and, on success, saves the medals, refreshes the requirement display and tells
 * the listener. SetUp must run before a finish, because Check uses the listener and levelData that
 * SetUp stores.
 */
using UnityEngine;

/// <summary>One level: reads the swipe, slices the blocks, shows the requirement, reports the finish once.</summary>
public class LevelMap : MonoBehaviour
{
    public LevelData levelData;
    public int themeId;
    public float mapSize = 10f;
    // 1 = collect every star, 2 = mass of one block type, 3 = star boxes in the zone.
    [SerializeField] int requirement = 1;
    [SerializeField] int totalCut = 1;
    /// <summary>
    /// When false, DoSlice never refuses a cut, so currentCut can pass totalCut and Check then
    /// gives fewer medals.
    /// </summary>
    [SerializeField] bool isSliceLimit;
    [SerializeField] int totalMass;
    // Public too: the Collector compares block types with it.
    [SerializeField] public BlockType massType;
    [SerializeField] int totalZone;
    [SerializeField] Vector2[] hintCuts;
    public float currentMass;
    public int currentBox;
    int currentCut;
    bool isFinished;
    bool isSwiping;
    Vector2 startPos, endPos;
    IOnLevelFinished listener;

    public void SetUp(IOnLevelFinished listener, LevelData levelData)
    {
        this.listener = listener;
        this.levelData = levelData;
        currentCut = 0;
        currentMass = 0f;
        currentBox = 0;
        isFinished = false;
    }

    void Start()
    {
        SetRequirement();
    }

    void Update()
    {
        // A release is ignored unless a press was recorded, so a press made while canPress is
        // false slices nothing.
        if (Input.GetMouseButtonDown(0) && GameController.Instance.ui.canPress)
        {
            startPos = Input.mousePosition;
            isSwiping = true;
        }
        if (Input.GetMouseButtonUp(0) && isSwiping)
        {
            endPos = Input.mousePosition;
            isSwiping = false;
            GameController.Instance.DoSlice();
        }
    }

    public void DoSlice()
    {
        // With the limit on and totalCut 2, the first two cuts go through and a third only warns,
        // leaving currentCut at 2.
        if (isSliceLimit && currentCut >= totalCut)
        {
            GameController.Instance.ui.MaxWarning();
            return;
        }
        currentCut++;
        Block[] blocks = GetComponentsInChildren<Block>();
        for (int i = 0; i < blocks.Length; i++)
            blocks[i].Split(startPos, endPos);
    }

    public void SetRequirement()
    {
        GameUI ui = GameController.Instance.ui;
        // A requirement other than 1, 2 or 3 leaves the display untouched, and Check can never
        // finish it.
        if (requirement == 1)
        {
            int totalStar;
            int currentStar = CountStars(out totalStar);
            ui.SetRequirement_Mode1(currentCut, totalCut, currentStar, totalStar, isSliceLimit);
        }
        else if (requirement == 2)
            ui.SetRequirement_Mode2(currentCut, totalCut, currentMass, totalMass, massType, isSliceLimit);
        else if (requirement == 3)
            ui.SetRequirement_Mode3(currentCut, totalCut, currentBox, totalZone, isSliceLimit);
    }

    int CountStars(out int totalStar)
    {
        // Collected stars are inactive, so inactive ones are counted too.
        Star[] stars = GetComponentsInChildren<Star>(true);
        totalStar = stars.Length;
        int count = 0;
        for (int i = 0; i < stars.Length; i++)
            if (stars[i].isActivated)
                count++;
        return count;
    }

    public void Check()
    {
        if (isFinished)
            return;
        int totalStar;
        // For requirement 1 with no stars, 0 equals 0, so the first Check finishes the level.
        bool done = (requirement == 1 && CountStars(out totalStar) == totalStar)
            || (requirement == 2 && currentMass >= totalMass)
            || (requirement == 3 && currentBox >= totalZone);
        if (!done)
            return;
        // Set before the save and the callback, so later Checks from other stars return at once.
        isFinished = true;
        // 3 medals within the allowed cuts, 2 at one cut over, else 1.
        int medals = currentCut <= totalCut ? 3 : (currentCut == totalCut + 1 ? 2 : 1);
        PrefInfo.SetStar(levelData.level, levelData.mode, medals);
        SetRequirement();
        listener.OnFinished(this, medals);
    }

    public Vector3 GetFirstHintPosition()
    {
        return hintCuts[0];
    }

    public void ShowHint()
    {
        GameUI ui = GameController.Instance.ui;
        ui.UpdatePointer(hintCuts[0], hintCuts[1]);
        ui.startPosPointer.gameObject.active = true;
        ui.endPosPointer.gameObject.active = true;
    }
}

/*
 * Builds the objects of the three scenes in code, with the hierarchy, components and serialized
 * field values a scene file would give. Register binds each builder to a name and a build index.
 * The game builder wires managers, themes, effects, panels, the game UI, GameController and
 * Controller, and registers placeholder level prefabs under every level path of every mode. The
 * helpers build on each other: Obj creates an object, Add adds a component, and Make does both.
 * Each passes name-value pairs to Set, which writes the fields by reflection, so every name must
 * match a field declared on the component's type or one of its bases.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// The engine's part of the three scenes: creates their objects and sets the serialized fields, as the
/// scene files would. Art is blank: nameless sprites, clips named after the sounds, grey materials.
/// </summary>
public static class Scenes
{
    /// <summary>Normal chapter whose material is the ocean theme.</summary>
    public const int OceanChapter = 1;

    /// <summary>
    /// Index 0 is the start scene, which Program loads when it gets no argument.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("start", 0, BuildGate);
        EngineHost.RegisterScene("game", 1, BuildGame);
        EngineHost.RegisterScene("open", 2, BuildOpen);
    }

    static void BuildGate()
    {
        GameObject warning = Obj("Warning", null);
        Make<Text>("Text", warning.transform);
        warning.active = false;
        Make<ZalrelixNetworkCheck>("NetworkCheck", null, "warning", warning);
    }

    static void BuildOpen()
    {
        GameObject gdpr = Obj("GDPR", null);
        // The full-screen button starts non-interactable and the button panel starts hidden;
        // ZalrelixGDPR receives both through its fields.
        Button fullScreen = Make<Button>("FullScreenButton", gdpr.transform);
        fullScreen.interactable = false;
        GameObject buttonPanel = Obj("ButtonPanel", gdpr.transform);
        buttonPanel.active = false;
        Add<ZalrelixGDPR>(gdpr, "FullScreenButton", fullScreen, "ButtonPanel", buttonPanel);
        GameObject loaderPanel = Obj("LoaderPanel", null);
        loaderPanel.active = false;
        // GameLoader receives the Momo skeleton, the hidden loader panel, an animator and the
        // loading text. Each is built inline as its own root object.
        Make<GameLoader>("Loader", null, "momo", Make<SkeletonGraphic>("Momo", null), "obj", loaderPanel,
            "ani", Make<Animator>("LoaderAnimator", null), "text", Make<Text>("LoadingText", null));
        Make<SecretHeader>("SecretHeader", null, "ani", Make<SkeletonGraphic>("HeaderSkeleton", null));
    }

    static void BuildGame()
    {
        Make<CameraShake>("Camera", null);
        GameObject sound = Obj("SoundManager", null);
        // One blank AudioClip is made per SFX name, in the order Enum.GetNames gives. The object
        // carries two AudioSources, one for music and one for sound effects.
        Add<SoundManager>(sound, "clips", Enum.GetNames(typeof(SFX)).Select(n => new AudioClip { name = n }).ToArray(),
            "music", sound.AddComponent<AudioSource>(), "sfx", sound.AddComponent<AudioSource>());
        // The exit panel is hidden and gets a Close clip that ends in Deactive. It goes into
        // BackButton's exit field, which the back key opens when no handler is stacked.
        Make<BackButton>("BackButton", null, "exit", Popup(Panel<Exit>("Exit")));
        Make<MasterControl>("MasterControl", null);
        Make<FireBaseManager>("FireBaseManager", null);
        Make<FacebookManager>("FacebookManager", null);
        Make<HintManager>("HintManager", null);

        // One theme root is made per GameMode name, in enum order, so themes[(int)mode] is that
        // mode's root. The Halloween lookup on the next line depends on this.
        GameObject[] themes = Enum.GetNames(typeof(GameMode)).Select(n => Obj("Theme_" + n, null)).ToArray();
        Transform halloween = themes[(int)GameMode.halloween].transform;
        // Halloween decorations: a hidden PassingGhost under GhostDecorate, and a hidden
        // GhostDecorate3 object passed in GhostDecorate2's objs array.
        Obj("PassingGhost", Make<GhostDecorate>("GhostDecorate", halloween).transform).active = false;
        GameObject surprise = Make<GhostDecorate3>("GhostDecorate3", halloween).gameObject;
        surprise.active = false;
        Make<GhostDecorate2>("GhostDecorate2", halloween, "objs", new[] { surprise });
        // All themes are hidden only after their children are added; ThemeManager then receives
        // the array.
        foreach (GameObject theme in themes)
        {
            theme.active = false;
        }
        Make<ThemeManager>("ThemeManager", null, "themes", themes);

        // One prefab is made per EffectType name, in the enum's order, each with a ParticleSystem.
        // Explode gets ExplodeFX and every other type gets ExplodeParticleFX.
        GameObject[] effects = Enum.GetNames(typeof(EffectType)).Select((n, i) => EngineHost.CreatePrefab(n, p =>
        {
            p.AddComponent<ParticleSystem>();
            p.AddComponent(i == (int)EffectType.Explode ? typeof(ExplodeFX) : typeof(ExplodeParticleFX));
        })).ToArray();
        GameObject effectManager = Obj("EffectManager", null);
        Transform firework = Obj("Firework", effectManager.transform).transform;
        Make<ParticleSystem>("Firework1", firework);
        Make<ParticleSystem>("Firework2", firework);
        Add<EffectManager>(effectManager, "effectPrefabs", effects, "firework", firework);
        Image flashImage = Make<Image>("FlashImage", null);
        flashImage.gameObject.active = false;
        Make<Flash>("Flash", null, "flashImage", flashImage);

        // Panel hides each panel it makes, so the menu is switched back on as the panel shown at
        // start.
        MenuController menu = Panel<MenuController>("Menu", "progressText");
        menu.gameObject.active = true;
        MessagePanel message = Panel<MessagePanel>("MessagePanel", "titleText", "bodyText", "footerText");
        Transform messageTransform = message.transform;
        GameObject maxSlice = Obj("MaxSliceTutorial", messageTransform);
        // The message panel's extra children are made and wired first, then hidden by name below.
        // Transform.Find looks at direct children, which all four are.
        Set(message, "maxSliceTutorial", maxSlice, "maxSliceText", Make<Text>("MaxSliceText", maxSlice.transform),
            "connectionTip", Obj("ConnectionTip", messageTransform), "mode1Tutorial", Obj("Mode1Tutorial", messageTransform),
            "congratulation", Obj("Congratulation", messageTransform));
        foreach (string child in new[] { "MaxSliceTutorial", "ConnectionTip", "Mode1Tutorial", "Congratulation" })
        {
            messageTransform.Find(child).gameObject.active = false;
        }
        PresentBox present = Panel<PresentBox>("PresentBox", "hintText", "skipText");
        Rate rate = Panel<Rate>("Rate");
        ConfirmPanel confirm = Panel<ConfirmPanel>("ConfirmPanel", "chapterText");
        PremiumPanel premium = Panel<PremiumPanel>("PremiumPanel", "priceText");
        // In this scene only the exit, premium and result panels get the Close clip with the
        // Deactive event.
        Popup(premium);

        GameObject facebook = Obj("FacebookPanel", null);
        // One offer object is made per FacebookPanelType, in enum order, so panels[(int)type] is
        // that type's offer. The None slot also gets an object.
        GameObject[] offers = Enum.GetNames(typeof(FacebookPanelType)).Select(n => Obj("Offer_" + n, facebook.transform)).ToArray();
        FacebookPanel fbPanel = Add<FacebookPanel>(facebook, "panels", offers);
        facebook.active = false;

        ResultPanel result = Panel<ResultPanel>("ResultPanel", "congratText");
        Transform r = result.transform;
        // Unlike objects from Obj, Holder is created with a RectTransform; its Transform becomes
        // the result panel's holderPanel.
        GameObject holder = new GameObject("Holder", typeof(RectTransform));
        holder.transform.SetParent(r);
        // Images adds suffixes 1 to 3, giving Medal1 to Medal3 and MedalPop1 to MedalPop3; the
        // MedalPop names are among those the show command looks for.
        Set(result, "medalImages", Images("Medal", r), "medalImages2", Images("MedalPop", r), "fbPanel", fbPanel,
            "replayButton", Obj("ReplayButton", r), "freeHintButton", Obj("FreeHintButton", r),
            "freeHintNotify", Obj("FreeHintNotify", r), "holderPanel", holder.transform);
        Popup(result);

        GameObject uiObject = Obj("GameUI", null);
        Transform u = uiObject.transform;
        Text sliceText = Make<Text>("SliceText", u);
        Text massText = Make<Text>("MassText", u);
        Make<Image>("MassIcon", massText.transform);
        Transform worm = Make<Animator>("Worm", u).transform;
        worm.gameObject.active = false;
        Slider scroller = Make<Slider>("Scroller", u);
        // The sprites are blank Sprite instances. The hint, stuck-hint and skip panels are built
        // inline and start hidden, and the slice text gets its own Animator for sliceTextAni.
        GameUI ui = Add<GameUI>(uiObject, "totalSliceText", sliceText, "totalStarText", Make<Text>("StarText", u),
            "totalMassText", massText, "hintButtonPanel", Make<Image>("HintButton", u), "skipButtonPanel", Make<Image>("SkipButton", u),
            "amountHintImage", Make<Image>("HintAmountImage", u), "amountSkipImage", Make<Image>("SkipAmountImage", u),
            "buttonEmptySprite", new Sprite(), "buttonDefaultSprite", new Sprite(), "starSprite", new Sprite(),
            "candySprite", new Sprite(), "boxSprite", new Sprite(),
            "hintButtonText", Make<Text>("HintCount", u), "skipButtonText", Make<Text>("SkipCount", u),
            "currentLevelText", Make<Text>("LevelText", u), "sliceModeText", Make<Text>("SliceModeText", u),
            "modeNameText", Make<Text>("ModeNameText", u),
            "hintPanel_Stuck", Panel<HintPanel_Stuck>("HintPanel_Stuck"), "hintPanel", Panel<HintPanel>("HintPanel"),
            "skipPanel", Panel<SkipPanel>("SkipPanel"), "bottomPanel", Obj("BottomPanel", u).transform,
            "sliceTextTransform", sliceText.transform, "sliceTextAni", sliceText.gameObject.AddComponent<Animator>(), "result", result,
            "hintAmountPanel", Obj("HintAmount", u), "skipAmountPanel", Obj("SkipAmount", u),
            "startPosPointer", Make<SpriteRenderer>("StartPointer", u).transform, "endPosPointer", Make<SpriteRenderer>("EndPointer", u).transform,
            "wormPos", worm, "skipAndHintHolder", Obj("SkipAndHint", u), "hintHolder", Obj("HintHolder", u),
            "scroller", scroller, "scrollerImages", new[] { Make<Image>("ScrollerImage", u) });
        // Each change of the slider's value calls OnScroll. The release half, OnNotScroll, comes
        // from Program's slide command instead.
        scroller.onValueChanged.AddListener(v => ui.OnScroll());

        GameObject game = Obj("GameController", null);
        Collector collector = Make<Collector>("Collector", game.transform);
        // The collector's collider is a trigger, so blocks and star boxes that enter it reach
        // Collector's OnTriggerEnter2D.
        collector.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        // gameUI receives the GameUI object's Transform, while ui receives its GameUI component.
        GameController gameController = Add<GameController>(game, "gameUI", u, "levelGenerator", Make<LevelGenerator>("LevelGenerator", game.transform),
            "ui", ui, "collector", collector, "rate", rate, "confirmPanel", confirm, "backGroundImage", Make<Image>("Background", null),
            "topPanelImage", Make<Image>("TopPanel", null), "oceanBackGroundImage", new Sprite());

        // Makes 39 colours whose red part rises by 0.01 per index; for example, index 3 is (0.03,
        // 0.5, 0.5). The same array serves for theme medal colours and background colours.
        Color[] colors = Enumerable.Range(0, 39).Select(i => new Color(i / 100f, 0.5f, 0.5f)).ToArray();
        // Each material is named Theme plus its index, except the one at OceanChapter, which gets
        // its own name.
        Material[] materials = colors.Select((c, i) => new Material { name = i == OceanChapter ? "海洋" : "Theme" + i, color = c }).ToArray();
        // Controller receives empty JSON arrays for the level lists. defaultUnlockedLevelsJson
        // lists nine counts, from 30 to 270 in steps of 30.
        Make<Controller>("Controller", null, "json", "[]", "json_daily", "[]", "defaultUnlockedLevelsJson", "[30,60,90,120,150,180,210,240,270]",
            "themeMaterials", materials, "themeMedalColors", colors, "backGroundColors", colors,
            "menuController", menu, "gameController", gameController, "messagePanel", message, "title", Obj("Title", null),
            "premiumPanel", premium, "dailyChallengeManager", Make<DailyChallengeManager>("DailyChallengeManager", null),
            "cloudSavingPanel", Panel<CloudSavingPanel>("CloudSaving"), "signIn", Panel<SignIn>("SignIn"), "presentBox", present);

        // Only two prefabs are made. Every Halloween path, such as Levels/halloween/1, gets the
        // ghost variant, and every other mode's path gets the star variant, for levels 1 to
        // Controller.GetTotalLevel(mode).
        GameObject level = LevelPrefab(false), ghostLevel = LevelPrefab(true);
        foreach (GameMode mode in Enum.GetValues(typeof(GameMode)))
        {
            for (int i = 1; i <= Controller.GetTotalLevel(mode); i++)
            {
                EngineHost.RegisterResource("Levels/" + mode + "/" + i, mode == GameMode.halloween ? ghostLevel : level);
            }
        }
    }

    /// <summary>The placeholder level: a block above a star (a ghost in Halloween), a plate with its platform, a ground.</summary>
    static GameObject LevelPrefab(bool ghost)
    {
        return EngineHost.CreatePrefab("Level", root =>
        {
            Transform t = root.transform;
            // LevelMap asks for 2 cuts under a slice limit, with hint points (-2, 1) and (2, 1).
            Add<LevelMap>(root, "totalCut", 2, "isSliceLimit", true, "hintCuts", new[] { new Vector2(-2f, 1f), new Vector2(2f, 1f) });
            GameObject block = Obj("Block", t, 0f, 1f);
            // Collector checks for the Block tag before adding a block's mass. The 2-by-2 square
            // collider centred on the block is the outline Block reads to build its polygon.
            block.tag = "Block";
            block.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1f, -1f), new Vector2(1f, -1f), new Vector2(1f, 1f), new Vector2(-1f, 1f) };
            block.AddComponent<MeshFilter>();
            block.AddComponent<MeshRenderer>();
            // Block is added after the collider has its points and after the mesh components, all
            // of which its Awake uses.
            block.AddComponent<Block>();
            GameObject star = Obj(ghost ? "Ghost" : "Star", t, 0f, -3f);
            star.AddComponent<BoxCollider2D>().isTrigger = true;
            if (ghost)
            {
                // In the ghost variant the trigger box moves: it gets a MoveablePlatform with
                // offset (1, 0) and isRunning set, plus an Animator and a Ghost.
                Add<MoveablePlatform>(star, "offset", new Vector3(1f, 0f), "isRunning", true);
                star.AddComponent<Animator>();
                star.AddComponent<Ghost>();
            }
            else
            {
                star.AddComponent<Star>();
            }
            GameObject platform = Obj("Platform", t, -3f, -2f);
            platform.AddComponent<BoxCollider2D>();
            // The platform's offset is (0, 2), and isRunning keeps its default. The plate's
            // DoorButton lists the platform in obj.
            Add<MoveablePlatform>(platform, "offset", new Vector3(0f, 2f));
            GameObject plate = Obj("Plate", t, 3f, -3.5f);
            plate.AddComponent<BoxCollider2D>();
            plate.AddComponent<Animator>();
            Add<DoorButton>(plate, "obj", new[] { platform }, "sr", plate.AddComponent<SpriteRenderer>());
            GameObject ground = Obj("Ground", t, 0f, -4f);
            // The ground collider is 8 units wide, at y = -4 below every other part.
            ground.AddComponent<BoxCollider2D>().size = new Vector2(8f, 1f);
            ground.AddComponent<MeshFilter>();
            ground.AddComponent<MeshRenderer>();
            Add<Ground>(ground, "material", new Material());
        });
    }

    static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f)
    {
        // Positions are local, so x and y are offsets from the parent; a null parent leaves the
        // object at the root.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    static T Make<T>(string name, Transform parent, params object[] fields) where T : Component
    {
        return Add<T>(Obj(name, parent), fields);
    }

    /// <summary>A hidden panel with a Text child for each named field.</summary>
    static T Panel<T>(string name, params string[] textFields) where T : Component
    {
        T panel = Make<T>(name, null);
        foreach (string field in textFields)
        {
            // Each text child is named after the panel and the field, for example
            // ConfirmPanel.chapterText, and is assigned to the field of that name.
            Set(panel, field, Make<Text>(name + "." + field, panel.transform));
        }
        // The panel is hidden after its texts are made, so callers that want it visible at start
        // switch it back on, as the menu does.
        panel.gameObject.active = false;
        return panel;
    }

    /// <summary>A popup's "Close" clip ends with the Deactive event.</summary>
    static T Popup<T>(T panel) where T : Component
    {
        panel.gameObject.AddComponent<Animator>().AddEvent("Close", "Deactive");
        return panel;
    }

    static Image[] Images(string name, Transform parent)
    {
        // Makes three images, with the name suffixed 1, 2 and 3.
        return Enumerable.Range(1, 3).Select(i => Make<Image>(name + i, parent)).ToArray();
    }

    /// <summary>Sets serialized fields by name, as the scene file does.</summary>
    public static void Set(object target, params object[] fields)
    {
        // The fields array alternates a name and its value; for example, ("totalCut", 2) writes 2
        // into totalCut.
        for (int i = 0; i < fields.Length; i += 2)
        {
            FieldInfo field = null;
            // The loop walks up the base types, because GetField does not return private fields
            // declared on a base class. The most derived match wins.
            for (Type t = target.GetType(); field == null && t != null; t = t.BaseType)
            {
                field = t.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (field == null)
            {
                // A field name that no type in the chain declares stops the build, naming the
                // target type and the field.
                throw new MissingFieldException(target.GetType().Name, (string)fields[i]);
            }
            field.SetValue(target, fields[i + 1]);
        }
    }
}

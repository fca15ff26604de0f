// Stands in for Unity's player: the two scenes and the MovingSprite prefab that the editor would
// have saved, built in code with every object, tag and component the game's scripts look up.
using UnityEngine;
using UnityEngine.UI;

/// <summary>Builds and registers Main_Menu_Scene, Game_Play_Scene and the MovingSprite prefab.</summary>
public static class Scenes
{
    public static void Register()
    {
        // The scenes are registered as builder methods, so they can be rebuilt on every load. The
        // prefab is built once, here, and that one object is registered.
        EngineHost.RegisterScene("Main_Menu_Scene", BuildMainMenu);
        EngineHost.RegisterScene("Game_Play_Scene", BuildGamePlay);
        EngineHost.RegisterPrefab("MovingSprite", BuildMovingSprite());
    }

    /// <summary>A new active object, under aParent when one is given, at aX, aY.</summary>
    private static GameObject Obj(string aName, GameObject aParent = null, float aX = 0, float aY = 0)
    {
        GameObject lObject = new GameObject(aName);
        if (aParent != null)
        {
            // The position is set after parenting, as a world position. A child given no
            // coordinates therefore sits at the origin, not at its parent's place: QText1 is at
            // (0, 0), not at its sum's (-2, -3).
            lObject.transform.SetParent(aParent.transform);
        }
        lObject.transform.position = new Vector3(aX, aY);
        return lObject;
    }

    /// <summary>An object whose Text shows aText.</summary>
    private static GameObject Label(string aName, GameObject aParent = null, string aText = "")
    {
        GameObject lObject = Obj(aName, aParent);
        lObject.AddComponent<Text>().text = aText;
        return lObject;
    }

    /// <summary>A UI button: an Image with its caption as Text.</summary>
    private static GameObject Button(string aName, GameObject aParent, string aCaption)
    {
        GameObject lObject = Label(aName, aParent, aCaption);
        lObject.AddComponent<Image>();
        return lObject;
    }

    /// <summary>An object drawn by a SpriteRenderer, showing a blank picture named aPicture if given.</summary>
    private static GameObject SpriteObj(string aName, GameObject aParent = null, string aPicture = null)
    {
        GameObject lObject = Obj(aName, aParent);
        SpriteRenderer lRenderer = lObject.AddComponent<SpriteRenderer>();
        if (aPicture != null)
        {
            // A 1×1 texture carries only the picture name, which is what Show prints, as in
            // "[image life]".
            lRenderer.sprite = new Sprite { texture = new Texture2D(1, 1) { name = aPicture } };
        }
        return lObject;
    }

    private static AudioClip[] Clips(params string[] aNames)
    {
        AudioClip[] lClips = new AudioClip[aNames.Length];
        for (int i = 0; i < aNames.Length; i++)
        {
            // The clips carry only a name, matched to the index their handlers play.
            lClips[i] = new AudioClip { name = aNames[i] };
        }
        return lClips;
    }

    /// <summary>
    /// The music and click sounds, kept across scenes by their own Start, so made on the first
    /// menu load only; the house advert loader of each scene.
    /// </summary>
    private static void BuildCommon()
    {
        // These two objects survive scene loads, so they are built only when the music object is
        // not found. Without this check, every menu load would add another copy. Both objects are
        // created together, so the check covers both.
        if (GameObject.Find("AudioSourceBackgroundMusic") == null)
        {
            GameObject lMusic = Obj("AudioSourceBackgroundMusic");
            lMusic.AddComponent<AudioSource>();
            lMusic.AddComponent<BackgroundMusicHandler>().clips = Clips("music-normal", "music-faster", "music-fastest");
            GameObject lClick = Obj("OneShotAudioPlayer");
            lClick.AddComponent<AudioSource>();
            lClick.AddComponent<OneShotAudioPlayer>()._AudioClips = Clips("click");
        }
        // Built on every load: EntryExitDialogHandler finds the loader by this tag to get the
        // advert texture.
        GameObject lLoader = Obj("textureloadertag");
        lLoader.tag = "textureloadertag";
        lLoader.AddComponent<TextureLoader>();
    }

    private static void BuildMainMenu()
    {
        BuildCommon();
        GameObject lCamera = Obj("Main Camera");
        lCamera.AddComponent<Camera>();
        // MainMenuHandler sits on the camera, so menu clicks are `call "Main Camera" METHOD`.
        lCamera.AddComponent<MainMenuHandler>();

        GameObject lNotice = Obj("NoticeCanvas");
        Label("NoticeText", lNotice, "Welcome! Pick an operation, then a mode, and catch the answers.");
        Button("NoticeOkButton", lNotice, "OK");

        GameObject lOperations = Obj("OperationPanel");
        Button("AddButton", lOperations, "+");
        Button("SubstractButton", lOperations, "-");
        Button("MultiplyButton", lOperations, "*");
        Button("DivideButton", lOperations, "/");
        Button("RateUsButton", lOperations, "RATE US");
        Button("SoundButton", lOperations, "SOUND");
        Button("FacebookButton", lOperations, "FACEBOOK");
        Button("ShareButton", lOperations, "SHARE");
        Button("ScoreButton", lOperations, "LEADERBOARD");
        Button("HelpButton", lOperations, "HELP");

        GameObject lModes = Obj("PlayModePanel");
        Button("InfinityImage", lModes, "INFINITY");
        Button("TargetImage", lModes, "TARGET");
        Button("TimeImage", lModes, "TIME");

        GameObject lHelp = Obj("HelpCanvas");
        lHelp.AddComponent<helpCanvas>();
        Label("HelpText", lHelp, "Hold the sum whose answer is on the falling box until the box lands.");
        Button("HelpOkButton", lHelp, "OK");

        GameObject lBoard = Obj("LeaderBoardDlg");
        lBoard.AddComponent<ScoreModuleHandler>();
        Button("Infinity", lBoard, "INFINITY");
        Button("Target", lBoard, "TARGET");
        Button("Time", lBoard, "TIME");
        // Ten leaderboard rows, each with a name, a country and a flag image, all numbered from 1
        // (PlayerName3 belongs to ScoreBoardPlayer3).
        for (int i = 1; i <= 10; i++)
        {
            GameObject lRow = Obj("ScoreBoardPlayer" + i, lBoard);
            lRow.AddComponent<Image>();
            Label("PlayerName" + i, lRow);
            Label("PlayerCountry" + i, lRow);
            Obj("PlayerFlag" + i, lRow).AddComponent<Image>();
        }

        GameObject lRate = Obj("RateUsCanvas");
        lRate.AddComponent<RateUsHandler>();
        Label("tap_Smiley_to_rate_us", lRate);
        // Five star buttons, Star1 to Star5, on the rate dialog.
        for (int i = 1; i <= 5; i++)
        {
            Button("Star" + i, lRate, i + " STAR");
        }
        Button("FeedbackButton", lRate, "");
        Button("RemindMeLetter", lRate, "");

        // Program lets a command call only IsFilePaid on this object.
        Obj("PaidFileHandler").AddComponent<PaidFileHandler>();

        // The handler sits on the canvas, which stays active, while its Start hides the child
        // panel. ShowDialog activates the panel before it looks up the question text and the
        // advert image by name, because GameObject.Find sees only active objects.
        GameObject lEntry = Obj("EntryExitDialogCanvas");
        lEntry.AddComponent<EntryExitDialogHandler>();
        GameObject lDialog = Obj("EntryExitDialog", lEntry);
        Label("EntryExitQuestionText", lDialog);
        Obj("EntryExitAdvertisement", lDialog).AddComponent<Image>();
        Button("YesButton", lDialog, "YES");
        Button("NoButton", lDialog, "NO");
    }

    private static void BuildGamePlay()
    {
        BuildCommon();
        GameObject lEffects = Obj("AudioSourceForEvents");
        lEffects.AddComponent<AudioSource>();
        // The order sets the indexes for AudioPlayerHandler.PlayOneShotAudio: 0 right, 1 wrong, 2
        // bonus, 3 game-over, 4 completed, 5 best-score.
        lEffects.AddComponent<AudioPlayerHandler>().clips = Clips("right", "wrong", "bonus", "game-over", "completed", "best-score");
        GameObject lCamera = Obj("Main Camera");
        lCamera.AddComponent<Camera>();
        lCamera.AddComponent<TopScorerFetcher>();
        // TopScorerFetcher and GamePlayHandler share the camera, so game clicks are `call "Main
        // Camera" METHOD`.
        lCamera.AddComponent<GamePlayHandler>();

        SpriteObj("ScoreSprite");
        // The score and timer labels start at their zero texts.
        Label("ScoreTextSprite", null, "00");
        Label("ScoreText", null, "SCORE");
        Label("TimerSprite", null, "00:00:00");
        for (int i = 1; i <= 3; i++)
        {
            // Three life sprites with a picture, so Show prints each one.
            SpriteObj("LifeSprite" + i, null, "life");
        }

        // The sums: touched by their positions, so each stands apart from the others and the boxes.
        for (int i = 1; i <= 3; i++)
        {
            // x = 2i − 4 places the sums at -2, 0 and 2 on y = -3. Their colliders are 1.5 wide,
            // which leaves a 0.5 gap between neighbours, so a touch at one sum's position hits
            // only that sum.
            GameObject lSum = Obj("GameObject_" + i, null, 2 * i - 4, -3);
            lSum.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1);
            lSum.AddComponent<TriggerHandler>();
            // The highlight starts at alpha 0, so Show leaves it out until the game makes it
            // visible.
            SpriteObj("QuesText" + i, lSum, "highlight").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            Label("QText" + i, lSum);
        }
        // Trigger targets at (0, 2) and (0, 6) on the falling box's column; the box starts at (0,
        // 5).
        Obj("GameObject", null, 0, 2).AddComponent<TriggerHandler>();
        Obj("TopSprite", null, 0, 6).AddComponent<TriggerHandler>();

        GameObject lGreen = SpriteObj("GreenStatusSprite");
        lGreen.AddComponent<Text>();
        // The clip event OnAnimationEventFirst is registered on the GreenStatusFadeOut clip at
        // 0.5. The AnimationEventHandler on the same object relays that method as
        // _AnimationEventFirst.
        lGreen.AddComponent<Animator>().AddClipEvent("GreenStatusFadeOut", 0.5f, "OnAnimationEventFirst");
        lGreen.AddComponent<AnimationEventHandler>();
        lGreen.AddComponent<TriggerHandler>();
        SpriteObj("RadStatusSprite");
        SpriteObj("CelebrateSprite");
        GameObject lBest = Label("BestScoreSprite", null, "NEW BEST SCORE");
        lBest.AddComponent<Animator>();
        // The bonus starts at (5, 5), away from the sums, with a body and a collider for contacts.
        GameObject lBonus = Obj("BonusSprite", null, 5, 5);
        lBonus.AddComponent<Rigidbody2D>();
        lBonus.AddComponent<BoxCollider2D>();
        Label("BonusTextSprite", lBonus);
        GameObject lBanner = Label("GameOverPassAnim");
        // The banner's clip event at 1.5 reaches OnAnimationEventSecond, which the handler relays
        // as _AnimationEventSecond.
        lBanner.AddComponent<Animator>().AddClipEvent(null, 1.5f, "OnAnimationEventSecond");
        lBanner.AddComponent<AnimationEventHandler>();
        Label("HelpSprite", null, "Hold the sum whose answer is on the falling box.").AddComponent<Animator>();

        GameObject lResult = Obj("GamePassOverPopupCanvas");
        Label("TitleText", lResult);
        Obj("StarsImage", lResult).AddComponent<Image>();
        Label("LocalScoreTitleText", lResult, "YOUR SCORE");
        Label("LocalScoreText", lResult);
        Label("GlobalScoreTitleText", lResult, "GLOBAL TOP SCORER");
        Label("GlobalScoreText", lResult);
        Button("TopBackButton", lResult, "BACK");
        Button("NextButton", lResult, "NEXT");
        Button("BottomBackButton", lResult, "BACK");

        GameObject lTarget = Obj("TargetPopupCanvas");
        // This TitleText has the same name as the one in the result popup above.
        Label("TitleText", lTarget);
        Label("TargetText", lTarget);
        Label("TargetLocalScoreText", lTarget);
        Label("TargetGlobalScoreText", lTarget);
        Button("PlayButton", lTarget, "PLAY");
        Button("ResumeButton", lTarget, "RESUME");
        Button("RestartButton", lTarget, "RESTART");
        Button("TargetSubmittButton", lTarget, "SUBMIT");
        Button("TargetTopBackButton", lTarget, "BACK");

        GameObject lOver = Obj("GameOverDialog");
        // GameOverHandler finds these labels and buttons under the dialog it sits on.
        lOver.AddComponent<GameOverHandler>();
        foreach (string lName in new[] { "game_over_title", "local_top_score_name", "local_top_score", "local_current_score", "global_top_score_name", "global_player_country", "global_top_score" })
        {
            Label(lName, lOver);
        }
        Button("submitGameOverDlg", lOver, "SUBMIT");
        Button("nextLevelGameOverDlg", lOver, "NEXT");
        Button("replayGameOverDlg", lOver, "REPLAY");

        // This is the object that `call Caller METHOD ARGS` addresses; it subscribes to the
        // dialogs only when one of its methods is called.
        Obj("Caller").AddComponent<Caller>();

        GameObject lPause = Obj("GamePauseDialog");
        lPause.AddComponent<GamePauseHandler>();
        Label("game_pause_title", lPause);
        Obj("advertisement", lPause).AddComponent<Image>();
        Button("backGamePauseDlg", lPause, "BACK");
        Button("resumeGamePauseDlg", lPause, "RESUME");
        Button("playAgainGamePauseDlg", lPause, "PLAY AGAIN");

        GameObject lSubmit = Obj("SubmitScoreCanvas");
        lSubmit.AddComponent<SubmitScoreHandler>();
        GameObject lForm = Obj("SubmitScoreDialog", lSubmit);
        Label("SubmitScoreText", lForm);
        // The name field is filled with `type NameInputField TEXT`.
        Obj("NameInputField", lForm).AddComponent<InputField>();
        Label("CountryText", lForm, "Choose country");
        Button("SubmitButton", lForm, "SUBMIT");
        Button("CancelButton", lForm, "CANCEL");
    }

    /// <summary>The falling answer box: children result (its Text under it), blast, smiley.</summary>
    private static GameObject BuildMovingSprite()
    {
        GameObject lBox = SpriteObj("MovingSprite", null, "box");
        // SpriteObj put the box at the origin, so its start position is set afterwards. The
        // children added next are placed at the world origin by Obj.
        lBox.transform.position = new Vector3(0, 5);
        lBox.AddComponent<Rigidbody2D>();
        lBox.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        GameObject lResult = SpriteObj("result", lBox);
        lResult.AddComponent<Animator>();
        Label("ResultText", lResult);
        SpriteObj("blast", lBox).AddComponent<Animator>();
        SpriteObj("smiley", lBox);
        // Returned to Register, which keeps this one object as the MovingSprite prefab.
        return lBox;
    }
}

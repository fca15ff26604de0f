/*
 * Runs the main menu: the player picks an arithmetic operation on one panel, then a play mode on
 * another, which loads the game scene. Static fields carry the chosen operation, the play mode and
 * the escape state across scene loads, and Start uses mEscapeStatus to decide which panel shows.
 * The menu also shows a one-time notice tracked in PlayerPrefs, handles the help, leaderboard,
 * sound, rating and sharing buttons, and answers the entry and exit dialogs through static events
 * that it subscribes to and removes in OnDestroy. The back key closes the topmost panel or, after
 * a short delay, asks whether to exit.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MainMenuHandler : MonoBehaviour
{
    public enum EActiveOperationMode
    {
        EAddMode,
        ESubstractMode,
        EMultiplyMode,
        EDivideMode
    }

    public enum EActivePlayMode
    {
        EInfinityMode,
        ETargetMode,
        ETimeMode
    }

    /// <summary>
    /// These ids are what ButtonClicked takes. Their ranges matter: ids up to 4 are operations that
    /// open the play-mode panel, and ids from 11, except OK (14), are play modes that load the
    /// game.
    /// </summary>
    private const int BUTTON_OK = 14;
    private const int BUTTON_ADD = 1;
    private const int BUTTON_SUBSTRACT = 2;
    private const int BUTTON_MULTIPLY = 3;
    private const int BUTTON_DIVIDE = 4;
    private const int BUTTON_RATE_US = 5;
    private const int BUTTON_SOUND = 6;
    private const int BUTTON_FACEBOOK = 7;
    private const int BUTTON_SHARE = 8;
    private const int BUTTON_SCORE = 9;
    private const int BUTTON_HELP = 10;
    private const int BUTTON_INFINITY = 11;
    private const int BUTTON_TARGET = 12;
    private const int BUTTON_TIME = 13;

    static public string mHandleEscape = string.Empty;
    /// <summary>
    /// Either "OperationMode" or "PlayMode". It is static, so the value survives the game scene and
    /// decides which panel Start shows on return.
    /// </summary>
    static public string mEscapeStatus = "OperationMode";
    private GameObject mOperationPanel;
    private GameObject mPlayModePanel;
    public static bool mIsShowAds;
    private GameObject mHelpCanvas;
    private static GameObject mNoteCanvas;
    /// <summary>
    /// Set while HandleEscapeKey is waiting, so repeated back presses start only one exit prompt.
    /// </summary>
    private bool mIsExitPending;

    /// <summary>
    /// Static, so the choices outlive the menu scene that set them.
    /// </summary>
    public static EActiveOperationMode mCurrentActiveOperationMode;
    public static EActivePlayMode mCurrentActivePlayMode;
    // Use this for initialization
    void Start()
    {
        // On the first run the "NoticeBoard" key is missing and reads as 0, so the notice shows
        // and the key becomes 1; after that the notice stays hidden.
        if (mNoteCanvas == null)
        {
            mNoteCanvas = GameObject.Find("NoticeCanvas");
            if (GetNoteState() == 0)
            {
                mNoteCanvas.SetActive(true);
                SetNoteState(1);
            }
            else
            {
                mNoteCanvas.SetActive(false);
            }

        }
        if (EntryExitDialogHandler.mIsSoundEnable)
        {
            GameObject.Find("AudioSourceBackgroundMusic").GetComponent<BackgroundMusicHandler>().PlayBackgroundMusic(0, true);
        }

        // Each canvas and panel is found while it is still active and then hidden, because
        // GameObject.Find cannot find inactive objects.
        if (mHelpCanvas == null)
        {
            mHelpCanvas = GameObject.Find("HelpCanvas");
            mHelpCanvas.SetActive(false);
        }
        // Subscription is delayed 0.1 s; OnDestroy removes it when the menu scene goes.
        StartCoroutine(RegisterEvents());
        if (mOperationPanel == null)
        {
            mOperationPanel = GameObject.Find("OperationPanel");
            mOperationPanel.SetActive(false);
        }

        if (mPlayModePanel == null)
        {
            mPlayModePanel = GameObject.Find("PlayModePanel");
            mPlayModePanel.SetActive(false);
        }
        //Here i want to maintain Escape state...
        if (mEscapeStatus.Equals("OperationMode"))
        {
            mOperationPanel.SetActive(true);
            if (EntryExitDialogHandler.mIsSoundEnable)
            {
                ChangeIcon("SoundButton", "main_menu/VOLUME-ON");
            }
            else
            {
                ChangeIcon("SoundButton", "main_menu/VOLUME-OFF");
            }
        }
        else {
            mPlayModePanel.SetActive(true);
        }
    }


    public IEnumerator RegisterEvents()
    {
        yield return new WaitForSeconds(0.1f);
        // Added without removing first; OnDestroy removes it, so each menu instance holds one
        // subscription.
        EntryExitDialogHandler._OnEntryButtonClickEvent += HandleEntryDialogEvents;
    }

    public void handleRateUsDelegates(RateUsHandler.ERateUsHandler aEventId)
    {

    }

    /// <summary>
    /// The static events would keep calling a destroyed menu, so its handlers go with it.
    /// </summary>
    void OnDestroy()
    {
        EntryExitDialogHandler._OnEntryButtonClickEvent -= HandleEntryDialogEvents;
        EntryExitDialogHandler._OnExitButtonClickEvent -= HandleExitDialogsEvents;
        RateUsHandler._mRateUsEvent -= handleRateUsDelegates;
    }

    /// <summary>
    /// Answers the entry dialog. Yes turns sound on, starts the music, updates the icon and shows
    /// the rate-us dialog. No turns sound off. Showing the dialog hides the banner, and an ad click
    /// opens the promotion link.
    /// </summary>
    public void HandleEntryDialogEvents(EntryExitDialogHandler.EEntryExitEvent aEvents)
    {
        switch (aEvents)
        {
            case EntryExitDialogHandler.EEntryExitEvent.EButtonYes:
                RequestElnonorAdsFull.GetInstance().ShowBannerAds(false);
                EntryExitDialogHandler.mIsSoundEnable = true;
                GameObject.Find("AudioSourceBackgroundMusic").GetComponent<BackgroundMusicHandler>().PlayBackgroundMusic(0, true);

                if (EntryExitDialogHandler.mIsSoundEnable)
                {
                    ChangeIcon("SoundButton", "main_menu/VOLUME-ON");
                }
                else
                {
                    ChangeIcon("SoundButton", "main_menu/VOLUME-OFF");
                }
			    // Removed before it is added, so repeated Yes answers keep one handler.
			    RateUsHandler._mRateUsEvent -= handleRateUsDelegates;
			    RateUsHandler._mRateUsEvent += handleRateUsDelegates;
                RateUsHandler.GetInstance().showRateUsDialog();//for showing rate us every time
                break;
            case EntryExitDialogHandler.EEntryExitEvent.EButtonNo:
                RequestElnonorAdsFull.GetInstance().ShowBannerAds(false);
                EntryExitDialogHandler.mIsSoundEnable = false;

                break;
            case EntryExitDialogHandler.EEntryExitEvent.EShowingDlg:
                RequestElnonorAdsFull.GetInstance().HideBannerAd();
                break;
            case EntryExitDialogHandler.EEntryExitEvent.EAdsClicked:
                {
                    // Relies on one object tagged "textureloadertag" existing; otherwise lObject is
                    // null and GetComponent throws.
                    GameObject lObject = GameObject.FindGameObjectWithTag("textureloadertag");
                    TextureLoader lLoader = lObject.GetComponent<TextureLoader>();
                    lLoader.OpenUrlOnClick();
                }
                break;
        }
    }

    /// <summary>
    /// Answers the exit dialog. Yes quits. No restarts the music that HandleEscapeKey stopped and
    /// brings back the banner.
    /// </summary>
    public void HandleExitDialogsEvents(EntryExitDialogHandler.EEntryExitEvent aEvents)
    {
        switch (aEvents)
        {
            case EntryExitDialogHandler.EEntryExitEvent.EButtonYes:
                Application.Quit();
                break;
            case EntryExitDialogHandler.EEntryExitEvent.EButtonNo:
                GameObject.Find("AudioSourceBackgroundMusic").GetComponent<BackgroundMusicHandler>().PlayBackgroundMusic(0, true);
                RequestElnonorAdsFull.GetInstance().ShowBannerAds(false);
                break;
            case EntryExitDialogHandler.EEntryExitEvent.EShowingDlg:
                RequestElnonorAdsFull.GetInstance().HideBannerAd();
                break;
            case EntryExitDialogHandler.EEntryExitEvent.EAdsClicked:
                GameObject.FindGameObjectWithTag("textureloadertag").GetComponent<TextureLoader>().OpenUrlOnClick();
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The back key is ignored while the entry or exit dialog is visible.
        if (EntryExitDialogHandler.IsDialogVisible())
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes one thing at a time in this order: the play-mode panel (back to
            // operations), then the leaderboard, then help, and only then the exit prompt.
            if (mPlayModePanel.activeSelf)
            {
                mPlayModePanel.SetActive(false);
                mOperationPanel.SetActive(true);
                if (EntryExitDialogHandler.mIsSoundEnable)
                {
                    ChangeIcon("SoundButton", "main_menu/VOLUME-ON");
                }
                else
                {
                    ChangeIcon("SoundButton", "main_menu/VOLUME-OFF");
                }
            }
            else if (ScoreModuleHandler.mDialogLeaderBoard.activeSelf)
            {
                ScoreModuleHandler.mDialogLeaderBoard.SetActive(false);
            }
            else if (mHelpCanvas.activeSelf)
            {
                mHelpCanvas.SetActive(false);
            }
            else if (!mIsExitPending) {
                mIsExitPending = true;
                StartCoroutine(HandleEscapeKey());
            }
        }
    }

    /// <summary>
    /// Music stops before the exit dialog shows; a No answer restarts it. The handler is removed
    /// before it is added, so repeated exits answer once; back pressed again in the wait starts no
    /// second dialog.
    /// </summary>
    IEnumerator HandleEscapeKey()
    {
        yield return new WaitForSeconds(0.3f);
        mIsExitPending = false;
        GameObject.Find("AudioSourceBackgroundMusic").GetComponent<BackgroundMusicHandler>().StopBackgroundMusic();
        EntryExitDialogHandler._OnExitButtonClickEvent -= HandleExitDialogsEvents;
        EntryExitDialogHandler._OnExitButtonClickEvent += HandleExitDialogsEvents;
        EntryExitDialogHandler.mGameObjectStatic.GetComponent<EntryExitDialogHandler>().ShowExitDialog();

    }

    /// <summary>
    /// Looks for the Image on the object or its children. ChangeImage below requires the Image on
    /// the object itself.
    /// </summary>
    void ChangeIcon(string aGameObjectName, string aFileWithPath)
    {
        Texture2D lTexture = Resources.Load(aFileWithPath) as Texture2D;
        Sprite lSprite = Sprite.Create(lTexture, new Rect(0, 0, lTexture.width, lTexture.height), new Vector2(0.5f, 0.5f));
        GameObject.Find(aGameObjectName).GetComponentInChildren<Image>().sprite = lSprite;
    }

    /// <summary>
    /// A click sound plays first when music is on. Then the button's action runs, and finally the
    /// id range decides navigation: 3 selects multiply and swaps to the play-mode panel, 12 selects
    /// target mode, stores "PlayMode" and loads the game, while 5 to 10 and 14 stay on the menu.
    /// </summary>
    public void ButtonClicked(int aButtonId)
    {
        if (BackgroundMusicHandler.mIsMusic)
        {
            GameObject.Find("OneShotAudioPlayer").GetComponent<OneShotAudioPlayer>().PlayOneShot(0);
        }
        switch (aButtonId)
        {
            case BUTTON_OK:
                if (mHelpCanvas != null && mHelpCanvas.activeSelf)
                {
                    mHelpCanvas.SetActive(false);
                }
                if (mNoteCanvas != null && mNoteCanvas.activeSelf)
                {
                    mNoteCanvas.SetActive(false);
                }
                break;
            case BUTTON_ADD:
                mCurrentActiveOperationMode = EActiveOperationMode.EAddMode;
                break;
            case BUTTON_SUBSTRACT:
                mCurrentActiveOperationMode = EActiveOperationMode.ESubstractMode;
                break;
            case BUTTON_MULTIPLY:
                mCurrentActiveOperationMode = EActiveOperationMode.EMultiplyMode;
                break;
            case BUTTON_DIVIDE:
                mCurrentActiveOperationMode = EActiveOperationMode.EDivideMode;
                break;
            case BUTTON_INFINITY:
                ChangeImage("InfinityImage", "modes/mode-button1");
                mCurrentActivePlayMode = EActivePlayMode.EInfinityMode;
                break;
            case BUTTON_TARGET:
                ChangeImage("TargetImage", "modes/mode-button1");
                mCurrentActivePlayMode = EActivePlayMode.ETargetMode;
                break;
            case BUTTON_TIME:
                ChangeImage("TimeImage", "modes/mode-button1");
                mCurrentActivePlayMode = EActivePlayMode.ETimeMode;
                break;
            case BUTTON_RATE_US:
                // Opens a link built from the package name the plugin reports.
                AlertHandlerPlugin.GetInstance().OpenUrl(AlertHandlerPlugin.GetInstance().GetPackageName());
                break;
            case BUTTON_SOUND:
                {
                    // Music is stopped before the flag flips and PlayBackgroundMusic runs either
                    // way; it plays only when the new flag says sound is on.
                    if (EntryExitDialogHandler.mIsSoundEnable)
                    {
                        GameObject.Find("AudioSourceBackgroundMusic").GetComponent<BackgroundMusicHandler>().StopBackgroundMusic();
                    }
                    EntryExitDialogHandler.mIsSoundEnable = !EntryExitDialogHandler.mIsSoundEnable;
                    if (EntryExitDialogHandler.mIsSoundEnable)
                    {
                        ChangeIcon("SoundButton", "main_menu/VOLUME-ON");
                    }
                    else
                    {
                        ChangeIcon("SoundButton", "main_menu/VOLUME-OFF");
                    }
                    GameObject.Find("AudioSourceBackgroundMusic").GetComponent<BackgroundMusicHandler>().PlayBackgroundMusic(0, true);
                }
                break;
            case BUTTON_FACEBOOK:
                AlertHandlerPlugin.GetInstance().OpenUrl("https://www.facebook.com/valtano/");
                break;
            case BUTTON_SHARE:
                AlertHandlerPlugin.GetInstance().shareApp(this);
                break;
            case BUTTON_SCORE:
                ScoreModuleHandler.mDialogLeaderBoard.SetActive(true);
                // The same board name is requested whatever mode was chosen.
                ScoreModuleHandler.GetInstance().showScoreScreen("Math_Game_Inifinity_Mode");
                break;
            case BUTTON_HELP:
                mHelpCanvas.SetActive(true);
                break;
        }
        if (aButtonId <= BUTTON_DIVIDE)
        {
            mOperationPanel.SetActive(false);
            // Storing "OperationMode" here means a menu reload before any play mode is chosen
            // shows the operation panel again.
            mEscapeStatus = "OperationMode";//Store the current Escape Mode State...
            mPlayModePanel.SetActive(true);
        }
        else if (aButtonId >= BUTTON_INFINITY && aButtonId != BUTTON_OK)
        {
            mEscapeStatus = "PlayMode";//Store the current Escape Mode State...
            Application.LoadLevel("Game_Play_Scene");
        }
    }

    public void ChangeImage(string aGameObjName, string aResourceName)
    {
        Texture2D lTexture = Resources.Load(aResourceName) as Texture2D;
        Sprite lSprite = Sprite.Create(lTexture, new Rect(0, 0, lTexture.width, lTexture.height), new Vector2(0.5f, 0.5f));
        GameObject.Find(aGameObjName).GetComponent<Image>().sprite = lSprite;
    }

    void SetNoteState(int aState)
    {
        // Reads and writes the PlayerPrefs key that makes the notice show only once; a missing key
        // reads as 0.
        PlayerPrefs.SetInt("NoticeBoard", aState);
    }

    int GetNoteState()
    {
        return PlayerPrefs.GetInt("NoticeBoard", 0);
    }
}

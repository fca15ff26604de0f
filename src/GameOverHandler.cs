/*
 * Shows the end-of-level dialog with the player's local scores, fetches the global top score as
 * text and passes the player's button choice to whoever subscribed. Start finds the dialog and the
 * next-level button while they are active, then hides the dialog. Either show method fills the
 * local score texts, stores a higher current score in PlayerPrefs and starts a text load whose
 * reply arrives in TextLoaded, which fills the global score texts. mIsLevelCompleted, set by the
 * show method, lets TextLoaded choose the title. HandleGameOverDialogEvent hides the dialog,
 * raises the static event and then clears every subscriber, so listeners must subscribe again for
 * each dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverHandler : MonoBehaviour
{

    /// <summary>
    /// These values are the int that HandleGameOverDialogEvent receives; for example 2 selects
    /// EActionNextLevel.
    /// </summary>
    public enum EGameOverEvents
    {
        EActionSubmit = 1,
        EActionNextLevel = 2,
        EActionReplay = 3
    }

    public delegate void HandleGameOverDelegate(EGameOverEvents aEvent);
    /// <summary>
    /// Static and one-shot: HandleGameOverDialogEvent sets it to null after raising it.
    /// </summary>
    public static event HandleGameOverDelegate _mHandleGameEvent;
    public delegate void soundButtonDelegate(bool aStatus);
    public static event soundButtonDelegate mSoundDialogEvent;


    /// <summary>
    /// Kept in a static field because GameObject.Find skips inactive objects, so the hidden dialog
    /// cannot be found by name again; GetInstance and both show methods depend on Start having set
    /// it.
    /// </summary>
    public static GameObject mGameOverDialog;
    /// <summary>
    /// The three global fields are filled only by TextLoaded; the local score fields are set by the
    /// show methods.
    /// </summary>
    public static string mGlobalCountryName = null;
    public static int mLocalBestScore;
    public static int mCurrentScore;

    public static string mGlobalPlayerName = null;
    public static string mLocalPlayerName = string.Empty;
    public static string mGlobalTopScore = null;
    public static int mLevelNo = 4;

    /// <summary>
    /// True after showGameOverDialog and false after showGameOverDialogWithoutNextLevelButon;
    /// TextLoaded reads it to pick the title.
    /// </summary>
    private bool mIsLevelCompleted;
    private GameObject mNextLevelButton;


    // Use this for initialization
    void Start()
    {
        mGameOverDialog = GameObject.Find("GameOverDialog");
        mNextLevelButton = GameObject.Find("nextLevelGameOverDlg");
        mGameOverDialog.SetActive(false);
    }

    public static GameOverHandler GetInstance()
    {
        // Searches the dialog and its children for the component, so it needs the dialog found in
        // Start.
        return mGameOverDialog.GetComponentInChildren<GameOverHandler>();
    }


    public bool IsGameOverDialog()
    {
        if (mGameOverDialog == null)
        {
            // Before Start has found the dialog, no dialog counts as showing.
            return false;
        }
        return mGameOverDialog.activeSelf;
    }

    /// <summary>
    /// With a current score of 120 and a best of 100, "LocalTopScore" becomes 120, but the
    /// best-score text still shows the 100 that was passed in.
    /// </summary>
    public void showGameOverDialog(int aCurrentLocalScore, int aLocalTopScore, string aPlayerName)
    {
        mLocalBestScore = aLocalTopScore;
        mCurrentScore = aCurrentLocalScore;
        mLocalPlayerName = aPlayerName;
        // A current score above the best is stored as the new top score.
        if (mCurrentScore > mLocalBestScore)
        {
            PlayerPrefs.SetInt("LocalTopScore", mCurrentScore);
        }

        // The dialog is activated before the GameObject.Find calls below, because Find cannot see
        // its texts while it is inactive.
        mGameOverDialog.SetActive(true);
        mNextLevelButton.SetActive(true);

        // Each show creates a new loader and subscribes TextLoaded to it, and the global texts
        // change only when its reply arrives.
        LoadTextFromServer lLoader = new LoadTextFromServer();
        lLoader._mTextLoaderEvent += TextLoaded;
        lLoader.StartTextLoading("http://www.meltevo.mobi/score/TopTenScore.aspx?mode=1&ecount=10&order=desc&Gamecode=", this);

        GameObject.Find("local_top_score_name").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("Name") + " : " + aPlayerName;
        GameObject.Find("local_top_score").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("Best_Score") + " : " + aLocalTopScore;
        GameObject.Find("local_current_score").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("CurrentScore") + " : " + aCurrentLocalScore;
        // Set here and again by TextLoaded once the reply comes back.
        GameObject.Find("game_over_title").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("level_completed");
        mIsLevelCompleted = true;

    }

    /// <summary>
    /// Same steps as showGameOverDialog, except that the title is "game_over" and the next-level
    /// button is hidden.
    /// </summary>
    public void showGameOverDialogWithoutNextLevelButon(int aCurrentLocalScore, int aLocalTopScore, string aPlayerName)
    {
        mIsLevelCompleted = false;
        mLocalBestScore = aLocalTopScore;
        mCurrentScore = aCurrentLocalScore;
        mLocalPlayerName = aPlayerName;
        if (mCurrentScore > mLocalBestScore)
        {
            PlayerPrefs.SetInt("LocalTopScore", mCurrentScore);
        }

        mGameOverDialog.SetActive(true);
        LoadTextFromServer lLoader = new LoadTextFromServer();
        lLoader._mTextLoaderEvent += TextLoaded;
        lLoader.StartTextLoading("http://www.meltevo.mobi/score/TopTenScore.aspx?mode=1&ecount=10&order=desc&Gamecode=", this);
        GameObject.Find("local_top_score_name").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("Name") + " : " + aPlayerName;
        GameObject.Find("local_top_score").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("Best_Score") + " : " + aLocalTopScore;
        GameObject.Find("local_current_score").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("CurrentScore") + " : " + aCurrentLocalScore;
        GameObject.Find("game_over_title").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("game_over");
        mNextLevelButton.SetActive(false);
    }

    /// <summary>
    /// Expects "name&lt;br/&gt;country&lt;br/&gt;score"; with "Ann&lt;br/&gt;US&lt;br/&gt;9", lItems
    /// holds Ann, US and 9. Replies of 3 characters or fewer, or of fewer than three fields, such
    /// as "Exception", are ignored.
    /// </summary>
    public void TextLoaded(string aText)
    {
        aText = aText.Replace("<br/>", "#");
        if (aText.Length > 3)
        {
            string[] lItems = aText.Split('#');
            if (lItems.Length < 3)
            {
                return;
            }
            // Fields after the third are ignored; for example "a#b#c#d" uses a, b and c.
            mGlobalPlayerName = lItems[0];
            mGlobalCountryName = lItems[1];
            mGlobalTopScore = lItems[2];
            GameObject.Find("global_top_score_name").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("Name") + " : " + mGlobalPlayerName;
            GameObject.Find("global_player_country").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("CountryName") + " : " + mGlobalCountryName;
            GameObject.Find("global_top_score").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("Best_Score") + " : " + mGlobalTopScore;
            if (mIsLevelCompleted)
            {
                GameObject.Find("game_over_title").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("level_completed");
            }
            else {
                GameObject.Find("game_over_title").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("game_over");
            }
        }
    }

    public void HandleGameOverDialogEvent(int aEventNumber)
    {

        // Numbers other than 1 to 3 match no case, so the dialog stays visible and the event is
        // not raised.
        switch (aEventNumber)
        {
            case (int)EGameOverEvents.EActionSubmit:
                mGameOverDialog.SetActive(false);
                _mHandleGameEvent(EGameOverEvents.EActionSubmit);
                // Clearing after each raise means one subscription answers one dialog.
                _mHandleGameEvent = null;
                break;
            case (int)EGameOverEvents.EActionNextLevel:
                mGameOverDialog.SetActive(false);

                _mHandleGameEvent(EGameOverEvents.EActionNextLevel);
                _mHandleGameEvent = null;
                break;
            case (int)EGameOverEvents.EActionReplay:
                mGameOverDialog.SetActive(false);

                _mHandleGameEvent(EGameOverEvents.EActionReplay);
                _mHandleGameEvent = null;
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}

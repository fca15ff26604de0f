/*
 * Fetches a top-ten leaderboard for one game mode from a score service, fills rows named
 * ScoreBoardPlayer1..10, then loads each row's country flag one at a time. ButtonHandler
 * highlights the mode button and calls showScoreScreen. TextLoaded parses the reply and starts the
 * flag chain at row mCounterForFlag. LoadedCountryFlagUrl turns a flag URL into an image request,
 * and TextureLoaded sets the sprite, moves the static counter on and asks for the next country
 * until row 10. The dialog is found once and held statically, and GetInstance reads it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreModuleHandler : MonoBehaviour {
    /// <summary>
    /// Button ids come from the UI as 1-3 and map to mButtons indices 0-2 in ButtonHandler.
    /// </summary>
    private const int BUTTON_INFINITY = 1;
    private const int BUTTON_TARGET = 2;
    private const int BUTTON_TIME = 3;   
    /// <summary>
    /// The 1-based row whose flag is being loaded; the callback chain shares it, and each new
    /// leaderboard request resets it to 1.
    /// </summary>
    public static int mCounterForFlag = 1;
    public delegate void HandleBackButton();
    public static event HandleBackButton _BackButtonEvent;
    public static GameObject mDialogLeaderBoard;
    private GameObject[] mButtons = null;

    void Start() {
        if(mButtons == null) {
            // The buttons are found by name here, so they must be active when Start runs.
            mButtons = new GameObject[3];
            mButtons[0] = GameObject.Find("Infinity");
            mButtons[1] = GameObject.Find("Target");
            mButtons[2] = GameObject.Find("Time");
        }

        if (mDialogLeaderBoard == null) {
            mDialogLeaderBoard = GameObject.Find("LeaderBoardDlg");
            // Found while active and hidden only afterwards, because GameObject.Find cannot locate
            // inactive objects.
            mDialogLeaderBoard.SetActive(false);
        }
    }

    public void showScoreScreen(string aGameCode) {
        StopAllCoroutines();
        mCounterForFlag = 1;
        LoadTextFromServer lLoader = new LoadTextFromServer();
        lLoader._mTextLoaderEvent += TextLoaded;
        lLoader.StartTextLoading("http://www.gameservices.example/score/TopTenScore.aspx?mode=1&ecount=10&order=desc&Gamecode=" + aGameCode, this);
    }

    public void TextLoaded(string aText) {
        // Activated before any row lookups so GameObject.Find can reach the rows; any reply
        // containing "exception" in any letter case is treated as a failed connection.
        mDialogLeaderBoard.SetActive(true);
        if (aText.ToLower().Contains("exception")) {
            AlertHandlerPlugin.GetInstance().showMsg("Unable to establish connection. Try again!!!", 3000);
            mDialogLeaderBoard.SetActive(false);
            return;
        }
        try {
            // Records are separated by "<br/>", turned into '#' for splitting, and each row takes
            // three fields in order: name, country, score.
            aText = aText.Replace("<br/>", "#");
            // All ten rows are blanked first so nothing from a previous mode stays visible; Image
            // index 1 in each row is the flag.
            for (int i = 1; i <= 10; i++) {
                GameObject lRow = GameObject.Find("ScoreBoardPlayer" + i.ToString());
                Text[] lTextArray = lRow.GetComponentsInChildren<Text>();
                lTextArray[0].text = lTextArray[1].text = "";
                lRow.GetComponentsInChildren<Image>()[1].sprite = null;
            }
            // Replies shorter than 30 characters leave every row blank.
            if (aText.Length >= 30) {
                int lCounter = 0;
                string[] lArray = aText.Split('#');
                int i = 1;
                // Reads 30 fields, ten rows of three; every failing row adds at least one to
                // lCounter in the catch, so the loop always reaches 30.
                while (lCounter < 30) {
                    try {
                        Text[] lTextArray = GameObject.Find("ScoreBoardPlayer" + i.ToString()).GetComponentsInChildren<Text>();                                                
                        string lPlayerName = lArray[lCounter++];
                        string lCountryName = lArray[lCounter++];
                        string lScore = lArray[lCounter++];
                        // For name "john_doe" and score "120" the row reads "John doe 120": the
                        // first letter is capitalised, then underscores become spaces.
                        lTextArray[0].text = UnderscoresToSpaces(FirstCharToUpper(lPlayerName) + " " + lScore);
                        lTextArray[1].text = UnderscoresToSpaces(FirstCharToUpper(lCountryName));
                        
                    } catch (System.Exception) {
                        lCounter++;
                    }
                    i++;
                }                
            }
            // Starts the flag chain with row 1's displayed country, turning spaces back into
            // underscores for the query.
            string lTempCountryName = GameObject.Find("ScoreBoardPlayer" + mCounterForFlag.ToString()).GetComponentsInChildren<Text>()[1].text;
            LoadTextFromServer lLoader = new LoadTextFromServer();
            lLoader._mTextLoaderEvent2 += LoadedCountryFlagUrl;
            lLoader.StartTextLoading("http://www.gameservices.example/CountryFlag/Getflag.aspx?country=" + lTempCountryName.Replace(' ', '_'), this);
        } catch (System.Exception) {
        }
    }
    
    /// <summary>
    /// The reply text is used as the image URL, requested at a size given by
    /// AlertHandlerPlugin.ScaleX(64f) on both axes.
    /// </summary>
    public void LoadedCountryFlagUrl(string aUrl) {
        LoadImageFromServer lLoader = new LoadImageFromServer();
        lLoader._mTextureLoaderEvent += TextureLoaded;
        lLoader.LoadImage(aUrl, this, new Vector2(AlertHandlerPlugin.ScaleX(64f), AlertHandlerPlugin.ScaleX(64f)));
    }

    /// <summary>
    /// A null texture leaves the flag empty but the chain still moves on; after row 10 the counter
    /// becomes 11 and no further request is made.
    /// </summary>
    public void TextureLoaded(Texture2D aTexture) {
        try {
            Image lFlagImage = GameObject.Find("ScoreBoardPlayer" + mCounterForFlag.ToString()).GetComponentsInChildren<Image>()[1];            
            if (aTexture != null) {
                lFlagImage.sprite = Sprite.Create(aTexture, new Rect(0, 0, aTexture.width, aTexture.height), new Vector2(0.5f, 0.5f));                
            }
            mCounterForFlag++;
            if (mCounterForFlag <= 10) {
                string lCountryName = GameObject.Find("ScoreBoardPlayer" + mCounterForFlag.ToString()).GetComponentsInChildren<Text>()[1].text;
                LoadTextFromServer lLoader = new LoadTextFromServer();
                lLoader._mTextLoaderEvent += LoadedCountryFlagUrl;
                lLoader.StartTextLoading("http://www.gameservices.example/CountryFlag/Getflag.aspx?country=" + lCountryName.Replace(' ', '_'), this);
            }            
        } catch (System.Exception) {
        }
    }
    
    string AppendNumber(string data, int number) {
        return data + number.ToString();
    }

    static public ScoreModuleHandler GetInstance() {
        return mDialogLeaderBoard.GetComponentInChildren<ScoreModuleHandler>();
    }

    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            // Escape closes the dialog only when a back-button handler is subscribed.
            if(_BackButtonEvent != null) {
                _BackButtonEvent();
                mDialogLeaderBoard.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns true only if it actually hid the leaderboard.
    /// </summary>
    public bool DeactivateDialogIfActive() {
        if (mDialogLeaderBoard != null) {
            if (mDialogLeaderBoard.activeSelf == true) {
                mDialogLeaderBoard.SetActive(false);
                return true;
            } else {
                return false;
            }
        } else {
            return false;
        }
    }

    private string UnderscoresToSpaces(string str) {
        return str.Replace('_', ' ');
    }
    
    /// <summary>
    /// Leading spaces are trimmed, so "  amy" gives "Amy", and an empty result becomes "Not Found".
    /// </summary>
    private string FirstCharToUpper(string input) {
        input = input.TrimStart();
        if (!string.IsNullOrEmpty(input))
            return char.ToUpper(input[0]) + input.Substring(1);
        else
            return "Not Found";
    }

    /// <summary>
    /// Ids other than 1-3 are ignored.
    /// </summary>
    public void ButtonHandler(int aButtonId) {
        if (aButtonId == BUTTON_INFINITY) {
            ChangeButtonColor(0);
            showScoreScreen("Math_Game_Inifinity_Mode");
        } else if (aButtonId == BUTTON_TARGET) {
            ChangeButtonColor(1);
            showScoreScreen("Math_Game_Target_Mode");
        } else if (aButtonId == BUTTON_TIME) {
            ChangeButtonColor(2);
            showScoreScreen("Math_Game_Time_Mode");
        }
    }

    /// <summary>
    /// Resets all three buttons to white, then marks the chosen index (0-2) green.
    /// </summary>
    private void ChangeButtonColor(int aButtonId) {
        for (int i = 0; i < 3; i++) {
            mButtons[i].GetComponent<Image>().color = Color.white;
        }
        mButtons[aButtonId].GetComponent<Image>().color = Color.green;
    }
}

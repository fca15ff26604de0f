using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Submit-score dialog: the score, a name and a country from the picker, sent with the game code
/// to the score server; the outcome is told by a toast. The handler sits on an object that stays
/// active, so the request finishes after its child dialog has closed.
/// </summary>
public class SubmitScoreHandler : MonoBehaviour
{
    private const int BUTTON_SUBMIT = 1;
    private const int BUTTON_COUNTRY = 2;
    private const int BUTTON_CANCEL = 3;
    private const string SUBMIT_SCORE_URL = "http://www.gameservices.example/score/SubmitScore.aspx?";

    public static string mGameCode = string.Empty;
    private static GameObject mInstance = null;
    private GameObject mDialog;
    private int mScore;
    private string mCountry = string.Empty;

    void Start()
    {
        mInstance = gameObject;
        mDialog = GameObject.Find("SubmitScoreDialog");
        mDialog.SetActive(false);
    }

    /// <summary>
    /// The picker answers on the Java thread; its country reaches CountrySelected here, on the main thread.
    /// </summary>
    void Update()
    {
        CountryListHandler.GetInstance().HandOnSelectedCountry();
    }

    public static GameObject getInstance()
    {
        return mInstance;
    }

    public void showSubmitScoreDialog(int aScore)
    {
        mScore = aScore;
        mDialog.SetActive(true);
        GameObject.Find("SubmitScoreText").GetComponent<Text>().text = "Score: " + aScore;
    }

    public void HandleSubmitScoreDialog(int aButtonId)
    {
        switch (aButtonId)
        {
            case BUTTON_SUBMIT:
                SubmitScore();
                break;
            case BUTTON_COUNTRY:
                CountryListHandler.GetInstance()._mEventCountryList += CountrySelected;
                CountryListHandler.GetInstance().showCountryList();
                break;
            case BUTTON_CANCEL:
                mDialog.SetActive(false);
                break;
        }
    }

    public void CountrySelected(string aCountryName)
    {
        CountryListHandler.GetInstance()._mEventCountryList -= CountrySelected;
        mCountry = aCountryName;
        GameObject.Find("CountryText").GetComponent<Text>().text = aCountryName;
    }

    private void SubmitScore()
    {
        string lName = GameObject.Find("NameInputField").GetComponent<InputField>().text;
        if (lName.Length == 0)
        {
            AlertHandlerPlugin.GetInstance().showMsg("Please enter your name.");
            return;
        }
        mDialog.SetActive(false);
        LoadTextFromServer lLoader = new LoadTextFromServer();
        lLoader._mTextLoaderEvent += ScoreSubmitted;
        lLoader.StartTextLoading(SUBMIT_SCORE_URL + "name=" + WWW.EscapeURL(lName) + "&country=" + WWW.EscapeURL(mCountry)
            + "&score=" + WWW.EscapeURL(mScore.ToString()) + "&Gamecode=" + WWW.EscapeURL(mGameCode), this);
    }

    public void ScoreSubmitted(string aText)
    {
        if (aText.Contains("Exception"))
        {
            AlertHandlerPlugin.GetInstance().showMsg("Unable to submit score. Try again!!!");
        }
        else
        {
            AlertHandlerPlugin.GetInstance().showMsg("Score submitted.");
        }
    }
}

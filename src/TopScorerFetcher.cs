using UnityEngine;

/// <summary>
/// On Main Camera: fetches the best score stored for SubmitScoreHandler.mGameCode into the static
/// fields; a reply without all three fields (none stored, or a failure) empties them.
/// </summary>
public class TopScorerFetcher : MonoBehaviour
{
    private const string TOP_SCORE_URL = "http://www.gameservices.example/score/TopTenScore.aspx?mode=1&ecount=1&order=desc&Gamecode=";

    public static string mGlobaltopScorerName;
    public static string mGlobaltopCountryName;
    public static string mGlobaltopScore;

    public void RefreshScore()
    {
        LoadTextFromServer lLoader = new LoadTextFromServer();
        lLoader._mTextLoaderEvent += TextLoaded;
        lLoader.StartTextLoading(TOP_SCORE_URL + SubmitScoreHandler.mGameCode, this);
    }

    /// <summary>
    /// Expects "name&lt;br/&gt;country&lt;br/&gt;score".
    /// </summary>
    public void TextLoaded(string aText)
    {
        string[] lItems = aText.Replace("<br/>", "#").Split('#');
        if (lItems.Length < 3)
        {
            lItems = new string[] { "", "", "" };
        }
        mGlobaltopScorerName = lItems[0];
        mGlobaltopCountryName = lItems[1];
        mGlobaltopScore = lItems[2];
    }
}

using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs that other code calls, run in this process on the host's scenes; one at a time, as
/// they share the engine.
/// </summary>
public class CallerTests : IDisposable
{
    private readonly Player mPlayer = new Player();
    private readonly StringWriter mOutput = new StringWriter();

    public CallerTests()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER", mPlayer.mServerUrl);
        Environment.SetEnvironmentVariable("PLAYER_PREFS", mPlayer.mPrefs);
        PlayerPrefs.DeleteAll();
        Console.SetOut(mOutput);
        Scenes.Register();
        Load("Main_Menu_Scene");
    }

    public void Dispose()
    {
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        mPlayer.Dispose();
    }

    private static void Load(string aScene)
    {
        EngineHost.LoadScene(aScene);
        EngineHost.Wait(0.5f);
    }

    private static string Text(string aObject)
    {
        return GameObject.Find(aObject).GetComponent<Text>().text;
    }

    [Fact]
    public void GameOverDialogShowsScoresAndHandsButtonsToTheCaller()
    {
        mPlayer.Submit("Gina", "Spain", 12, string.Empty);
        Load("Game_Play_Scene");
        GameOverHandler.GetInstance().showGameOverDialog(5, 9, "Ann");
        EngineHost.Wait(0.2f);
        Assert.Equal("Name : Ann", Text("local_top_score_name"));
        Assert.Equal("Best Score : 9", Text("local_top_score"));
        Assert.Equal("Current Score : 5", Text("local_current_score"));
        Assert.Equal("Name : Gina", Text("global_top_score_name"));
        Assert.Equal("Level Completed", Text("game_over_title"));
        GameOverHandler.GetInstance().TextLoaded("Bo");
        Assert.Equal("Spain", GameOverHandler.mGlobalCountryName);
        for (int i = 1; i <= 3; i++)
        {
            GameOverHandler.EGameOverEvents lEvent = 0;
            GameOverHandler._mHandleGameEvent += aEvent => lEvent = aEvent;
            GameOverHandler.GetInstance().HandleGameOverDialogEvent(i);
            Assert.Equal((GameOverHandler.EGameOverEvents)i, lEvent);
            Assert.False(GameOverHandler.GetInstance().IsGameOverDialog());
        }
        GameOverHandler.GetInstance().showGameOverDialogWithoutNextLevelButon(1, 9, "Ann");
        Assert.Equal("Game Over", Text("game_over_title"));
        Assert.Null(GameObject.Find("nextLevelGameOverDlg"));
    }

    [Fact]
    public void GamePauseDialogShowsAdvertAndHandsButtonsToTheCaller()
    {
        Load("Game_Play_Scene");
        GamePauseHandler.GetInstance().showGamePauseDialog();
        Assert.Equal("Game Paused", Text("game_pause_title"));
        Assert.Equal("house_ad", GameObject.Find("advertisement").GetComponent<Image>().sprite.name);
        GamePauseHandler.GetInstance().HandleGamePauseEvents(1);
        Assert.Contains("open url: market://details?id=com.example.promoted", mOutput.ToString());
        GamePauseHandler.EGamePauseEvents lEvent = 0;
        GamePauseHandler._mHandleGameEvent += aEvent => lEvent = aEvent;
        GamePauseHandler.GetInstance().HandleGamePauseEvents(2);
        Assert.Equal(GamePauseHandler.EGamePauseEvents.EBackKeyClicked, lEvent);
        Assert.NotNull(GameObject.Find("GamePauseDialog"));
        for (int i = 3; i <= 4; i++)
        {
            GamePauseHandler.GetInstance().showGamePauseDialog();
            GamePauseHandler._mHandleGameEvent += aEvent => lEvent = aEvent;
            GamePauseHandler.GetInstance().HandleGamePauseEvents(i);
            Assert.Equal((GamePauseHandler.EGamePauseEvents)i, lEvent);
            Assert.Null(GameObject.Find("GamePauseDialog"));
        }
    }

    [Fact]
    public void PaidFileChecksAtStartLeaveTheGameUnpaid()
    {
        Assert.False(PaidFileHandler.mIsFileIsBlocked);
        PaidFileHandler.IS_FILE_PAID = 1;
        Load("Main_Menu_Scene");
        PaidFileHandler.IS_FILE_PAID = 0;
        Assert.Equal(0, PlayerPrefs.GetInt(PaidFileHandler.PAID_PREFEB, 1));
        Assert.False(PaidFileHandler.IsFilePaid());
    }

    [Fact]
    public void CountryPickerAnswerReachesTheListeners()
    {
        string lCountry = null;
        CountryListHandler.GetInstance()._mEventCountryList += aName => lCountry = aName;
        CountryListHandler.GetInstance().showCountryList();
        Assert.True(CountryListHandler.GetInstance().IsVisible());
        Assert.Contains("picker: countries", mOutput.ToString());
        com.outsource.utility.CoutnryListHandler.Choose("Japan");
        Assert.Equal("Japan", lCountry);
        Assert.False(CountryListHandler.GetInstance().IsVisible());
    }

    [Fact]
    public void XmlParserGivesLeafNamesAndTextsOrFails()
    {
        ArrayList lTags = null;
        ArrayList lValues = null;
        int lFailures = 0;
        XmlParser lParser = XmlParser.GetInstanceForXmlLocalization();
        lParser.mParsingEvent += (aTags, aValues) => { lTags = aTags; lValues = aValues; };
        lParser.mParsingFailed += () => lFailures++;
        lParser.startParsingFromData("<r><a>1</a><b><c>2</c></b></r>");
        Assert.Equal(new ArrayList { "a", "c" }, lTags);
        Assert.Equal(new ArrayList { "1", "2" }, lValues);
        lParser.startParsingFromData("<r><a>");
        Assert.Equal(1, lFailures);

        XmlParser lUrlParser = XmlParser.GetInstance();
        lUrlParser.mParsingEvent += (aTags, aValues) => lTags = aTags;
        lUrlParser.mParsingFailed += () => lFailures++;
        lUrlParser.startParsing("http://www.gameservices.example/missing.xml");
        Assert.Equal(2, lFailures);
        using (HttpListener lServer = new HttpListener())
        {
            string lUrl = Player.FreeUrl() + "/";
            lServer.Prefixes.Add(lUrl);
            lServer.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER", lUrl);
            lServer.BeginGetContext(aResult =>
            {
                HttpListenerResponse lResponse = lServer.EndGetContext(aResult).Response;
                lResponse.OutputStream.Write(Encoding.UTF8.GetBytes("<r><d>4</d></r>"));
                lResponse.Close();
            }, null);
            lUrlParser.startParsing("http://www.gameservices.example/sheet.xml");
        }
        Assert.Equal(new ArrayList { "d" }, lTags);
    }

    [Fact]
    public void LanguageLoaderTranslatesOrFallsBack()
    {
        Assert.Equal("Best Score", LanguageLoader.get_translation_by_key("Best_Score"));
        Assert.Equal("Later", LanguageLoader.get_translation_by_key("unknown", "Later"));
        Assert.Equal("unknown", LanguageLoader.get_translation_by_key("unknown"));
    }

    [Fact]
    public void ShareCarriesGameNameAndPackageAndOnlyOwnPackageIsInstalled()
    {
        ElnonorUtilityAndroid.ShareApUrl(GameObject.Find("Main Camera").GetComponent<MainMenuHandler>());
        EngineHost.RunFrame();
        Assert.Contains("android.intent.extra.TEXT=Hi! sharing you awesome game Math Game. https://market://details?id=com.example.mathgame", mOutput.ToString());
        Assert.Equal("com.example.mathgame", ElnonorUtilityAndroid.GetPackageName());
        Assert.True(ElnonorUtilityAndroid.IsPackageInstalled("com.example.mathgame"));
        Assert.False(ElnonorUtilityAndroid.IsPackageInstalled("com.example.other"));
    }

    [Fact]
    public void AlertPluginShowsOpensAndMails()
    {
        AlertHandlerPlugin lPlugin = AlertHandlerPlugin.GetInstance();
        lPlugin.showMsg("Hello");
        lPlugin.OpenUrl("com.example.other");
        lPlugin.OpenUrl("https://example.com/page");
        lPlugin.sendEmail();
        string lOutput = mOutput.ToString();
        Assert.Contains("toast: Hello", lOutput);
        Assert.Contains("open url: market://details?id=com.example.other", lOutput);
        Assert.Contains("open url: https://example.com/page", lOutput);
        Assert.Contains("email: to feedback@gameservices.example", lOutput);
        Assert.Equal(1, lPlugin.getApplicationVersionCode());
        Assert.Null(lPlugin.getInstallerAppName());
    }

    [Fact]
    public void HouseAdvertLoadsAndItsClickOpensThePromotedApp()
    {
        TextureLoader lLoader = GameObject.FindGameObjectWithTag("textureloadertag").GetComponent<TextureLoader>();
        Assert.Equal("house_ad", lLoader.GetElnonorAdvertisemetTexture().name);
        Texture2D lLoaded = null;
        lLoader.mTextureLoadEvent += aTexture => lLoaded = aTexture;
        lLoader.reloadTexture();
        EngineHost.Wait(0.2f);
        Assert.NotNull(lLoaded);
        lLoader.OpenUrlOnClick();
        Assert.Contains("open url: market://details?id=com.example.promoted", mOutput.ToString());
    }
}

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
    public void LanguageLoaderTranslatesOrFallsBack()
    {
        Assert.Equal("Best Score", LanguageLoader.get_translation_by_key("Best_Score"));
        Assert.Equal("Later", LanguageLoader.get_translation_by_key("unknown", "Later"));
        Assert.Equal("unknown", LanguageLoader.get_translation_by_key("unknown"));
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

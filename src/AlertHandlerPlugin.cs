using UnityEngine;

/// <summary>
/// Plain singleton bridge to the Java alert plugin: toasts, store pages and URLs, feedback mail,
/// installer and version queries; package name and sharing go through ElnonorUtilityAndroid.
/// </summary>
public class AlertHandlerPlugin
{
    private const float REFERENCE_SCREEN_WIDTH = 480f;
    private const string FEEDBACK_MAIL = "feedback@gameservices.example";

    private static AlertHandlerPlugin mInstance = null;
    private AndroidJavaObject mPlugin;

    public static AlertHandlerPlugin GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new AlertHandlerPlugin();
            mInstance.mPlugin = new AndroidJavaObject("com.outsource.alerthandler.AlertHandler");
        }
        return mInstance;
    }

    public string GetPackageName()
    {
        return ElnonorUtilityAndroid.GetPackageName();
    }

    public void shareApp(MonoBehaviour aBehaviour)
    {
        ElnonorUtilityAndroid.ShareApUrl(aBehaviour);
    }

    /// <summary>
    /// A package name (no "://") opens its store page; anything else opens as it is.
    /// </summary>
    public void OpenUrl(string aUrl)
    {
        if (!aUrl.Contains("://"))
        {
            aUrl = "market://details?id=" + aUrl;
        }
        mPlugin.Call("openUrl", aUrl);
    }

    public void showMsg(string aText, int aMilliseconds = 2000)
    {
        mPlugin.Call("showToast", aText, aMilliseconds);
    }

    public void sendEmail()
    {
        mPlugin.Call("sendEmail", FEEDBACK_MAIL, "Feedback: " + ElnonorUtilityAndroid.GetGameName(), string.Empty);
    }

    /// <summary>
    /// Null when the app was not installed from a store.
    /// </summary>
    public string getInstallerAppName()
    {
        return mPlugin.Call<string>("getInstallerName", GetPackageName());
    }

    public int getApplicationVersionCode()
    {
        return mPlugin.Call<int>("getVersionCode");
    }

    /// <summary>
    /// Scales a length laid out for a 480-pixel-wide screen to the current screen width.
    /// </summary>
    public static float ScaleX(float aX)
    {
        return aX * Screen.width / REFERENCE_SCREEN_WIDTH;
    }
}

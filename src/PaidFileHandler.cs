/*
 * Decides at start-up whether the build counts as paid or blocked, from server replies and a flag
 * kept in PlayerPrefs. Start takes one of three paths. If IS_FILE_PAID is 1 and the check has not
 * run yet, it sends the installer package name to a server and stores a paid flag from the reply.
 * Otherwise, if a package named like this one with "full" appended is installed, it opens that
 * package and quits. Otherwise it asks an ads server for a block status. IsFilePaid reads the
 * results, and _EventOfPaidFileHandler tells subscribers when a block arrives.
 */
using UnityEngine;

public class PaidFileHandler : MonoBehaviour {

    /// <summary>
    /// Static, so the installer check runs once per process even if Start runs again on another
    /// instance or after a scene reload.
    /// </summary>
    public static bool mHandlerPaidAppVersion = false;
    public static string URL_TO_GET_INSTALLER_NAME = "http://www.appbackend.example/full_file_ads/get_installer_name.php?p=";
    public static string URL_TO_HIT_ON_SERVER = "http://www.appbackend.example/storyatoz_app_content_v2/promotion/installed_confirmation.php?papp=com.meltevo.rhymes_storystore&ccode=91&platform=android&capp=";
    public delegate void BlockerCallBack();
    public static event BlockerCallBack _EventOfPaidFileHandler;
    private LoadTextFromServer mTextServer = null;
    private string mInstallerPackage = null;
    /// <summary>
    /// Used as the PlayerPrefs default for PAID_PREFEB, so it decides paid status until a server
    /// reply has been stored.
    /// </summary>
    public static int IS_FILE_PAID;
    public static bool mIsFileIsBlocked = false;
    public static string PAID_PREFEB = "paid_prefeb";

    private void Start() {
        
        if (!mHandlerPaidAppVersion && IS_FILE_PAID == 1) {
            mHandlerPaidAppVersion = true;
            mTextServer = new LoadTextFromServer();
            mTextServer._mTextLoaderEvent += new LoadTextFromServer.TextureLoaderDelegate(handleTextFromServer);
            mInstallerPackage = AlertHandlerPlugin.GetInstance().getInstallerAppName();
            if (mInstallerPackage == null)
                mInstallerPackage = "none";
            mTextServer.StartTextLoading(URL_TO_GET_INSTALLER_NAME + mInstallerPackage, this);
        } else if(IsPackageInstalled(AlertHandlerPlugin.GetInstance().GetPackageName() + "full")) {
            AlertHandlerPlugin.GetInstance().OpenUrl(AlertHandlerPlugin.GetInstance().GetPackageName() + "full");
            AlertHandlerPlugin.GetInstance().showMsg("Opening full file...");
            Application.Quit();
        } else {
            mTextServer = new LoadTextFromServer();
            mTextServer._mTextLoaderEvent += new LoadTextFromServer.TextureLoaderDelegate(BlockStatsFromServer);            
            mTextServer.StartTextLoading("http://www.gameservices.example/adsserver/get_ads_visibility_status.php?v=" + AlertHandlerPlugin.GetInstance().getApplicationVersionCode() + "&p=" + AlertHandlerPlugin.GetInstance().GetPackageName(), this);
        }
    }

    /// <summary>
    /// Any "3" in the reply counts as a block (for example "13" matches too), and the event is
    /// raised only when someone has subscribed.
    /// </summary>
    public void BlockStatsFromServer(string aText) {
        if (aText.Contains("3")) {
            mIsFileIsBlocked = true;
            if (_EventOfPaidFileHandler != null)
                _EventOfPaidFileHandler();
        }
    }

    /// <summary>
    /// A block always wins; otherwise the stored pref decides, falling back to IS_FILE_PAID if
    /// nothing is stored, and any non-zero value counts as paid.
    /// </summary>
    public static bool IsFilePaid() {
        if (mIsFileIsBlocked) {
            return true;
        }
        if (PlayerPrefs.GetInt(PAID_PREFEB, IS_FILE_PAID) == 0) {
            return false;
        }
        return true;
    }

    private void Update() {

    }

    /// <summary>
    /// A reply containing a "0" anywhere stores 0 (not paid), anything else stores 1; the
    /// "BuyNotified" pref limits the confirmation request to the first reply handled with these
    /// prefs.
    /// </summary>
    public void handleTextFromServer(string aText) {
        if (aText.Contains("0"))  {
            PlayerPrefs.SetInt(PAID_PREFEB, 0);
        } else {
            PlayerPrefs.SetInt(PAID_PREFEB, 1);
        }
        if (PlayerPrefs.GetInt("BuyNotified", 0) == 0)  {
            PlayerPrefs.SetInt("BuyNotified", 1);
            mTextServer.StartTextLoadingWithoutEvent(URL_TO_HIT_ON_SERVER + mInstallerPackage + "_installer_name", this);
        }
    }

    /// <summary>
    /// Same existence test as the Android utility: an exception from getPackageInfo means the
    /// package is absent, and no activity also gives false.
    /// </summary>
    public static bool IsPackageInstalled(string aPackageName) {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        bool exist = false;
        if (currentActivity != null) {
            int GET_META_DATA = new AndroidJavaClass("android.content.pm.PackageManager").GetStatic<int>("GET_META_DATA");
            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject installed_app_info = null;
            int packageFlags = new AndroidJavaClass("android.content.pm.PackageManager").GetStatic<int>("GET_ACTIVITIES");

            try {
                installed_app_info = packageManager.Call<AndroidJavaObject>("getPackageInfo", aPackageName, packageFlags);
                exist = true;
            } catch {
                exist = false;
            }
            return exist;
        }
        return exist;
    }
}

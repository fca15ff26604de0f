/*
 * Wraps Android calls made through Unity's Java bridge to check installed packages, read this
 * app's package name and visible label, and open the system share sheet with a store link.
 * GetUnityActivity caches the current activity in a static field, and IsPackageInstalled and
 * GetPackageName read it through that cache, while GetGameName and the share coroutine fetch the
 * activity again themselves. ShareApUrl starts ShareAppUrlHandler on a MonoBehaviour the caller
 * supplies, and the static mIsProcessing flag makes further share requests do nothing until the
 * running one ends.
 */
using UnityEngine;
using System.Collections;

public class ElnonorUtilityAndroid {

    /// <summary>
    /// Set to true just before ShareAppUrlHandler's first yield and back to false when it ends;
    /// ShareApUrl checks it to refuse overlapping shares.
    /// </summary>
    private static bool mIsProcessing;
    private static AndroidJavaObject m_unityActivity = null;
    /// <summary>
    /// If the lookup throws, the cache stays null, so the next call tries again, and callers fall
    /// back to their default result while it is null.
    /// </summary>
    private static AndroidJavaObject GetUnityActivity() {
        if (m_unityActivity == null) {
            try {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                m_unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            } catch (AndroidJavaException exception) {
                Debug.Log("AndroidJavaException : " + exception.Message);
                m_unityActivity = null;
            }
        }

        return m_unityActivity;
    }

    /// <summary>
    /// getPackageInfo throws for a package name the package manager does not know, so any exception
    /// is taken to mean "not installed"; with no activity the result is also false.
    /// </summary>
    public static bool IsPackageInstalled(string aPackageName) {
        
        bool exist = false;
        AndroidJavaObject currentActivity = GetUnityActivity();
        if (currentActivity != null) {
            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            // The flag only controls how much detail getPackageInfo returns; the returned object
            // is discarded because only whether the call throws matters.
            int packageFlags = new AndroidJavaClass("android.content.pm.PackageManager").GetStatic<int>("GET_ACTIVITIES");

            try {
                packageManager.Call<AndroidJavaObject>("getPackageInfo", aPackageName, packageFlags);
                exist = true;
            } catch {
                exist = false;
            }
            return exist;
        }
        return exist;
    }

    public static string GetPackageName() {
        // "Not Set" is what callers receive when there is no activity or the Java call fails.
        string packageName = "Not Set";
        AndroidJavaObject currentActivity = GetUnityActivity();
        if (currentActivity != null) {
            try {

                packageName = currentActivity.Call<string>("getPackageName");
            } catch (AndroidJavaException exception) {
                Debug.Log("AndroidJavaException : " + exception.Message);
            }
        }
        return packageName;
    }

    public static string GetGameName() {
        // Returns "Not found" when there is no activity and an empty string when a Java call
        // fails, so callers can tell the two cases apart.
        string gameName = "Not found";
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        if (currentActivity != null) {
            try {

                string packageName = GetPackageName();
                AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                // Goes from package name to PackageInfo, then to its applicationInfo field, then
                // to the label; passing 0 as flags is enough to read applicationInfo.
                AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
                AndroidJavaObject applicationInfo = packageInfo.Get<AndroidJavaObject>("applicationInfo");
                AndroidJavaObject appLabel = packageManager.Call<AndroidJavaObject>("getApplicationLabel", applicationInfo);
                gameName = appLabel.Call<string>("toString");
            } catch (AndroidJavaException exception) {
                Debug.Log("AndroidJavaException : " + exception.Message);
                gameName = string.Empty;
            }
        }
        return gameName;
    }

    /// <summary>
    /// When a share is already in progress the call returns without starting anything.
    /// </summary>
    public static void ShareApUrl(MonoBehaviour aMonoBehavior) {
        if (!mIsProcessing) {
            aMonoBehavior.StartCoroutine(ShareAppUrlHandler());
        }
    }

    public static IEnumerator ShareAppUrlHandler() {

        string subject = "Game for You";
        // For package name "com.a.b" the text ends in "...details?id=com.a.b"; both lookups run
        // before the flag is set.
        string body = "Hi! sharing you awesome game " + GetGameName() + ". https://play.google.com/store/apps/details?id=" + GetPackageName();

        mIsProcessing = true;
        // The intent is sent only after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        
        // In the editor no intent is sent, but the flag is still cleared below.
        if (!Application.isEditor) {                
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            // Intent setters return the intent itself, which is why they are called as
            // Call<AndroidJavaObject> and the return value is ignored.
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "Share Via");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }

        mIsProcessing = false;
    }
}

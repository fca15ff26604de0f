// Stand-in for the Android device: the Java classes that the game reaches through Unity's bridge,
// each named by its Java name. They print what the device would show and compute their answers
// from their input. Settings: PACKAGE_NAME and APP_LABEL (the game's package and label).
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static android.app.Activity currentActivity = new android.app.Activity();
    }
}

namespace android.app
{
    public class Activity
    {
        public string getPackageName()
        {
            return Environment.GetEnvironmentVariable("PACKAGE_NAME") ?? "com.example.mathgame";
        }

        public android.content.pm.PackageManager getPackageManager()
        {
            return new android.content.pm.PackageManager();
        }

        public void startActivity(android.content.Intent aIntent)
        {
            Console.WriteLine("intent: " + aIntent);
        }
    }
}

namespace android.content
{
    public class Intent
    {
        public const string ACTION_SEND = "android.intent.action.SEND";
        public const string EXTRA_TITLE = "android.intent.extra.TITLE";
        public const string EXTRA_SUBJECT = "android.intent.extra.SUBJECT";
        public const string EXTRA_TEXT = "android.intent.extra.TEXT";
        private string mAction;
        private string mType;
        private string mExtras = string.Empty;

        public Intent setAction(string aAction)
        {
            mAction = aAction;
            return this;
        }

        public Intent setType(string aType)
        {
            mType = aType;
            return this;
        }

        public Intent putExtra(string aName, string aValue)
        {
            mExtras += " " + aName + "=" + aValue;
            return this;
        }

        public override string ToString()
        {
            return mAction + " type=" + mType + mExtras;
        }
    }
}

namespace android.content.pm
{
    public class ApplicationInfo
    {
        public string packageName;
    }

    public class PackageInfo
    {
        public ApplicationInfo applicationInfo;
    }

    /// <summary>
    /// Knows only the game's own package; any other is not installed.
    /// </summary>
    public class PackageManager
    {
        public const int GET_ACTIVITIES = 1;
        public const int GET_META_DATA = 128;

        public PackageInfo getPackageInfo(string aPackageName, int aFlags)
        {
            if (aPackageName != com.unity3d.player.UnityPlayer.currentActivity.getPackageName())
            {
                throw new ArgumentException("NameNotFoundException: " + aPackageName);
            }
            return new PackageInfo { applicationInfo = new ApplicationInfo { packageName = aPackageName } };
        }

        public string getApplicationLabel(ApplicationInfo aInfo)
        {
            return Environment.GetEnvironmentVariable("APP_LABEL") ?? "Math Game";
        }
    }
}

namespace com.outsource.alerthandler
{
    /// <summary>
    /// AlertHandlerPlugin's Java side: toast, browser, mail, installer and version.
    /// </summary>
    public class AlertHandler
    {
        public void showToast(string aText, int aMilliseconds)
        {
            Console.WriteLine("toast: " + aText);
        }

        public void openUrl(string aUrl)
        {
            Console.WriteLine("open url: " + aUrl);
        }

        public void sendEmail(string aTo, string aSubject, string aBody)
        {
            Console.WriteLine("email: to " + aTo + ", subject " + aSubject + ", body " + aBody);
        }

        /// <summary>
        /// Installed by hand here, so no store is named.
        /// </summary>
        public string getInstallerName(string aPackageName)
        {
            return null;
        }

        public int getVersionCode()
        {
            return 1;
        }
    }

    /// <summary>
    /// XmlParser's plugin: parses XML into the names and texts of its leaf elements, kept for
    /// getTagArray and getValueArray, then calls the proxy's completed, or failedToLoad.
    /// </summary>
    public class UtilityHandler
    {
        private static string[] mTags = new string[0];
        private static string[] mValues = new string[0];

        public static void SetInstance(object aActivity)
        {
        }

        public void FetchXmlAndParse(string aUrl, object aActivity, AndroidJavaProxy aCallback, bool aFlag)
        {
            WWW lRequest = new WWW(aUrl);
            if (lRequest.error != null)
            {
                aCallback.Invoke("failedToLoad", new object[0]);
                return;
            }
            FetchXmlAndParseFromString(lRequest.text, aActivity, aCallback, aFlag);
        }

        public void FetchXmlAndParseFromString(string aData, object aActivity, AndroidJavaProxy aCallback, bool aFlag)
        {
            XElement[] lLeaves;
            try
            {
                lLeaves = XDocument.Parse(aData).Descendants().Where(lElement => !lElement.HasElements).ToArray();
            }
            catch (XmlException)
            {
                aCallback.Invoke("failedToLoad", new object[0]);
                return;
            }
            mTags = lLeaves.Select(lElement => lElement.Name.LocalName).ToArray();
            mValues = lLeaves.Select(lElement => lElement.Value).ToArray();
            aCallback.Invoke("completed", new object[0]);
        }

        public string[] getTagArray()
        {
            return mTags;
        }

        public string[] getValueArray()
        {
            return mValues;
        }
    }
}

namespace com.outsource.utility
{
    /// <summary>
    /// The country picker; the host's choose answers it.
    /// </summary>
    public class CoutnryListHandler
    {
        private static AndroidJavaProxy mCallback;

        public void showCountryListDialog(object aActivity, AndroidJavaProxy aCallback)
        {
            mCallback = aCallback;
            Console.WriteLine("picker: countries");
        }

        public static bool Choose(string aCountry)
        {
            AndroidJavaProxy lCallback = mCallback;
            mCallback = null;
            lCallback?.Invoke("selectedCountry", new object[] { aCountry });
            return lCallback != null;
        }
    }
}

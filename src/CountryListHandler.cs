using UnityEngine;

/// <summary>
/// Plain singleton bridge to an Android country picker; the Java side reports the choice through
/// CountrySelectionCallback.
/// </summary>
public class CountryListHandler
{
    public delegate void selectedCountry(string aCountryName);//It will send name of Selected country...in aCountryName
    public event selectedCountry _mEventCountryList = null;
    public static CountryListHandler mInstance = null;
    public static AndroidJavaClass jc = null;
    private class CountrySelectionCallback : AndroidJavaProxy
    {
        public CountrySelectionCallback() : base("com.outsource.utility.ICountryListCallback")
        { }

        /// <summary>
        /// Called from the Java thread through the proxy: the name waits for Unity's main thread,
        /// where HandOnSelectedCountry gives it to the listeners.
        /// </summary>
        public void selectedCountry(string aCountry)
        {
            System.Threading.Interlocked.Exchange(ref mSelectedCountry, aCountry);
        }
    }

    private static bool mIsDialogVisible = false;
    private static string mSelectedCountry = null;

    /// <summary>
    /// Called each frame on Unity's main thread; sends a country that the picker left, if any.
    /// </summary>
    public void HandOnSelectedCountry()
    {
        string lCountry = System.Threading.Interlocked.Exchange(ref mSelectedCountry, null);
        if (lCountry != null)
        {
            sendCallback(lCountry);
        }
    }

    public bool IsVisible()
    {
        return mIsDialogVisible;
    }

    public void sendCallback(string aName)
    {
        if (_mEventCountryList != null)
        {
            Debug.Log("Country name is " + aName);
            _mEventCountryList(aName);
        }
        else {
            Debug.Log("Country name is abc " + aName);
        }
        // The visible flag clears only when a selection arrives; a dialog closed without choosing
        // leaves it true.
        mIsDialogVisible = false;
    }

    public static CountryListHandler GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new CountryListHandler();
        }
        return mInstance;
    }

    public void showCountryList()
    {
        mIsDialogVisible = true;
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject lPlugin = new AndroidJavaObject("com.outsource.utility.CoutnryListHandler");
        AndroidJavaObject lActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        lPlugin.Call("showCountryListDialog", lActivity, new CountrySelectionCallback());
    }
}

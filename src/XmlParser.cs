using UnityEngine;
using System.Collections;

public class XmlParser : MonoBehaviour
{

	public delegate void XmlParsingComlete(ArrayList aTagArray, ArrayList aElementArray);
	public event XmlParsingComlete mParsingEvent;

	public  delegate void XmlParsingFailed();
	public event XmlParsingFailed mParsingFailed;

    public static XmlParser mInstanceForLangTranslator;


	private  ArrayList GetTagArray()
	{
		ArrayList lStringArrayList = new ArrayList ();
		#if UNITY_ANDROID
		AndroidJavaClass lJavaClass = new AndroidJavaClass ("com.outsource.alerthandler.UtilityHandler");
		AndroidJavaObject lJavaObject = new AndroidJavaObject("com.outsource.alerthandler.UtilityHandler");
		AndroidJavaObject lJavaStringArray = lJavaObject.Call<AndroidJavaObject>("getTagArray");

		if (lJavaStringArray.GetRawObject().ToInt32() != 0)
		{
			string[] stringArray = AndroidJNIHelper.ConvertFromJNIArray<string[]>(lJavaStringArray.GetRawObject());
			foreach (string lString in stringArray)
			{
				lStringArrayList.Add (lString);
			}
		}

		lJavaStringArray.Dispose();
		lJavaObject.Dispose();
		lJavaClass.Dispose();
		#endif
		return lStringArrayList;

	}

	private  ArrayList GetValueArray()
	{
		ArrayList lStringArrayList = new ArrayList ();
		#if UNITY_ANDROID
		AndroidJavaClass lJavaClass = new AndroidJavaClass ("com.outsource.alerthandler.UtilityHandler");
		AndroidJavaObject lJavaObject = new AndroidJavaObject("com.outsource.alerthandler.UtilityHandler");
		AndroidJavaObject lJavaStringArray = lJavaObject.Call<AndroidJavaObject>("getValueArray");

		if (lJavaStringArray.GetRawObject().ToInt32() != 0)
		{
			string[] stringArray = AndroidJNIHelper.ConvertFromJNIArray<string[]>(lJavaStringArray.GetRawObject());
			foreach (string lString in stringArray)
			{
				lStringArrayList.Add (lString);
			}
		}

		lJavaStringArray.Dispose();
		lJavaObject.Dispose();
		lJavaClass.Dispose();
		#endif
		return lStringArrayList;
		
	}

	#region Singleton
    public static XmlParser mInstance = null;
	public static XmlParser GetInstance()
	{
		if (object.Equals(mInstance, null))
		{
			mInstance = new XmlParser ();
			#if UNITY_ANDROID

			jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

			AndroidJavaObject lUtilityHandler = new AndroidJavaObject("com.outsource.alerthandler.UtilityHandler");
			lUtilityHandler.CallStatic("SetInstance",jo);
			#endif
		}
		return mInstance;
	}

    public static XmlParser GetInstanceForXmlLocalization()
    {
        if (object.Equals(mInstanceForLangTranslator, null))
        {
            mInstanceForLangTranslator = new XmlParser();
            #if UNITY_ANDROID

            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject lUtilityHandler = new AndroidJavaObject("com.outsource.alerthandler.UtilityHandler");
            lUtilityHandler.CallStatic("SetInstance", jo);
            #endif
        }
        return mInstanceForLangTranslator;
    }

	#endregion

    #region XmlParsingForResourceSheet
	public static AndroidJavaClass jc;
	private static AndroidJavaObject jo; 

	public void startParsing(string aUrl)
	{
        #if UNITY_ANDROID

		AndroidJavaObject lUtilityHandler = new AndroidJavaObject ("com.outsource.alerthandler.UtilityHandler");
		jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		lUtilityHandler.Call ("FetchXmlAndParse",aUrl, jo, new XmlParsingCallback(),false);
		lUtilityHandler.Dispose();
        #endif
	}

    public void startParsingFromData(string aData)
    {
#if UNITY_ANDROID
        AndroidJavaObject lUtilityHandler = new AndroidJavaObject("com.outsource.alerthandler.UtilityHandler");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        lUtilityHandler.Call("FetchXmlAndParseFromString", aData, jo, new XmlLocalizationParsingCallback(), false);
        lUtilityHandler.Dispose();
#endif
    }

	private class XmlParsingCallback : AndroidJavaProxy
	{
		public XmlParsingCallback() : 	base("com.outsource.alerthandler.IXmlParsingCompleted")
		{
			
		}
		
		public void completed()
		{
			GetInstance().mParsingEvent(GetInstance().GetTagArray(), GetInstance().GetValueArray());
		}
		
		
		public void failedToLoad()
		{
            GetInstance().mParsingFailed();
		}
	}

    private class XmlLocalizationParsingCallback : AndroidJavaProxy
    {
        public XmlLocalizationParsingCallback() :
            base("com.outsource.alerthandler.IXmlParsingCompleted")
        {

        }

        public void completed()
        {
            
            XmlParser.GetInstanceForXmlLocalization().mParsingEvent(GetInstance().GetTagArray(), GetInstance().GetValueArray());
        }


        public void failedToLoad()
        {
            XmlParser.GetInstanceForXmlLocalization().mParsingFailed();
        }
    }

	#endregion
}

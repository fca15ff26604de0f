using UnityEngine;
using System.Collections;

public class XmlParser : MonoBehaviour
{

	public delegate void XmlParsingComlete(ArrayList aTagARray, ArrayList aElementArray);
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
		else{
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
		else{
		}

		lJavaStringArray.Dispose();
		lJavaObject.Dispose();
		lJavaClass.Dispose();
		#endif
		return lStringArrayList;
		
	}

	#region Singelton
    public static XmlParser mInstance = null;
	public static XmlParser GetInstance()
	{
		if (object.Equals(mInstance, null))
		{
			mInstance = new XmlParser ();
			#if UNITY_ANDROID

			jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

			AndroidJavaObject jmcObject = new AndroidJavaObject("com.outsource.alerthandler.UtilityHandler");
			jmcObject.CallStatic("SetInstance",jo);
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

            AndroidJavaObject jmcObject = new AndroidJavaObject("com.outsource.alerthandler.UtilityHandler");
            jmcObject.CallStatic("SetInstance", jo);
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

		AndroidJavaObject jmcObject = new AndroidJavaObject ("com.outsource.alerthandler.UtilityHandler");
		jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jmcObject.Call ("FetchXmlAndParse",aUrl, jo, new XMlParsingCallback(),false);
		jmcObject.Dispose();
        #endif
	}

    public void startParsingFromData(string aData)
    {
#if UNITY_ANDROID
        AndroidJavaObject jmcObject = new AndroidJavaObject("com.outsource.alerthandler.UtilityHandler");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jmcObject.Call("FetchXmlAndParseFromString", aData, jo, new XMlParsingCallback1(), false);
        jmcObject.Dispose();
#endif
    }

	private class XMlParsingCallback : AndroidJavaProxy
	{
		public XMlParsingCallback() : 	base("com.outsource.alerthandler.IXmlParsingCompleted")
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

    private class XMlParsingCallback1 : AndroidJavaProxy
    {
        public XMlParsingCallback1() :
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

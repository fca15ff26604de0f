/*
 * Shows a rate-us dialog on every other launch at most and routes the player's choice. One to
 * three stars and Feedback open an email, four or five stars open the store page for this package,
 * and Later only closes. The canvas is found once by name and kept in a static field, which
 * GetInstance reads. Each exit path reports EDialogExit through the static _mRateUsEvent delegate,
 * which is called without a null check, so it needs a subscriber before the dialog is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsHandler : MonoBehaviour {

    /// <summary>
    /// EStar1 is 1, so the stars map to 1..5 and the later members follow as 6, 7 and 8;
    /// HandleRateUsDialog receives these values as plain ints.
    /// </summary>
    public enum ERateUsHandler {
        EStar1 = 1,
        EStar2,
        EStar3,
        EStar4,
        EStar5,
        EFeedack,
        ERemindMeLater,
        EDialogExit
    };

    /// <summary>
    /// Stays 1 (the default) while the dialog may still appear; every choice except Remind me later
    /// sets it to 0 for good.
    /// </summary>
    private const string RATE_US_DIALOG_PREF = "rate_us_status";
    private const string RATE_US_SHOW_COUNTER_PREF = "rate_us_counter";

    public static GameObject mRateUsHandler = null;
    public delegate void handleRateUsDelegates(ERateUsHandler aEventId);
    public static handleRateUsDelegates _mRateUsEvent = null;
    /// <summary>
    /// Makes sure the show counter is bumped only once per process.
    /// </summary>
    public static bool mIsRateUsShown = false;

    void Start() {
        if(mRateUsHandler == null) {           
            mRateUsHandler = GameObject.Find("RateUsCanvas");
        }
        mRateUsHandler.SetActive(false);
    }

    /// <summary>
    /// When the dialog is not allowed, the exit event fires at once so the caller carries on; the
    /// label lookups come after SetActive(true) because GameObject.Find only returns active
    /// objects.
    /// </summary>
    public void showRateUsDialog() {

        if(!CanShowRateUsDialog()) {
            _mRateUsEvent(ERateUsHandler.EDialogExit);
            return;
        }
        mRateUsHandler.SetActive(true);
        
        GameObject.Find("FeedbackButton").GetComponentInChildren<Text>().text = LanguageLoader.get_translation_by_key("feedback", "Feedback");        
        GameObject.Find("RemindMeLetter").GetComponentInChildren<Text>().text = LanguageLoader.get_translation_by_key("Later", "Later");
        GameObject.Find("tap_Smiley_to_rate_us").GetComponentInChildren<Text>().text = LanguageLoader.get_translation_by_key("tap_smiley_to_rate_us", "TAP SMILEY TO RATE US");
        
    }

    static public RateUsHandler GetInstance() {
        return mRateUsHandler.GetComponentInChildren<RateUsHandler>();
    }

    /// <summary>
    /// Values 1-3 close the dialog and send email, 4-5 close it and open the store URL, 6 sends
    /// email, and 7 just closes; 8 and unknown values do nothing.
    /// </summary>
    public void HandleRateUsDialog(int aEventId) {
        switch (aEventId) {
            case (int)ERateUsHandler.EStar1:
            case (int)ERateUsHandler.EStar2:
            case (int)ERateUsHandler.EStar3:
                mRateUsHandler.SetActive(false);
                _mRateUsEvent(ERateUsHandler.EDialogExit);
                PlayerPrefs.SetInt(RATE_US_DIALOG_PREF, 0);
                AlertHandlerPlugin.GetInstance().sendEmail();
                break;
            case (int)ERateUsHandler.EStar4:
            case (int)ERateUsHandler.EStar5:
                mRateUsHandler.SetActive(false);
                _mRateUsEvent(ERateUsHandler.EDialogExit);            
                PlayerPrefs.SetInt(RATE_US_DIALOG_PREF, 0);
                AlertHandlerPlugin.GetInstance().OpenUrl(AlertHandlerPlugin.GetInstance().GetPackageName());
                break;
            case (int)ERateUsHandler.EFeedack:
                PlayerPrefs.SetInt(RATE_US_DIALOG_PREF, 0);
                _mRateUsEvent(ERateUsHandler.EDialogExit);
                mRateUsHandler.SetActive(false);
                AlertHandlerPlugin.GetInstance().sendEmail();
                break;
            case (int)ERateUsHandler.ERemindMeLater:
                _mRateUsEvent(ERateUsHandler.EDialogExit);
                mRateUsHandler.SetActive(false);
                break;
        }
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            mRateUsHandler.SetActive(false);
            _mRateUsEvent(ERateUsHandler.EDialogExit);
        }
    }

    /// <summary>
    /// Returns true only if it actually hid the dialog, and unlike the Escape path it raises no
    /// event.
    /// </summary>
    public bool DeactivateDialogIfActive() {
        if (mRateUsHandler != null) {
            if (mRateUsHandler.activeSelf == true) {
                mRateUsHandler.SetActive(false);
                return true;
            } else {
                return false;
            }
        } else {
            return false;
        }
    }

    /// <summary>
    /// The check uses the counter before it is incremented: it starts at 1 (odd), so the first
    /// launch gets false and stores 2, and the next launch reads 2 and gets true if the status is
    /// still 1, then stores 3.
    /// </summary>
    public bool CanShowRateUsDialog() {
        bool lQueryResult = false;
        if (PlayerPrefs.GetInt(RATE_US_DIALOG_PREF, 1) == 1 && PlayerPrefs.GetInt(RATE_US_SHOW_COUNTER_PREF, 1) % 2 == 0)
            lQueryResult = true;
        else
            lQueryResult = false;
        if(!mIsRateUsShown) {
            mIsRateUsShown = true;
            int lCounter = PlayerPrefs.GetInt(RATE_US_SHOW_COUNTER_PREF, 1);
            lCounter++;
            PlayerPrefs.SetInt(RATE_US_SHOW_COUNTER_PREF, lCounter);
        }        
        return lQueryResult;
    }
}

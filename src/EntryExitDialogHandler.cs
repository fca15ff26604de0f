using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// One panel serves two dialogs, each with the house advert: the entry dialog (play with sound?),
/// shown once per launch, and the exit dialog. Its events go to _OnEntryButtonClickEvent or
/// _OnExitButtonClickEvent. The handler sits on an object that stays active; only the panel hides.
/// </summary>
public class EntryExitDialogHandler : MonoBehaviour
{
    public enum EEntryExitEvent
    {
        EButtonYes,
        EButtonNo,
        EShowingDlg,
        EAdsClicked
    }

    public delegate void EntryExitDelegate(EEntryExitEvent aEvent);
    public static event EntryExitDelegate _OnEntryButtonClickEvent;
    public static event EntryExitDelegate _OnExitButtonClickEvent;

    public static bool mIsSoundEnable = false;
    public static GameObject mGameObjectStatic;
    private static GameObject mDialog;
    private static bool mIsEntryDialogShown = false;
    private bool mIsExitDialog = false;

    void Start()
    {
        mGameObjectStatic = gameObject;
        mDialog = GameObject.Find("EntryExitDialog");
        mDialog.SetActive(false);
        if (!mIsEntryDialogShown)
        {
            mIsEntryDialogShown = true;
            StartCoroutine(ShowEntryDialog());
        }
    }

    /// <summary>
    /// MainMenuHandler subscribes 0.1 s after its start, so the dialog waits longer than that.
    /// </summary>
    private IEnumerator ShowEntryDialog()
    {
        yield return new WaitForSeconds(0.2f);
        ShowDialog("Do you want to play with sound?");
    }

    public void ShowExitDialog()
    {
        mIsExitDialog = true;
        ShowDialog("Do you want to exit?");
    }

    private void ShowDialog(string aQuestion)
    {
        mDialog.SetActive(true);
        GameObject.Find("EntryExitQuestionText").GetComponent<Text>().text = aQuestion;
        Texture2D lTexture = GameObject.FindGameObjectWithTag("textureloadertag").GetComponent<TextureLoader>().GetElnonorAdvertisementTexture();
        if (lTexture == null)
        {
            lTexture = Resources.Load("ElnonorAdsDialog/promo3", typeof(Texture2D)) as Texture2D;
        }
        GameObject.Find("EntryExitAdvertisement").GetComponent<Image>().sprite = Sprite.Create(lTexture, new Rect(0, 0, lTexture.width, lTexture.height), new Vector2(0.5f, 0.5f));
        RaiseEvent(EEntryExitEvent.EShowingDlg);
    }

    /// <summary>
    /// Button ids are the EEntryExitEvent values: 0 Yes, 1 No (both close the panel), 3 advert.
    /// </summary>
    public void HandleEntryExitDialog(int aEventId)
    {
        if (aEventId != (int)EEntryExitEvent.EAdsClicked)
        {
            mDialog.SetActive(false);
        }
        RaiseEvent((EEntryExitEvent)aEventId);
    }

    private void RaiseEvent(EEntryExitEvent aEvent)
    {
        EntryExitDelegate lEvent = mIsExitDialog ? _OnExitButtonClickEvent : _OnEntryButtonClickEvent;
        if (lEvent != null)
        {
            lEvent(aEvent);
        }
    }

    public static bool IsDialogVisible()
    {
        return mDialog != null && mDialog.activeSelf;
    }

    public static void ReloadTextureOfAd()
    {
        GameObject.FindGameObjectWithTag("textureloadertag").GetComponent<TextureLoader>().reloadTexture();
    }
}

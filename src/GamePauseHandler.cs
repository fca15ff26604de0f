/*
 * Shows the pause dialog with a promotional image and passes the player's choice to a one-shot
 * static event. Start keeps the dialog in a static field and hides it. showGamePauseDialog
 * activates it, sets its title and puts the texture loader's current texture, or a bundled
 * fallback, on the "advertisement" image, then subscribes TextureLoaded so a later load replaces
 * that image. HandleGamePauseEvents opens the promotion link, or has the loader reload and then
 * raises the event and clears its subscribers.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePauseHandler : MonoBehaviour
{
    /// <summary>
    /// These values are the int that HandleGamePauseEvents receives.
    /// </summary>
    public enum EGamePauseEvents
    {
        EAdsClicked = 1,
        EBackKeyClicked = 2,
        EResume = 3,
        EPlayAgain = 4

    }

    public delegate void HandleGamePauseDelegate(EGamePauseEvents aEvent);
    public static event HandleGamePauseDelegate _mHandleGameEvent;
    public static GameObject mTextureLoader = null;

    public static GameObject mGamePauseOject;


    // Use this for initialization
    void Start()
    {
        // A destroyed object compares equal to null in Unity, so after the scene reloads the
        // dialog is found again while it is still active.
        if (mGamePauseOject == null)
        {
            mGamePauseOject = GameObject.Find("GamePauseDialog");
            mTextureLoader = GameObject.Find("textureloadertag");
        }
        mGamePauseOject.SetActive(false);
    }

    /// <summary>
    /// The sprite covers the whole texture with a centred pivot; a 512×256 texture gives Rect(0, 0,
    /// 512, 256).
    /// </summary>
    public void TextureLoaded(Texture2D aTexture)
    {
        GameObject adPanel = GameObject.Find("advertisement");
        Image lImage = adPanel.GetComponent<Image>();
        lImage.sprite = Sprite.Create(aTexture, new Rect(0, 0, aTexture.width, aTexture.height), new Vector2(0.5f, 0.5f));
    }

    public void showGamePauseDialog()
    {

        mGamePauseOject.SetActive(true);
        // Find runs after SetActive(true) because it skips inactive objects.
        GameObject.Find("game_pause_title").GetComponent<Text>().text = LanguageLoader.get_translation_by_key("game_pause");
        loadTexture();
    }

    private void loadTexture()
    {
        GameObject adPanel = GameObject.Find("advertisement");
        Image lImage = adPanel.GetComponent<Image>();
        TextureLoader lLoader = GameObject.FindGameObjectWithTag("textureloadertag").GetComponent<TextureLoader>();
        Texture2D lTexture = lLoader.GetElnonorAdvertisementTexture();
        if (lTexture == null)
        {
            // Used when the loader has no texture yet.
            lTexture = Resources.Load("ElnonorAdsDialog/promo3", typeof(Texture2D)) as Texture2D;
        }
        lImage.sprite = Sprite.Create(lTexture, new Rect(0, 0, lTexture.width, lTexture.height), new Vector2(0.5f, 0.5f));
        // Removed before it is added, and when the dialog hides, so one TextureLoaded runs per load
        // while the dialog shows.
        lLoader.mTextureLoadEvent -= TextureLoaded;
        lLoader.mTextureLoadEvent += TextureLoaded;
    }

    public static GamePauseHandler GetInstance()
    {
        return mGamePauseOject.GetComponentInChildren<GamePauseHandler>();
    }


    // Update is called once per frame
    void Update()
    {

    }

    public void HandleGamePauseEvents(int aEventKey)
    {
        switch (aEventKey)
        {
            case (int)EGamePauseEvents.EAdsClicked:
                TextureLoader lLoader = GameObject.FindGameObjectWithTag("textureloadertag").GetComponent<TextureLoader>();
                lLoader.OpenUrlOnClick();
                break;
            // The back key reloads and raises the event, but it leaves the dialog shown and
            // TextureLoaded still subscribed.
            case (int)EGamePauseEvents.EBackKeyClicked:
                TextureLoader lLoader1 = GameObject.FindGameObjectWithTag("textureloadertag").GetComponent<TextureLoader>();
                lLoader1.reloadTexture();
                // One-shot event: cleared after firing, and skipped when nobody has subscribed.
                if (_mHandleGameEvent != null)
                {
                    _mHandleGameEvent(EGamePauseEvents.EBackKeyClicked);
                }
                _mHandleGameEvent = null;
                break;
            // EResume and EPlayAgain take the same steps: reload, unsubscribe, hide and raise.
            // They differ only in the value they pass to the event.
            case (int)EGamePauseEvents.EResume:
                TextureLoader lLoader2 = GameObject.FindGameObjectWithTag("textureloadertag").GetComponent<TextureLoader>();
                lLoader2.reloadTexture();
                lLoader2.mTextureLoadEvent -= TextureLoaded;
                mGamePauseOject.SetActive(false);
                if (_mHandleGameEvent != null)
                {
                    _mHandleGameEvent(EGamePauseEvents.EResume);
                }
                _mHandleGameEvent = null;
                break;
            case (int)EGamePauseEvents.EPlayAgain:
                TextureLoader lLoader3 = GameObject.FindGameObjectWithTag("textureloadertag").GetComponent<TextureLoader>();
                lLoader3.reloadTexture();
                lLoader3.mTextureLoadEvent -= TextureLoaded;
                mGamePauseOject.SetActive(false);
                if (_mHandleGameEvent != null)
                {
                    _mHandleGameEvent(EGamePauseEvents.EPlayAgain);
                }
                _mHandleGameEvent = null;
                break;
        }
    }
}

using UnityEngine;
using System.Collections;

/// <summary>
/// On the object tagged "textureloadertag": downloads the house advert (its image and the package
/// of the app it promotes) and opens that app's store page on a click.
/// </summary>
public class TextureLoader : MonoBehaviour
{
    private const string HOUSE_AD_URL = "http://www.gameservices.example/adsserver/house_ad.php?p=";

    public delegate void TextureLoadDelegate(Texture2D aTexture);
    public event TextureLoadDelegate mTextureLoadEvent;

    private Texture2D mTexture = null;
    private string mPromotedPackage = null;

    void Start()
    {
        StartCoroutine(LoadAdvertisement());
    }

    /// <summary>
    /// The reply is "image URL&lt;br/&gt;promoted package"; the image is fetched next.
    /// </summary>
    private IEnumerator LoadAdvertisement()
    {
        WWW lWww = new WWW(HOUSE_AD_URL + AlertHandlerPlugin.GetInstance().GetPackageName());
        yield return lWww;
        if (!string.IsNullOrEmpty(lWww.error))
        {
            yield break;
        }
        string[] lItems = lWww.text.Replace("<br/>", "#").Split('#');
        WWW lImage = new WWW(lItems[0]);
        yield return lImage;
        if (!string.IsNullOrEmpty(lImage.error))
        {
            yield break;
        }
        mTexture = lImage.texture;
        mPromotedPackage = lItems[1];
        if (mTextureLoadEvent != null)
        {
            mTextureLoadEvent(mTexture);
        }
    }

    /// <summary>
    /// Null until the advert has been downloaded.
    /// </summary>
    public Texture2D GetElnonorAdvertisementTexture()
    {
        return mTexture;
    }

    public void reloadTexture()
    {
        StartCoroutine(LoadAdvertisement());
    }

    /// <summary>
    /// Does nothing until an advert has been downloaded.
    /// </summary>
    public void OpenUrlOnClick()
    {
        if (mPromotedPackage != null)
        {
            AlertHandlerPlugin.GetInstance().OpenUrl(mPromotedPackage);
        }
    }
}

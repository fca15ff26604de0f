using UnityEngine;
using System.Collections;

/// <summary>
/// Downloads an image by WWW on a coroutine of the caller's behaviour and raises the event with the
/// texture, or with null when the request fails.
/// </summary>
public class LoadImageFromServer
{
    public delegate void ImageLoaderDelegate(Texture2D aTexture);
    public event ImageLoaderDelegate _mTextureLoaderEvent;

    public void LoadImage(string aUrl, MonoBehaviour aBehaviour, Vector2 aSize)
    {
        aBehaviour.StartCoroutine(Load(aUrl));
    }

    /// <summary>
    /// The texture takes the image's own size, not the size the caller shows it at.
    /// </summary>
    private IEnumerator Load(string aUrl)
    {
        WWW lWww = new WWW(aUrl);
        yield return lWww;
        Texture2D lTexture = null;
        if (string.IsNullOrEmpty(lWww.error))
        {
            lTexture = lWww.texture;
        }
        if (_mTextureLoaderEvent != null)
        {
            _mTextureLoaderEvent(lTexture);
        }
    }
}

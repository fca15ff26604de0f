using UnityEngine;
using System.Collections;

/// <summary>
/// Fetches a text by WWW on a coroutine of the caller's behaviour and raises both events with the
/// reply; a failed request is reported as the bare word "Exception", without the error's digits
/// (PaidFileHandler reads any "3" in a reply as blocked).
/// </summary>
public class LoadTextFromServer
{
    public delegate void TextureLoaderDelegate(string aText);
    public event TextureLoaderDelegate _mTextLoaderEvent;
    public event TextureLoaderDelegate _mTextLoaderEvent2;

    public void StartTextLoading(string aUrl, MonoBehaviour aBehaviour)
    {
        aBehaviour.StartCoroutine(LoadText(aUrl));
    }

    /// <summary>
    /// Only sends the request; nobody hears the reply.
    /// </summary>
    public void StartTextLoadingWithoutEvent(string aUrl, MonoBehaviour aBehaviour)
    {
        new WWW(aUrl);
    }

    private IEnumerator LoadText(string aUrl)
    {
        WWW lWww = new WWW(aUrl);
        yield return lWww;
        string lText = string.IsNullOrEmpty(lWww.error) ? lWww.text : "Exception";
        if (_mTextLoaderEvent != null)
        {
            _mTextLoaderEvent(lText);
        }
        if (_mTextLoaderEvent2 != null)
        {
            _mTextLoaderEvent2(lText);
        }
    }
}

// An example of a caller's code, as a game built on these scripts would have: it opens the dialogs and
// calls the plug-ins that the game offers but never uses itself, and prints what comes back as "caller:" lines.
using System;
using System.Collections;
using UnityEngine;

/// <summary>On the object Caller in Game_Play_Scene: `call Caller METHOD ARGS`.</summary>
public class Caller : MonoBehaviour
{
    /// <summary>XmlParser.GetInstance() lives on across scenes, so it is heard once.</summary>
    private static bool mIsXmlHeard;

    public void GameOver(int aScore, int aBest, string aName)
    {
        GameOverHandler._mHandleGameEvent -= HandleGameOver;
        GameOverHandler._mHandleGameEvent += HandleGameOver;
        GameOverHandler.GetInstance().showGameOverDialog(aScore, aBest, aName);
    }

    public void GameOverWithoutNext(int aScore, int aBest, string aName)
    {
        GameOverHandler._mHandleGameEvent -= HandleGameOver;
        GameOverHandler._mHandleGameEvent += HandleGameOver;
        GameOverHandler.GetInstance().showGameOverDialogWithoutNextLevelButon(aScore, aBest, aName);
    }

    public void Pause()
    {
        GamePauseHandler._mHandleGameEvent -= HandlePause;
        GamePauseHandler._mHandleGameEvent += HandlePause;
        GamePauseHandler.GetInstance().showGamePauseDialog();
    }

    public void ParseXml(string aUrl)
    {
        if (!mIsXmlHeard)
        {
            mIsXmlHeard = true;
            XmlParser.GetInstance().mParsingEvent += HandleXml;
            XmlParser.GetInstance().mParsingFailed += () => Console.WriteLine("caller: xml failed");
        }
        XmlParser.GetInstance().startParsing(aUrl);
    }

    public bool IsPackageInstalled(string aPackage)
    {
        return ElnonorUtilityAndroid.IsPackageInstalled(aPackage);
    }

    private void HandleGameOver(GameOverHandler.EGameOverEvents aEvent)
    {
        Console.WriteLine("caller: game over " + aEvent);
    }

    /// <summary>Back leaves the dialog open, so the one-shot event, cleared after this, is heard again.</summary>
    private void HandlePause(GamePauseHandler.EGamePauseEvents aEvent)
    {
        Console.WriteLine("caller: pause " + aEvent);
        if (aEvent == GamePauseHandler.EGamePauseEvents.EBackKeyClicked)
        {
            StartCoroutine(HearPauseAgain());
        }
    }

    private IEnumerator HearPauseAgain()
    {
        yield return null;
        GamePauseHandler._mHandleGameEvent += HandlePause;
    }

    private static void HandleXml(ArrayList aTags, ArrayList aValues)
    {
        for (int i = 0; i < aTags.Count; i++)
        {
            Console.WriteLine("caller: xml " + aTags[i] + " = " + aValues[i]);
        }
    }
}

// Stands in for Unity's player: loads the main menu, runs frames and turns typed commands into
// the touches, keys, button clicks and physics contacts that Unity would deliver.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Reads commands from standard input, one a line, and runs frames after each.</summary>
public static class Program
{
    /// <summary>
    /// Each command is followed by this many frames, so the coroutines and updates that a click,
    /// touch or key starts have run before the next line is read.
    /// </summary>
    private const int FRAMES_PER_COMMAND = 8;

    public static void Main()
    {
        // When RANDOM_SEED is set, UnityEngine.Random is seeded with it, so two runs fed the same
        // commands draw the same numbers; int.Parse throws on a value that is not a whole number,
        // and nothing here catches that, so the run ends before any scene loads.
        string lSeed = Environment.GetEnvironmentVariable("RANDOM_SEED");
        if (!string.IsNullOrEmpty(lSeed))
        {
            UnityEngine.Random.InitState(int.Parse(lSeed));
        }
        // Registering comes first so that the scene name given to LoadScene has a builder behind
        // it.
        Scenes.Register();
        EngineHost.LoadScene("Main_Menu_Scene");
        // Ten frames before the first command let the menu's Start methods and their first
        // coroutines run.
        RunFrames(10);
        string lLine;
        // The loop ends at the end of input (ReadLine gives null), when the game quits, or on the
        // word quit.
        while (!EngineHost.IsQuit && (lLine = Console.ReadLine()) != null)
        {
            // With redirected input the commands are not seen on the console, so each is echoed
            // first and the output reads as a transcript.
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + lLine);
            }
            List<string> lWords = Split(lLine);
            // A blank or all-space line gives no words and is skipped without running frames.
            if (lWords.Count == 0)
            {
                continue;
            }
            if (lWords[0] == "quit")
            {
                break;
            }
            // A TargetInvocationException wraps an exception thrown inside a game method that Call
            // invoked by reflection, so it is reported like a frame's exception. Any other
            // exception is the command's own error (an unknown word, a missing object, an
            // unparsable number) and prints as "error:". In both cases the frames after the
            // command still run.
            try
            {
                Run(lWords);
            }
            catch (TargetInvocationException lException)
            {
                Report(lException, lLine);
            }
            catch (Exception lException)
            {
                Console.WriteLine("error: " + lException.Message);
            }
            RunFrames(FRAMES_PER_COMMAND);
        }
    }

    /// <summary>Runs frames; a game exception is printed and play goes on, as Unity logs it.</summary>
    private static void RunFrames(int aCount)
    {
        // Frames stop early when the game quits partway through.
        for (int i = 0; i < aCount && !EngineHost.IsQuit; i++)
        {
            try
            {
                EngineHost.RunFrame();
            }
            catch (Exception lException)
            {
                // One frame's exception is reported and the next frame still runs.
                Report(lException, "frame");
            }
        }
    }

    /// <summary>Prints an exception of the game's code on one line, as Unity logs it.</summary>
    private static void Report(Exception aException, string aWhere)
    {
        // Reflection can nest wrappers; unwrapping stops at the first exception that is not a
        // TargetInvocationException or has no inner one. Example: a wrapper around an
        // IndexOutOfRangeException reports the IndexOutOfRangeException.
        while (aException is TargetInvocationException && aException.InnerException != null)
        {
            aException = aException.InnerException;
        }
        EngineHost.Report(aException, aWhere);
    }

    /// <summary>Splits a line into words; double quotes keep a name with spaces as one word.</summary>
    private static List<string> Split(string aLine)
    {
        List<string> lWords = new List<string>();
        int i = 0;
        while (i < aLine.Length)
        {
            if (aLine[i] == ' ')
            {
                i++;
                continue;
            }
            // Example: `call Caller GameOver 10 20 "Top Player"` gives call, Caller, GameOver, 10,
            // 20 and Top Player. A quote with no closing quote runs to the end of the line, and ""
            // gives an empty word.
            bool lQuoted = aLine[i] == '"';
            int lStart = lQuoted ? i + 1 : i;
            int lEnd = aLine.IndexOf(lQuoted ? '"' : ' ', lStart);
            if (lEnd < 0)
            {
                lEnd = aLine.Length;
            }
            lWords.Add(aLine.Substring(lStart, lEnd - lStart));
            // Skipping one past lEnd steps over the closing quote or the space. A character right
            // after a closing quote therefore starts a new word: "a b"c gives a b and c.
            i = lEnd + 1;
        }
        return lWords;
    }

    /// <summary>The active object of that name; an error when there is none.</summary>
    private static GameObject Find(List<string> aWords, int aIndex)
    {
        // GameObject.Find returns only active objects, so the children of a hidden dialog cannot
        // be addressed until it is shown. When the index is past the last word, the message says
        // "given".
        GameObject lObject = aWords.Count > aIndex ? GameObject.Find(aWords[aIndex]) : null;
        if (lObject == null)
        {
            throw new ArgumentException("no active object " + (aWords.Count > aIndex ? aWords[aIndex] : "given"));
        }
        return lObject;
    }

    private static string Rest(List<string> aWords, int aIndex)
    {
        // The words are joined by single spaces, so runs of spaces collapse: `type NameInputField
        // Top   Player` sets "Top Player".
        return string.Join(" ", aWords.Skip(aIndex));
    }

    private static void Run(List<string> aWords)
    {
        // Minimum word counts: call needs an object and a method, and trigger needs enter or exit
        // plus two objects. An unknown command needs one word and falls through to the default
        // case.
        int lNeeded = aWords[0] switch { "call" => 3, "trigger" => 4, "touch" or "key" or "type" or "wait" => 2, _ => 1 };
        if (aWords.Count < lNeeded)
        {
            throw new ArgumentException("too few words for " + aWords[0]);
        }
        switch (aWords[0])
        {
            case "call":
                Call(Find(aWords, 1), aWords[2], aWords.Skip(3).ToArray());
                break;
            case "touch":
                // A touch lands at the object's world position, which is why Scenes keeps
                // touchable objects apart.
                EngineHost.Touch(Find(aWords, 1).transform.position);
                break;
            case "release":
                EngineHost.Release();
                break;
            case "key":
                // Key names are matched case-insensitively, so escape parses as KeyCode.Escape. A
                // bad name throws and prints as "error:".
                EngineHost.PressKey(Enum.Parse<KeyCode>(aWords[1], true));
                break;
            case "trigger":
                // Any word other than exit sends the enter message. The first named object
                // receives it, with the Collider2D of the second object as the other collider.
                Find(aWords, 2).SendMessage(aWords[1] == "exit" ? "OnTriggerExit2D" : "OnTriggerEnter2D", Find(aWords, 3).GetComponent<Collider2D>());
                break;
            case "choose":
                // The remaining words form one name, so a name with spaces needs no quotes here.
                if (!com.outsource.utility.CoutnryListHandler.Choose(Rest(aWords, 1)))
                {
                    Console.WriteLine("error: no picker open");
                }
                break;
            case "type":
                // The text is assigned directly. An object without an InputField makes this throw,
                // and the error prints as "error:".
                Find(aWords, 1).GetComponent<InputField>().text = Rest(aWords, 2);
                break;
            case "wait":
                // The invariant culture makes "0.5" parse the same under every system locale.
                EngineHost.Wait(float.Parse(aWords[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "show":
                // Each root is printed with its active subtree, in the order Roots lists them.
                foreach (GameObject lRoot in EngineHost.Roots.ToList())
                {
                    Show(lRoot);
                }
                break;
            default:
                throw new ArgumentException("unknown command " + aWords[0] + " (call, touch, release, key, trigger, choose, type, wait, show, quit)");
        }
    }

    /// <summary>A button's click: the named public method of a behaviour on the object.</summary>
    private static void Call(GameObject aObject, string aMethod, string[] aArgs)
    {
        foreach (MonoBehaviour lBehaviour in aObject.GetComponents<MonoBehaviour>())
        {
            // GetMethods lists public instance and static methods, inherited ones included. The
            // first behaviour with a method of that name and argument count is used, and among
            // same-count overloads the first one listed is used.
            MethodInfo lMethod = lBehaviour.GetType().GetMethods().FirstOrDefault(lMethodInfo => lMethodInfo.Name == aMethod && lMethodInfo.GetParameters().Length == aArgs.Length);
            if (lMethod != null)
            {
                // PaidFileHandler's other public methods take the server's reply, so only
                // IsFilePaid may be driven from a command.
                if (lBehaviour is PaidFileHandler && aMethod != "IsFilePaid")
                {
                    throw new ArgumentException(aMethod + " handles the paid check's server reply, it is not a button: only IsFilePaid may be called");
                }
                // Enum arguments are parsed by name, ignoring case. Other arguments go through
                // Convert.ChangeType. Example: GameOver 120 300 Top becomes (int 120, int 300,
                // "Top"). A word that does not convert throws and prints as "error:".
                object[] lValues = lMethod.GetParameters().Select((lParameter, i) => lParameter.ParameterType.IsEnum ? Enum.Parse(lParameter.ParameterType, aArgs[i], true) : Convert.ChangeType(aArgs[i], lParameter.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                object lResult = lMethod.Invoke(lBehaviour, lValues);
                // Only non-void methods print a result; IsPackageInstalled, for example, prints
                // "=> True" or "=> False".
                if (lMethod.ReturnType != typeof(void))
                {
                    Console.WriteLine("=> " + lResult);
                }
                return;
            }
        }
        throw new ArgumentException("no public method " + aMethod + " with " + aArgs.Length + " argument(s) on " + aObject.name);
    }

    /// <summary>Prints what an active object shows, then its children.</summary>
    private static void Show(GameObject aObject)
    {
        // An inactive object hides its whole subtree, because its children are not visited.
        if (!aObject.activeSelf)
        {
            return;
        }
        List<string> lParts = new List<string>();
        Text lText = aObject.GetComponent<Text>();
        InputField lField = aObject.GetComponent<InputField>();
        Image lImage = aObject.GetComponent<Image>();
        SpriteRenderer lRenderer = aObject.GetComponent<SpriteRenderer>();
        // An InputField wins over Text and prints even when empty; a Text prints only when it has
        // text, with line breaks shown as " | ".
        if (lField != null)
        {
            lParts.Add("[input] " + lField.text);
        }
        else if (lText != null && !string.IsNullOrEmpty(lText.text))
        {
            lParts.Add(lText.text.Replace("\n", " | "));
        }
        // An Image wins over a SpriteRenderer. With neither, the alpha defaults to 1 and no sprite
        // is found, so no image part is printed.
        Sprite lSprite = lImage != null ? lImage.sprite : lRenderer != null ? lRenderer.sprite : null;
        float lAlpha = lImage != null ? lImage.color.a : lRenderer != null ? lRenderer.color.a : 1;
        // A sprite at alpha 0 prints nothing. Example: the sums' highlight sprites start at alpha
        // 0, so they are omitted until their colour changes.
        if (lSprite != null && lSprite.texture != null && lAlpha > 0)
        {
            // Example: a texture named life at alpha 0.5 prints "[image life, faded]".
            lParts.Add("[image" + (string.IsNullOrEmpty(lSprite.texture.name) ? "" : " " + lSprite.texture.name) + (lAlpha < 1 ? ", faded]" : "]"));
        }
        // An object with nothing to print gets no line, but its children are still visited.
        if (lParts.Count > 0)
        {
            Console.WriteLine(aObject.name + ": " + string.Join(" ", lParts));
        }
        for (int i = 0; i < aObject.transform.childCount; i++)
        {
            Show(aObject.transform.GetChild(i).gameObject);
        }
    }
}

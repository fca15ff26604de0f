using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Plays the game as its players do: the host program fed typed commands, with a fixed seed, a
/// fresh PlayerPrefs file and a game server stand-in of its own.
/// </summary>
public sealed class Player : IDisposable
{
    public const string OK = "call \"Main Camera\" ButtonClicked 14";
    public const string YES = "call EntryExitDialogCanvas HandleEntryExitDialog 0";
    public const string NO = "call EntryExitDialogCanvas HandleEntryExitDialog 1";

    public readonly string mPrefs = Path.GetTempFileName();
    public readonly string mServerUrl;
    private readonly Process mServer;
    private Process mHost;

    /// <summary>
    /// With aServer false, GAME_SERVER names port 3, where nothing answers: the 3 must not reach the
    /// paid check as a reply.
    /// </summary>
    public Player(bool aServer = true)
    {
        File.Delete(mPrefs);
        mServerUrl = aServer ? FreeUrl() : "http://127.0.0.1:3";
        if (aServer)
        {
            mServer = Start("GameServer.dll " + mServerUrl.Split(':')[2]);
            mServer.StandardOutput.ReadLine();
        }
    }

    /// <summary>
    /// A loopback address where nothing listens yet.
    /// </summary>
    public static string FreeUrl()
    {
        TcpListener lListener = new TcpListener(IPAddress.Loopback, 0);
        lListener.Start();
        int lPort = ((IPEndPoint)lListener.LocalEndpoint).Port;
        lListener.Stop();
        return "http://127.0.0.1:" + lPort;
    }

    public static string Button(int aId)
    {
        return "call \"Main Camera\" ButtonClicked " + aId;
    }

    public Process Start(string aArgs)
    {
        ProcessStartInfo lInfo = new ProcessStartInfo("dotnet", aArgs)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = AppContext.BaseDirectory
        };
        lInfo.Environment["GAME_SERVER"] = mServerUrl;
        lInfo.Environment["PLAYER_PREFS"] = mPrefs;
        lInfo.Environment["RANDOM_SEED"] = "7";
        return Process.Start(lInfo);
    }

    /// <summary>
    /// A new launch of the game, on the PlayerPrefs that earlier launches left.
    /// </summary>
    public string Launch(params string[] aCommands)
    {
        Quit();
        mHost = Start("Host.dll");
        return Send(aCommands);
    }

    /// <summary>
    /// Types the commands; returns what the game printed for them.
    /// </summary>
    public string Send(params string[] aCommands)
    {
        foreach (string lCommand in aCommands.Append("wait 0"))
        {
            mHost.StandardInput.WriteLine(lCommand);
        }
        mHost.StandardInput.Flush();
        StringBuilder lOutput = new StringBuilder();
        string lLine;
        while ((lLine = mHost.StandardOutput.ReadLine()) != null && lLine != "> wait 0")
        {
            lOutput.AppendLine(lLine);
        }
        return lOutput.ToString();
    }

    /// <summary>
    /// The launch, OK on the notice, sound Yes or No, then an operation and a play mode.
    /// </summary>
    public string StartGame(int aOperation, int aMode, bool aSound = true)
    {
        return Launch(OK, aSound ? YES : NO, Button(aOperation), Button(aMode));
    }

    /// <summary>
    /// The falling box lands on the right sum (true), a wrong one (false) or, with no sum held,
    /// nowhere chosen (null). Returns what the game printed.
    /// </summary>
    public string Catch(bool? aRight)
    {
        string lShow = Send("show");
        string lBox = Regex.Matches(lShow, @"(MovingSprite_\d).*\n(?=ResultText: \d)").Last().Groups[1].Value;
        int lAnswer = int.Parse(Regex.Match(lShow, @"ResultText: (\d+)").Groups[1].Value);
        int lSum = 1;
        List<string> lCommands = new List<string> { "trigger exit GameObject " + lBox };
        if (aRight != null)
        {
            lSum = Enumerable.Range(1, 3).First(lIndex => (Value(lShow, lIndex) == lAnswer) == aRight);
            lCommands.Add("touch GameObject_" + lSum);
        }
        lCommands.Add("trigger enter GameObject_" + lSum + " " + lBox);
        lCommands.Add("release");
        lCommands.Add("wait 1");
        return Send(lCommands.ToArray());
    }

    /// <summary>
    /// The value of sum aIndex on the screen.
    /// </summary>
    public static int Value(string aShow, int aIndex)
    {
        Match lSum = Regex.Match(aShow, "QText" + aIndex + @": (\d+) (.) (\d+) = \?");
        int lLeft = int.Parse(lSum.Groups[1].Value);
        int lRight = int.Parse(lSum.Groups[3].Value);
        switch (lSum.Groups[2].Value)
        {
            case "+": return lLeft + lRight;
            case "-": return lLeft - lRight;
            case "*": return lLeft * lRight;
            default: return lLeft % lRight == 0 ? lLeft / lRight : -1;
        }
    }

    /// <summary>
    /// A score sent to the server as the game sends it.
    /// </summary>
    public void Submit(string aName, string aCountry, int aScore, string aGameCode)
    {
        using (HttpClient lClient = new HttpClient())
        {
            lClient.GetStringAsync(mServerUrl + "/score/SubmitScore.aspx?name=" + aName + "&country=" + aCountry + "&score=" + aScore + "&Gamecode=" + aGameCode).Wait();
        }
    }

    private void Quit()
    {
        if (mHost != null)
        {
            mHost.StandardInput.Close();
            mHost.StandardOutput.ReadToEnd();
            mHost.WaitForExit();
        }
    }

    public void Dispose()
    {
        Quit();
        mServer?.Kill();
        File.Delete(mPrefs);
    }
}

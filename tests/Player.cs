using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// Plays the game as its players do: the host program fed typed commands, with a fixed seed, a
/// fresh PlayerPrefs file and a game server stand-in of its own.
/// </summary>
public sealed class Player : IDisposable
{
    public readonly string mPrefs = Path.GetTempFileName();
    public readonly string mServerUrl;
    private readonly Process mServer;

    /// <summary>
    /// With aServer false, GAME_SERVER names a port where nothing answers.
    /// </summary>
    public Player(bool aServer = true)
    {
        File.Delete(mPrefs);
        TcpListener lListener = new TcpListener(IPAddress.Loopback, 0);
        lListener.Start();
        int lPort = ((IPEndPoint)lListener.LocalEndpoint).Port;
        lListener.Stop();
        mServerUrl = "http://127.0.0.1:" + lPort;
        if (aServer)
        {
            mServer = Start("GameServer.dll", lPort.ToString());
            mServer.StandardOutput.ReadLine();
        }
    }

    private Process Start(string aProgram, string aArgs)
    {
        ProcessStartInfo lInfo = new ProcessStartInfo("dotnet", aProgram + " " + aArgs)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory
        };
        lInfo.Environment["GAME_SERVER"] = mServerUrl;
        lInfo.Environment["PLAYER_PREFS"] = mPrefs;
        lInfo.Environment["RANDOM_SEED"] = "7";
        return Process.Start(lInfo);
    }

    /// <summary>
    /// One launch of the game: the commands, a line each, then the end of input. Returns what it printed.
    /// </summary>
    public string Play(params string[] aCommands)
    {
        using (Process lHost = Start("Host.dll", string.Empty))
        {
            lHost.StandardInput.Write(string.Join("\n", aCommands) + "\n");
            lHost.StandardInput.Close();
            lHost.ErrorDataReceived += (aSender, aLine) => { };
            lHost.BeginErrorReadLine();
            string lOutput = lHost.StandardOutput.ReadToEnd();
            lHost.WaitForExit();
            return lOutput;
        }
    }

    public void Dispose()
    {
        mServer?.Kill();
        File.Delete(mPrefs);
    }
}

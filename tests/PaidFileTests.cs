using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The paid check's start for a paid build (IS_FILE_PAID 1), which no launch of this build takes:
/// run in this process on the host's scenes.
/// </summary>
public class PaidFileTests
{
    [Fact]
    public void PaidBuildsCheckAtStartLeavesTheGameUnpaid()
    {
        using (Player lPlayer = new Player())
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", lPlayer.mServerUrl);
            Environment.SetEnvironmentVariable("PLAYER_PREFS", lPlayer.mPrefs);
            Scenes.Register();
            PaidFileHandler.IS_FILE_PAID = 1;
            EngineHost.LoadScene("Main_Menu_Scene");
            EngineHost.Wait(0.5f);
            PaidFileHandler.IS_FILE_PAID = 0;
            Assert.Equal(0, PlayerPrefs.GetInt(PaidFileHandler.PAID_PREFEB, 1));
            Assert.False(PaidFileHandler.IsFilePaid());
        }
    }
}

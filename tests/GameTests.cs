/*
 * Plays the game end to end through Player: each test launches the host process, types commands
 * and checks the printed lines, where "show" prints name: content lines and other lines report
 * sound, ads, opened URLs, toasts and calls back to the caller. All launches in one test share one
 * PlayerPrefs file and one score server. So the notice, the rate prompt, best scores and targets
 * carry over from launch to launch, and a prefs file written before the first launch seeds them.
 * StartGame reaches a mode and Catch lands the falling box on a right, wrong or no sum, each catch
 * waiting one second of game time.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// What the game offers, played through the host as a player would.
/// </summary>
public class GameTests
{
    [Fact]
    public void StartShowsNoticeOnceAndAsksForSound()
    {
        using (Player lPlayer = new Player())
        {
            // The notice appears on a fresh prefs file, and OK on it keeps it out of the next
            // show.
            Assert.Contains("NoticeText:", lPlayer.Launch("show"));
            Assert.DoesNotContain("NoticeText:", lPlayer.Send(Player.OK, "show"));
            // With the notice gone, the sound question comes up, and Yes starts the normal music
            // looping.
            Assert.Contains("EntryExitQuestionText: Do you want to play with sound?", lPlayer.Send("show"));
            Assert.Contains("sound: play music-normal (loop)", lPlayer.Send(Player.YES));
            // A second launch on the same prefs skips the notice, and No to sound keeps the music
            // from starting.
            string lSecond = lPlayer.Launch("show", Player.NO);
            Assert.DoesNotContain("NoticeText:", lSecond);
            Assert.DoesNotContain("sound: play music", lSecond);
        }
    }

    [Fact]
    public void OperationThenModeOpensGameAndBackReturnsToOperations()
    {
        using (Player lPlayer = new Player())
        {
            // Button 3 is sent on the operations screen. Escape from the next screen goes back to
            // it, which shows MultiplyButton and no InfinityImage.
            lPlayer.Launch(Player.OK, Player.YES, Player.Button(3));
            string lBack = lPlayer.Send("key Escape", "show");
            Assert.Contains("MultiplyButton:", lBack);
            Assert.DoesNotContain("InfinityImage:", lBack);
            // Picking the operation and Button 12 again reaches the target screen, whose count
            // starts at 10 on fresh prefs. Button 4 then shows sums written with *.
            string lGame = lPlayer.Send(Player.Button(3), Player.Button(12), "show");
            Assert.Contains("TargetText: Solve 10 equations.", lGame);
            Assert.Matches(@"QText1: \d+ \* \d+ = \?", lPlayer.Send(Player.Button(4), "show"));
        }
    }

    /// <summary>
    /// Runs once for each operation button, 1 to 4, always in mode 11.
    /// </summary>
    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void EachOperationPutsOneSumsAnswerOnTheBox(int aOperation)
    {
        using (Player lPlayer = new Player())
        {
            string lShow = lPlayer.StartGame(aOperation, 11) + lPlayer.Send("show");
            // Value works out each of the three shown sums from its text.
            int[] lValues = { Player.Value(lShow, 1), Player.Value(lShow, 2), Player.Value(lShow, 3) };
            // The number on the box must equal at least one of the three sums, so a right catch is
            // always possible.
            Assert.Contains(int.Parse(Regex.Match(lShow, @"ResultText: (\d+)").Groups[1].Value), lValues);
            // Value gives -1 for a division with a remainder, so this checks that every division
            // shown comes out whole. A subtraction worth -1 would fail it too.
            Assert.DoesNotContain(-1, lValues);
        }
    }

    [Fact]
    public void InfinityScoresRightPicksAndTakesAPointForWrongOrNone()
    {
        using (Player lPlayer = new Player())
        {
            lPlayer.StartGame(1, 11);
            // Touching a falling box and letting go must print no exception.
            Assert.DoesNotContain("Exception", lPlayer.Send("touch MovingSprite_0", "release"));
            // The first right catch ends the tutorial, and the help text switches to its ready
            // message.
            Assert.Contains("HelpSprite: Now you are ready to play", lPlayer.Catch(true) + lPlayer.Send("show"));
            lPlayer.Catch(true);
            // Two right catches, the tutorial one included, give 02: each right catch adds one
            // point.
            Assert.Contains("ScoreTextSprite: 02", lPlayer.Send("show"));
            // A wrong pick plays the wrong sound and takes one point away: 02 becomes 01.
            Assert.Contains("sound: one shot wrong", lPlayer.Catch(false));
            Assert.Contains("ScoreTextSprite: 01", lPlayer.Send("show"));
            // Catch(null) touches no sum and lets the box land on sum 1, which still costs a
            // point: 01 becomes 00.
            lPlayer.Catch(null);
            Assert.Contains("ScoreTextSprite: 00", lPlayer.Send("show"));
        }
    }

    [Fact]
    public void TutorialMissCostsNothing()
    {
        using (Player lPlayer = new Player())
        {
            lPlayer.StartGame(2, 11);
            // A touch and release on a sum with no box on it yet.
            lPlayer.Send("touch GameObject_1", "release");
            // A wrong catch while the tutorial runs leaves the score at 00 and the help on its
            // first instruction.
            lPlayer.Catch(false);
            string lShow = lPlayer.Send("show");
            Assert.Contains("ScoreTextSprite: 00", lShow);
            Assert.Contains("HelpSprite: Hold the sum", lShow);
        }
    }

    [Fact]
    public void StreakBonusAtThreeEightElevenResetByAMissWithFasterMusic()
    {
        using (Player lPlayer = new Player())
        {
            lPlayer.StartGame(1, 11);
            // Three right catches score 1+1+1 plus a bonus of 3, giving 06 with the bonus sound.
            string lOut = lPlayer.Catch(true) + lPlayer.Catch(true) + lPlayer.Catch(true);
            Assert.Contains("sound: one shot bonus", lOut);
            string lShow = lPlayer.Send("show");
            Assert.Contains("ScoreTextSprite: 06", lShow);
            Assert.Contains("BonusTextSprite: +3", lShow);
            // Five more make a run of eight: 6+5 plus a bonus of 5 gives 16, and the music moves
            // to its faster track.
            for (int i = 0; i < 5; i++)
            {
                lOut += lPlayer.Catch(true);
            }
            lShow = lPlayer.Send("show");
            Assert.Contains("ScoreTextSprite: 16", lShow);
            Assert.Contains("BonusTextSprite: +5", lShow);
            Assert.Contains("sound: play music-faster", lOut);
            // The ninth and tenth rights add one each with no bonus, giving 18.
            lPlayer.Catch(true);
            lPlayer.Catch(true);
            Assert.Contains("ScoreTextSprite: 18", lPlayer.Send("show"));
            // The eleventh adds 1 plus a bonus of 3: 18 becomes 22.
            lPlayer.Catch(true);
            Assert.Contains("ScoreTextSprite: 22", lPlayer.Send("show"));
            // A miss ends the run and costs a point (21), and its output carries the fastest music
            // track.
            Assert.Contains("sound: play music-fastest", lPlayer.Catch(false));
            // The run counts again from zero: three rights give 21+3+3 = 27, with the first bonus
            // again.
            lOut = lPlayer.Catch(true) + lPlayer.Catch(true) + lPlayer.Catch(true);
            Assert.Contains("sound: one shot bonus", lOut);
            Assert.Contains("ScoreTextSprite: 27", lPlayer.Send("show"));
        }
    }

    [Fact]
    public void TargetModeLosesLivesToGameOverThenResults()
    {
        using (Player lPlayer = new Player())
        {
            // A target-mode score goes on the server first, so the results screen has a global top
            // to show.
            lPlayer.Submit("Bob", "Chile", 40, "Math_Game_Target_Mode");
            lPlayer.StartGame(1, 12);
            // Button 4 leaves the target screen for the sums.
            lPlayer.Send(Player.Button(4));
            lPlayer.Catch(true);
            // A miss after one right fades the third life sprite.
            lPlayer.Catch(false);
            Assert.Contains("LifeSprite3: [image life, faded]", lPlayer.Send("show"));
            lPlayer.Catch(false);
            // The third miss ends the game with the game-over sound and an interstitial. Two
            // seconds on, the results show the local score 1, the server's top entry and no Next
            // button.
            string lOut = lPlayer.Catch(false) + lPlayer.Send("wait 2", "show");
            Assert.Contains("sound: one shot game-over", lOut);
            Assert.Contains("ad: interstitial shown", lOut);
            Assert.Contains("TitleText: GAME OVER", lOut);
            Assert.Contains("LocalScoreText: Current Score: 1", lOut);
            Assert.Contains("GlobalScoreText: Name: Bob | Country: Chile | Global Score: 40", lOut);
            Assert.DoesNotContain("NextButton", lOut);
            // Button 1 on the results goes back to the mode screen.
            Assert.Contains("InfinityImage:", lPlayer.Send("call \"Main Camera\" ButtonClicked 1", "show"));
            // Button 13 starts a game in a mode with no server score under its code. After one
            // right catch, 31 seconds let the clock run out.
            lPlayer.Send(Player.Button(13), Player.Button(4));
            lPlayer.Catch(true);
            lPlayer.Send("wait 31");
            // With no stored score for that mode, the global line keeps its labels with empty
            // values.
            Assert.Contains("GlobalScoreText: Name:  | Country:  | Global Score: ", lPlayer.Send("wait 2", "show"));
        }
    }

    [Fact]
    public void TargetCompletedRaisesNextTargetByAQuarter()
    {
        using (Player lPlayer = new Player())
        {
            // Writing the prefs file before the first launch sets the equation target to 4 instead
            // of 10.
            File.WriteAllText(lPlayer.mPrefs, "TargetQuestions=4\n");
            lPlayer.StartGame(1, 12);
            lPlayer.Send(Player.Button(4));
            string lOut = string.Empty;
            // Four right catches meet the target, so the completed sound plays and COMPLETED shows
            // two seconds later.
            for (int i = 0; i < 4; i++)
            {
                lOut += lPlayer.Catch(true);
            }
            Assert.Contains("sound: one shot completed", lOut);
            Assert.Contains("TitleText: COMPLETED", lPlayer.Send("wait 2", "show"));
            // Button 2 moves to the next target: 4 plus a quarter of 4 = 5 equations.
            Assert.Contains("TargetText: Solve 5 equations.", lPlayer.Send(Player.Button(2), "show"));
        }
    }

    [Fact]
    public void TenthRightInARowGivesALifeBack()
    {
        using (Player lPlayer = new Player())
        {
            // A target of 15 keeps the game from completing during the eleven right catches below.
            File.WriteAllText(lPlayer.mPrefs, "TargetQuestions=15\n");
            lPlayer.StartGame(1, 12);
            lPlayer.Send(Player.Button(4));
            // One right then one miss leaves two lives, with the third sprite faded.
            lPlayer.Catch(true);
            lPlayer.Catch(false);
            // Nine more rights make a run of nine, which is not yet enough, so the sprite stays
            // faded.
            for (int i = 0; i < 9; i++)
            {
                lPlayer.Catch(true);
            }
            Assert.Contains("LifeSprite3: [image life, faded]", lPlayer.Send("show"));
            // The tenth right in a row brings the life back, so three misses instead of two are
            // then needed to end the game.
            lPlayer.Catch(true);
            Assert.Contains("LifeSprite3: [image life]", lPlayer.Send("show"));
            Assert.DoesNotContain("game-over", lPlayer.Catch(false) + lPlayer.Catch(false));
            Assert.Contains("sound: one shot game-over", lPlayer.Catch(false));
        }
    }

    [Fact]
    public void TimeModeClockRunsDownToTimeOver()
    {
        using (Player lPlayer = new Player())
        {
            // Mode 13 starts with a goal of 4 points in 30 seconds.
            Assert.Contains("TargetText: Get 4 points in 30 seconds.", lPlayer.StartGame(1, 13) + lPlayer.Send("show"));
            lPlayer.Send(Player.Button(4));
            lPlayer.Catch(true);
            // After Button 4 and one catch, which waits a second, the clock counts down and reads
            // in the twenties.
            Assert.Matches(@"TimerSprite: 00:00:2\d", lPlayer.Send("show"));
            // Thirty more seconds run the clock to zero: the game-over sound plays, and two
            // seconds on TIME OVER shows 1 of 4 points over the full 30 seconds.
            Assert.Contains("sound: one shot game-over", lPlayer.Send("wait 30"));
            string lResults = lPlayer.Send("wait 2", "show");
            Assert.Contains("TitleText: TIME OVER", lResults);
            Assert.Contains("LocalScoreText: Current Points: 1 | Total Points: 4 | Total Time: 00:00:30", lResults);
        }
    }

    [Fact]
    public void TimeGoalsGrowFromFourToElevenThenBySixteenGameAfterGame()
    {
        using (Player lPlayer = new Player())
        {
            lPlayer.StartGame(1, 13);
            lPlayer.Send(Player.Button(4));
            // Three rights give 1+1+1+3 = 6 points, past the goal of 4, so the game completes
            // before the clock runs out.
            lPlayer.Catch(true);
            lPlayer.Catch(true);
            lPlayer.Catch(true);
            Assert.Contains("TitleText: COMPLETED", lPlayer.Send("wait 2", "show"));
            // The next goal is 11 points in one minute.
            Assert.Contains("TargetText: Get 11 points in 01 minute.", lPlayer.Send(Player.Button(2), "show"));
            lPlayer.Send(Player.Button(4));
            // Eight rights give 8 plus bonuses of 3 and 5 = 16 points, which meets 11.
            for (int i = 0; i < 8; i++)
            {
                lPlayer.Catch(true);
            }
            lPlayer.Send("wait 2");
            // The goal then grows by 16 to 27 points, with 30 more seconds.
            Assert.Contains("TargetText: Get 27 points in 01 minute and 30 seconds.", lPlayer.Send(Player.Button(2), "show"));
            // 91 seconds with no catch outlast the 90 allowed and end the third game with an
            // interstitial and TIME OVER.
            string lThird = lPlayer.Send(Player.Button(4), "wait 91", "wait 2", "show");
            Assert.Contains("ad: interstitial shown", lThird);
            Assert.Contains("TitleText: TIME OVER", lThird);
        }
    }

    [Fact]
    public void BackKeyPausesResumesRestartsAndLeaves()
    {
        using (Player lPlayer = new Player())
        {
            lPlayer.StartGame(1, 11);
            lPlayer.Catch(true);
            // Escape during play pauses and shows the current score, 1.
            string lPause = lPlayer.Send("key Escape", "show");
            Assert.Contains("TitleText: GAME PAUSE", lPause);
            Assert.Contains("TargetLocalScoreText: Current Score: 1", lPause);
            // Button 5 resumes: the pause title goes and play goes on, reaching 02.
            Assert.DoesNotContain("TitleText:", lPlayer.Send(Player.Button(5), "show"));
            lPlayer.Catch(true);
            Assert.Contains("ScoreTextSprite: 02", lPlayer.Send("show"));
            lPlayer.Send("key Escape");
            // Button 3 on the pause screen restarts the game from 00.
            Assert.Contains("ScoreTextSprite: 00", lPlayer.Send(Player.Button(3), "show"));
            lPlayer.Catch(true);
            Assert.Contains("ScoreTextSprite: 01", lPlayer.Send("show"));
            // Escape on the pause screen, after a second has passed, leaves the game for the mode
            // screen.
            lPlayer.Send("key Escape", "wait 1");
            Assert.Contains("InfinityImage:", lPlayer.Send("key Escape", "show"));
        }
    }

    [Fact]
    public void BestScoreIsKeptPerModeAndCelebrated()
    {
        using (Player lPlayer = new Player())
        {
            // Seeds stored bests of 2 for mode 11 and 9 for mode 13 before the first launch.
            File.WriteAllText(lPlayer.mPrefs, "InfinityScore=2\nTimeScore=9\n");
            lPlayer.StartGame(1, 11);
            // Three rights score 6, past the stored 2, which shows NEW BEST SCORE with its sound.
            // The pause screen then reads Best Score: 6.
            string lOut = lPlayer.Catch(true) + lPlayer.Catch(true) + lPlayer.Catch(true) + lPlayer.Send("show");
            Assert.Contains("BestScoreSprite: NEW BEST SCORE", lOut);
            Assert.Contains("sound: one shot best-score", lOut);
            Assert.Contains("Best Score: 6", lPlayer.Send("key Escape", "show"));
            // Mode 12 has no stored best, so two points become both the total and the best.
            lPlayer.StartGame(1, 12);
            lPlayer.Send(Player.Button(4));
            lPlayer.Catch(true);
            lPlayer.Catch(true);
            Assert.Contains("TargetText: Total Score: 2 | Best Score: 2", lPlayer.Send("key Escape", "show"));
            // In mode 13 one point stays under the stored 9, which is kept.
            lPlayer.StartGame(1, 13);
            lPlayer.Send(Player.Button(4));
            lPlayer.Catch(true);
            Assert.Contains("TargetText: Current Score: 1 | Best Score: 9", lPlayer.Send("key Escape", "show"));
        }
    }

    [Fact]
    public void SubmittedScoreIsShownOnTheLeaderboard()
    {
        using (Player lPlayer = new Player())
        {
            lPlayer.StartGame(1, 11);
            lPlayer.Catch(true);
            // Button 6 on the pause screen opens the score submit dialog.
            lPlayer.Send("key Escape", Player.Button(6));
            // Submitting with an empty name gives a toast and goes no further.
            Assert.Contains("toast: Please enter your name.", lPlayer.Send("call SubmitScoreCanvas HandleSubmitScoreDialog 1"));
            // After a name is typed, input 2 opens the country picker. India is chosen before
            // input 1 submits.
            Assert.Contains("picker: countries", lPlayer.Send("type NameInputField Ann", "call SubmitScoreCanvas HandleSubmitScoreDialog 2"));
            lPlayer.Send("choose India");
            Assert.Contains("toast: Score submitted.", lPlayer.Send("call SubmitScoreCanvas HandleSubmitScoreDialog 1"));
            // A higher score under the same game code is put straight on the server.
            lPlayer.Submit("Roberto", "Argentina", 9, "Math_Game_Inifinity_Mode");
            // The relaunch skips OK, because the notice was already seen. Button 9 then shows the
            // board ordered by score, 9 above 1.
            string lBoard = lPlayer.Launch(Player.NO, Player.Button(9), "show");
            Assert.Contains("PlayerName1: Roberto 9", lBoard);
            Assert.Contains("PlayerName2: Ann 1", lBoard);
            Assert.Contains("PlayerCountry2: India", lBoard);
        }
    }

    [Fact]
    public void LeaderboardTabsShowFlagsOrSayTheServerFailed()
    {
        using (Player lPlayer = new Player())
        {
            // Three time-mode and two target-mode scores go on the server, each under its game
            // code.
            lPlayer.Submit("Cy", "Peru", 50, "Math_Game_Time_Mode");
            lPlayer.Submit("Di", "United_States", 20, "Math_Game_Time_Mode");
            lPlayer.Submit("Gus", "Japan", 10, "Math_Game_Time_Mode");
            lPlayer.Submit("Esteban", "Uruguay", 7, "Math_Game_Target_Mode");
            lPlayer.Submit("Fernanda", "Paraguay", 3, "Math_Game_Target_Mode");
            lPlayer.Launch(Player.OK, Player.NO, Player.Button(9), "wait 1");
            // Input 3 on the board picks the time-mode list, highest first. The country is shown
            // with a space for the underscore, while the flag image keeps the stored name.
            string lBoard = lPlayer.Send("call LeaderBoardDlg ButtonHandler 3", "show");
            Assert.Contains("PlayerName1: Cy 50", lBoard);
            Assert.Contains("PlayerCountry2: United States", lBoard);
            Assert.Contains("PlayerFlag2: [image United_States]", lBoard);
            // Inputs 3 then 2 switch to the target-mode list. It holds only its own entries, so no
            // time-mode country appears.
            lBoard = lPlayer.Send("call LeaderBoardDlg ButtonHandler 3", "call LeaderBoardDlg ButtonHandler 2", "wait 1", "show");
            Assert.Contains("PlayerName1: Esteban 7", lBoard);
            Assert.Contains("PlayerFlag1: [image Uruguay]", lBoard);
            Assert.DoesNotContain("Japan", lBoard);
        }
        // Player(false) points the game at a port where no server answers.
        using (Player lPlayer = new Player(false))
        {
            // Opening the board then gives a connection toast and no rows, and the paid check
            // reports False.
            string lOut = lPlayer.Launch(Player.OK, Player.NO, Player.Button(9), "show", "call PaidFileHandler IsFilePaid");
            Assert.Contains("toast: Unable to establish connection. Try again!!!", lOut);
            Assert.Contains("=> False", lOut);
            Assert.DoesNotContain("ScoreBoardPlayer1", lOut);
        }
    }

    [Fact]
    public void RateUsComesEverySecondLaunchUntilAnswered()
    {
        using (Player lPlayer = new Player())
        {
            // The first launch shows no rate prompt, and the second launch shows it.
            Assert.DoesNotContain("TAP SMILEY", lPlayer.Launch(Player.OK, Player.YES, "show"));
            Assert.Contains("tap_Smiley_to_rate_us: TAP SMILEY TO RATE US", lPlayer.Launch(Player.YES, "show"));
            // Input 7 goes to the prompt, and the third launch shows none.
            lPlayer.Send("call RateUsCanvas HandleRateUsDialog 7");
            Assert.DoesNotContain("TAP SMILEY", lPlayer.Launch(Player.YES, "show"));
            // On the fourth launch, Escape leaves no prompt on screen.
            lPlayer.Launch(Player.YES);
            Assert.DoesNotContain("TAP SMILEY", lPlayer.Send("key Escape", "show"));
            lPlayer.Launch(Player.YES);
            lPlayer.Launch(Player.YES);
            // On the sixth launch, input 2 opens an email. After that answer, the eighth launch
            // shows no prompt.
            Assert.Contains("email: to", lPlayer.Send("call RateUsCanvas HandleRateUsDialog 2"));
            lPlayer.Launch(Player.YES);
            Assert.DoesNotContain("TAP SMILEY", lPlayer.Launch(Player.YES, "show"));
        }
    }

    [Fact]
    public void RateUsHighStarsOpenTheStorePage()
    {
        using (Player lPlayer = new Player())
        {
            lPlayer.Launch(Player.OK, Player.YES);
            lPlayer.Launch(Player.YES);
            // On the second launch, input 4 opens the store page, and the fourth launch has no
            // prompt afterwards.
            Assert.Contains("open url: market://details?id=com.example.mathgame", lPlayer.Send("call RateUsCanvas HandleRateUsDialog 4"));
            lPlayer.Launch(Player.YES);
            Assert.DoesNotContain("TAP SMILEY", lPlayer.Launch(Player.YES, "show"));
        }
    }

    [Fact]
    public void MenuButtonsOpenPagesShareAndToggleSound()
    {
        using (Player lPlayer = new Player())
        {
            lPlayer.Launch(Player.OK, Player.YES);
            // On the main menu, Button 5 opens the store page, 7 a web page, 8 a share intent
            // carrying the text and store link, and 10 the help.
            Assert.Contains("open url: market://details?id=com.example.mathgame", lPlayer.Send(Player.Button(5)));
            Assert.Contains("open url: https://www.facebook.com/valtano/", lPlayer.Send(Player.Button(7)));
            Assert.Contains("android.intent.extra.TEXT=Hi! sharing you awesome game Math Game. https://play.google.com/store/apps/details?id=com.example.mathgame", lPlayer.Send(Player.Button(8)));
            Assert.Contains("HelpText:", lPlayer.Send(Player.Button(10), "show"));
            // OK and then Button 6 stop the sound and show the volume-off image.
            string lOff = lPlayer.Send(Player.OK, Player.Button(6), "show");
            Assert.Contains("sound: stop", lOff);
            Assert.Contains("SoundButton: SOUND [image VOLUME-OFF]", lOff);
            // With sound off, entering a screen and leaving it prints no sound lines.
            Assert.DoesNotContain("sound:", lPlayer.Send(Player.Button(1), "key Escape"));
        }
    }

    [Fact]
    public void BackKeyClosesPanelsThenAsksToExit()
    {
        using (Player lPlayer = new Player())
        {
            lPlayer.Launch(Player.OK, Player.YES, Player.Button(10));
            // Escape closes the help, then the leaderboard, and on the main menu stops the music
            // and asks to exit.
            Assert.DoesNotContain("HelpText:", lPlayer.Send("key Escape", "show"));
            lPlayer.Send(Player.Button(9));
            Assert.DoesNotContain("ScoreBoardPlayer1", lPlayer.Send("key Escape", "show"));
            string lExit = lPlayer.Send("key Escape", "show");
            Assert.Contains("sound: stop", lExit);
            Assert.Contains("EntryExitQuestionText: Do you want to exit?", lExit);
            // No restarts the music and shows the banner.
            string lNo = lPlayer.Send(Player.NO);
            Assert.Contains("sound: play music-normal", lNo);
            Assert.Contains("ad: banner shown", lNo);
            lPlayer.Send("key Escape");
            // A second Escape and No must start the music exactly once, not twice.
            Assert.Single(Regex.Matches(lPlayer.Send(Player.NO), "sound: play music-normal"));
            // A trip into a game and back out by Escape must not leave a second music start
            // either.
            lPlayer.Send(Player.Button(1), Player.Button(11), "key Escape", "wait 1", Player.Button(1), "key Escape", "key Escape");
            Assert.Single(Regex.Matches(lPlayer.Send(Player.NO), "sound: play music-normal"));
            lPlayer.Send("key Escape");
            // Input 3 on the exit dialog opens the promoted page, and Yes quits once.
            Assert.Contains("open url: market://details?id=com.example.promoted", lPlayer.Send("call EntryExitDialogCanvas HandleEntryExitDialog 3"));
            Assert.Single(Regex.Matches(lPlayer.Send(Player.YES), "app: quit"));
        }
    }

    [Fact]
    public void AdsBannerAroundDialogsAndHouseAdvertClick()
    {
        using (Player lPlayer = new Player())
        {
            // The entry dialog hides the banner and shows the house advert.
            string lStart = lPlayer.Launch("show");
            Assert.Contains("ad: banner hidden", lStart);
            Assert.Contains("EntryExitAdvertisement: [image house_ad]", lStart);
            Assert.Contains("open url: market://details?id=com.example.promoted", lPlayer.Send("call EntryExitDialogCanvas HandleEntryExitDialog 3"));
            // Yes brings the banner back, and going into a game with buttons 1 and 11 hides it.
            Assert.Contains("ad: banner shown", lPlayer.Send(Player.YES));
            Assert.Contains("ad: banner hidden", lPlayer.Send(Player.Button(1), Player.Button(11)));
        }
    }

    [Fact]
    public void SoundOffKeepsTheGameSilent()
    {
        using (Player lPlayer = new Player())
        {
            // Sound is refused at the start, so neither the game and its catches nor a relaunch
            // past the dialog prints a sound line.
            string lOut = lPlayer.StartGame(1, 11, false) + lPlayer.Catch(true) + lPlayer.Catch(false);
            lOut += lPlayer.Launch("key Escape", "wait 1", Player.NO);
            Assert.DoesNotContain("sound:", lOut);
        }
    }

    [Fact]
    public void CallersGameOverDialogShowsScoresAndGlobalTopAndHandsOnItsButtons()
    {
        using (Player lPlayer = new Player())
        {
            // A server score gives the dialog a global top.
            lPlayer.Submit("Gina", "Spain", 12, "Math_Game_Inifinity_Mode");
            lPlayer.StartGame(1, 11);
            // GameOverWithoutNext shows the title without the next button, and input 3 reports
            // replay back to the caller.
            string lWithout = lPlayer.Send("call Caller GameOverWithoutNext 1 3 Ann", "show");
            Assert.Contains("game_over_title: Game Over", lWithout);
            Assert.DoesNotContain("nextLevelGameOverDlg", lWithout);
            Assert.Contains("caller: game over EActionReplay", lPlayer.Send("call GameOverDialog HandleGameOverDialogEvent 3"));
            // GameOver with 5 stores 5 as the local top in the prefs file. It shows the current
            // score, the server's top name and country, and the NEXT button.
            string lOver = lPlayer.Send("call Caller GameOver 5 3 Ann", "show");
            Assert.Contains("LocalTopScore=5", File.ReadAllText(lPlayer.mPrefs));
            Assert.Contains("local_current_score: Current Score : 5", lOver);
            Assert.Contains("global_top_score_name: Name : Gina", lOver);
            Assert.Contains("global_player_country: Country : Spain", lOver);
            Assert.Contains("nextLevelGameOverDlg: NEXT", lOver);
        }
    }

    [Fact]
    public void CallersPauseDialogShowsAdvertAndHandsOnItsButtons()
    {
        using (Player lPlayer = new Player())
        {
            lPlayer.StartGame(1, 11);
            // Pause shows the title and the house advert.
            string lPause = lPlayer.Send("call Caller Pause", "show");
            Assert.Contains("game_pause_title: Game Paused", lPause);
            Assert.Contains("advertisement: [image house_ad]", lPause);
            // Three pause-and-answer rounds, each given a second, must print no exception.
            // Together they report back-key and resume to the caller and show the RESUME label.
            string lOut = lPlayer.Send("call GamePauseDialog HandleGamePauseEvents 3", "wait 1", "call Caller Pause", "call GamePauseDialog HandleGamePauseEvents 4", "wait 1");
            lOut += lPlayer.Send("call Caller Pause", "call GamePauseDialog HandleGamePauseEvents 2", "wait 1", "show");
            Assert.Contains("caller: pause EBackKeyClicked", lOut);
            Assert.Contains("resumeGamePauseDlg: RESUME", lOut);
            lOut += lPlayer.Send("call GamePauseDialog HandleGamePauseEvents 3", "wait 1");
            Assert.Contains("caller: pause EResume", lOut);
            Assert.DoesNotContain("exception:", lOut);
        }
    }

    [Fact]
    public void CallersXmlFromAUrlGivesTagsAndValuesOrFails()
    {
        using (Player lPlayer = new Player())
        {
            // A temp file given as a file URL holds the XML, and a missing web URL gives the
            // failing case.
            string lFile = Path.GetTempFileName();
            File.WriteAllText(lFile, "<r><a>1</a><b><c>2</c></b></r>");
            lPlayer.StartGame(1, 11);
            string lOut = lPlayer.Send("call Caller ParseXml " + new System.Uri(lFile).AbsoluteUri, "call Caller ParseXml http://www.gameservices.example/missing.xml");
            // Send waits for the output of both calls, so the file is deleted only after it has
            // been read.
            File.Delete(lFile);
            // The leaf elements come in document order, a = 1 then c = 2, and b, which holds only
            // an element, gives no line between them.
            Assert.Contains("caller: xml a = 1\ncaller: xml c = 2\n", lOut);
            Assert.Contains("caller: xml failed", lOut);
        }
    }

    [Fact]
    public void CallerFindsOnlyItsOwnPackageInstalled()
    {
        using (Player lPlayer = new Player())
        {
            lPlayer.StartGame(1, 11);
            // Only the game's own package id is found installed.
            Assert.Contains("=> True", lPlayer.Send("call Caller IsPackageInstalled com.example.mathgame"));
            Assert.Contains("=> False", lPlayer.Send("call Caller IsPackageInstalled com.example.other"));
        }
    }
}

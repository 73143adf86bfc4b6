/*
 * Each test starts at the menu or straight in BallBall and drives the game with frames, taps,
 * clicks and key presses, then checks the text Show returns, the board, the saved prefs or what
 * was written to Console. Tests that wait on the state machine with no input let the game end by
 * itself.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's jobs, driven through the example's own scenes as a player would.
/// </summary>
public class JobTests
{
    [Fact]
    public void StartMakesTheRootOnceAndShowsTheMenu_BallBallGoesStraightIntoTheGame()
    {
        Play kPlay = new Play();
        string sShow = kPlay.Do("frames 3", "show");
        Assert.Contains("level: Menu", sShow);
        Assert.Contains("MainMenu/Menu,", sShow);
        Assert.Contains("buttons: MainMenu/Menu/Anchor/Play, MainMenu/Menu/Anchor/Leaderboard", sShow);

        kPlay = new Play("BallBall");
        sShow = kPlay.Do("frames 10", "show");
        Assert.Contains("level: BallBall", sShow);
        Assert.Contains("panels: MainGame, MainGame/Game,", sShow);
        Assert.Equal(1, Play.CountNamed("GloableRoot(Clone)"));
    }

    [Fact]
    public void MenuPlayLoadsTheGameAndTheFirstSixRoundsLaunchByThemselves()
    {
        Play kPlay = new Play();
        kPlay.Do("frames 3", "tap MainMenu/Menu/Anchor/Play", "frames 2");
        Assert.Equal(1, Play.CountNamed("LevelLoadFade"));
        // The load fade shows as one GUI draw 480 wide, with red and blue at 1 and alpha above 0.
        Assert.Contains(GUI.Drawn, d => 480 == d.Position.width && 1 == d.Tint.r && 1 == d.Tint.b && 0 < d.Tint.a);
        string sShow = kPlay.Do("frames 1", "show");
        Assert.Contains("level: BallBall", sShow);
        // 78 tiles are the full board, 6 columns by 13 rows.
        Assert.Equal(78, Engine.Objects.Count(o => null != o.GetComponent<ElementCtrl>()));
        Assert.DoesNotMatch(@"row 00:.*\.", sShow);
        Assert.DoesNotMatch(@"queued:.*\.", sShow);

        kPlay.Do("frames 30");
        Assert.Equal(0, Play.CountNamed("LevelLoadFade"));
        kPlay.ToFirstPick();
        // The count of 6 shows the first six rounds launched with no click.
        Assert.Equal(6, (int)Play.Field(kPlay.Ball, "m_bBeginCount"));
    }

    [Fact]
    public void AClickKeepsThatTileAndItFliesUpItsColumn()
    {
        Play kPlay = new Play("BallBall");
        kPlay.ToFirstPick();
        ElementCtrl[,] kBoard = kPlay.Board;
        ElementCtrl[] kLaunch = Enumerable.Range(0, 6).Select(x => kBoard[x, 0]).ToArray();

        string sShow = kPlay.Do("frames 20", "show");
        Assert.DoesNotContain("select bar: 0.00", sShow);
        string sPattern = @"SelectTimeLabel: \[FF0000\](\d\d:\d\d)\[-\]\n";
        string sLeft = Regex.Match(sShow, sPattern).Groups[1].Value;
        Assert.Matches(@"^\d\d:\d\d$", sLeft);
        // Labels are fixed-width mm:ss, so ordinal order is time order, and a smaller value one
        // frame later shows the clock counting down.
        Assert.True(string.CompareOrdinal(Regex.Match(kPlay.Do("frames 1", "show"), sPattern).Groups[1].Value, sLeft) < 0);
        kPlay.Do("click 250 30", "frames 1");
        // One frame after the click every launch cell but column 2 is empty; the clicked tile
        // stays in play.
        Assert.All(new[] { 0, 1, 3, 4, 5 }, x => Assert.Null(kBoard[x, 0]));
        kPlay.Do("frames 14");
        Assert.True(kLaunch[2].z > 0);
        // By 14 frames later the tile has left row 0, and the board holds it at the row its z
        // records.
        Assert.Same(kLaunch[2], kBoard[2, kLaunch[2].z]);
        Assert.Equal("shoot", GameObject.Find("Audio").GetComponent<AudioSource>().clip.name);
        kPlay.Until(() => kPlay.InState("StateSelect"));
        Assert.Contains("Game/Anchor/ScoreLabel: " + kPlay.Score + "\n", kPlay.Do("frames 2", "show"));
    }

    [Fact]
    public void AFullColumnEndsTheGameAndTheResultsAreSaved()
    {
        Play kPlay = new Play("BallBall");
        kPlay.Until(() => kPlay.InState("StateDie"));
        int iScore = kPlay.Score;
        string sShow = kPlay.Do("frames 2", "show");

        Assert.Contains("GameOverLabel: YouDie", sShow);
        Assert.Contains("MainGame/GameOver", sShow);
        Assert.Contains("GameOver/Anchor/ScoreLabel: " + iScore, sShow);
        Assert.Contains("GameOver/Anchor/HistoryLabel: " + iScore, sShow);
        Assert.Equal(iScore, PlayerPrefs.GetInt("Score0"));
        Assert.True(PlayerPrefs.GetInt("Count") > 0);
        Assert.Equal(SingletonObject<LevelCtrl>.GetInst().GetExp(), PlayerPrefs.GetInt("Exp"));
        // 2000 is the gold a fresh store holds, as the gold test in ModuleTests shows, so the
        // saved total is that plus this game's gain.
        Assert.Equal(2000 + SingletonObject<GoldCtrl>.GetInst().GetLastGetGoldCount(), PlayerPrefs.GetInt("Gold"));
        Assert.Equal(50, PlayerPrefs.GetInt("HeartCount"));
    }

    [Fact]
    public void GameOverPlayStartsANewRoundAndLeaderboardsReachPlayGames()
    {
        Play kPlay = new Play();
        TextWriter kConsole = Console.Out;
        StringWriter kLog = new StringWriter();
        Console.SetOut(kLog);
        try
        {
            kPlay.Do("frames 3", "tap MainMenu/Menu/Anchor/Leaderboard", "tap MainMenu/Menu/Anchor/Play", "frames 3");
            kPlay.Until(() => kPlay.InState("StateDie"));
            kPlay.Do("frames 2", "tap GameOver/Anchor/Leaderboard", "tap GameOver/Anchor/Play", "frames 5");
        }
        finally
        {
            Console.SetOut(kConsole);
        }
        // Splitting gives one more piece than there are matches, so minus 1 counts the leaderboard
        // calls: one tap on the menu, one on game over.
        Assert.Equal(2, kLog.ToString().Split("PlayGames: ShowLeaderboardUI").Length - 1);
        string sShow = kPlay.Show();
        Assert.Contains("panels: MainGame, MainGame/Game, DialogBox", sShow);
        Assert.Contains("Game/Anchor/ScoreLabel: 0", sShow);
        Assert.True(kPlay.InState("StateSelect") || kPlay.InState("StateMove"));
    }

    [Fact]
    public void PauseFreezesResumeCountsDownAndMenuGoesBack()
    {
        Play kPlay = new Play("BallBall");
        kPlay.Do("frames 100", "tap Game/Anchor/Pause", "frames 1");
        string sBefore = kPlay.Show();
        Assert.Contains("MainGame/Pause", sBefore);
        // Two hundred paused frames leave Show's text identical: nothing moves or counts.
        Assert.Equal(sBefore, kPlay.Do("frames 200", "show"));

        string sShow = kPlay.Do("tap Pause/Anchor/Resume", "frames 1", "show");
        // The countdown starts at 3 and reads 1 after 120 frames; 40 more end it and lift the
        // pause.
        Assert.Contains("CountDownLabel: 3", sShow);
        Assert.Contains("CountDownLabel: 1", kPlay.Do("frames 120", "show"));
        sShow = kPlay.Do("frames 40", "show");
        Assert.DoesNotContain("MainGame/Return", sShow);
        Assert.False(GameSystem.GetInst().IsPause());

        // The pause and resume commands leave the game on its pause panel.
        Assert.Contains("MainGame/Pause", kPlay.Do("pause", "resume", "frames 2", "show"));
        sShow = kPlay.Do("tap Pause/Anchor/Menu", "frames 5", "show");
        Assert.Contains("level: Menu", sShow);
        Assert.Contains("MainMenu/Menu", sShow);
    }

    [Fact]
    public void EscapeShowsTheHintForTwoSecondsAndASecondPressQuits()
    {
        Play kPlay = new Play();
        Assert.Contains("PressAgainLable", kPlay.Do("frames 3", "key Escape", "frames 2", "show"));
        Assert.DoesNotContain("PressAgainLable", kPlay.Do("frames 100", "show"));
        Assert.False(Engine.Quitting);

        // A press 50 frames after the first counts as the second and quits.
        kPlay.Do("key Escape", "frames 50", "key Escape", "frames 1");
        Assert.True(Engine.Quitting);
    }

    [Fact]
    public void AutoPlayPlaysToTheEndAndTheClockFillsTheBoard()
    {
        Play kPlay = new Play("BallBall", true);
        kPlay.Until(() => kPlay.InState("StateClear"));
        int iScore = kPlay.Score;
        int iLevel = SingletonObject<LevelCtrl>.GetInst().GetLevel();
        Assert.Contains("GameOverLabel: TimeUp", kPlay.Do("frames 2", "show"));
        kPlay.Until(() => kPlay.InState("StateDie"));
        string sShow = kPlay.Do("frames 2", "show");
        Assert.Contains("MainGame/GameOver", sShow);
        Assert.Matches(@"row 00:(\s+Clear){6}\n", sShow);
        // The final score adds 100 per clear counted in m_iClearCount, then score × level / 100
        // truncated to int: 1000 at level 2 ends at 1020.
        iScore += 100 * (int)Play.Field(kPlay.Ball, "m_iClearCount");
        Assert.Equal(iScore + (int)((float)iScore * iLevel / 100.0f), kPlay.Score);
    }
}

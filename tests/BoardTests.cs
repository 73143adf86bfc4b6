/*
 * Each test starts BallBall, runs it to the first pick, lays out the top and launch rows, fires
 * one column by a click, waits for the next pick or game over, then checks score, gold, saved
 * scores or board cells.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the board rests on, played on the example's BallBall scene with tiles arranged on
/// the top row before the player's pick.
/// </summary>
public class BoardTests
{
    static Play Ready()
    {
        Play kPlay = new Play("BallBall");
        kPlay.ToFirstPick();
        return kPlay;
    }

    static void NextPick(Play _kPlay)
    {
        // Called while still in StateSelect, so the first wait is needed; without it the second
        // would return at once, before the launch has resolved.
        _kPlay.Until(() => !_kPlay.InState("StateSelect"));
        _kPlay.Until(() => _kPlay.InState("StateSelect") || _kPlay.InState("StateDie"));
    }

    static bool OnBoard(Play _kPlay, ElementCtrl _kElement)
    {
        ElementCtrl[,] kBoard = _kPlay.Board;
        // Rows 1 to 12 only: a tile still on the launch row, row 0, counts as off the board.
        return Enumerable.Range(0, 6).Any(x => Enumerable.Range(1, 12).Any(z => kBoard[x, z] == _kElement));
    }

    [Fact]
    public void APairStaysAndALineOfFourClearsForFourHundred()
    {
        Play kPlay = Ready();
        // The first array sets the top row, row 12, with -1 left empty, and the second sets the
        // launch row; x 150 fires column 1, whose 2 lands beside column 0's 2 and makes only a
        // pair.
        kPlay.Arrange(new[] { 2, -1, 3, 4, 5, 4 }, new[] { 0, 2, 1, 0, 1, 0 });
        int iScore = kPlay.Score;
        kPlay.Do("click 150 30");
        NextPick(kPlay);
        Assert.Equal(iScore, kPlay.Score);
        Assert.NotNull(kPlay.Board[0, 12]);

        // Column 2's 2 fills the gap, giving 2, 2, 2, 2 across columns 0 to 3; that line clears
        // for 400 while column 4's tile stays.
        kPlay.Arrange(new[] { 2, 2, -1, 2, 0, 1 }, new[] { 0, 1, 2, 0, 1, 0 });
        ElementCtrl kFourth = kPlay.Board[3, 12];
        kPlay.Do("click 250 30");
        NextPick(kPlay);
        Assert.Equal(iScore + 400, kPlay.Score);
        Assert.False(OnBoard(kPlay, kFourth));
        Assert.NotNull(kPlay.Board[4, 12]);
    }

    [Fact]
    public void AWildcardJoinsTheTypesOnEitherSide()
    {
        Play kPlay = Ready();
        // Column 2 fires its 6 into the gap, so the row reads 3, 6, 6, 4 and all four clear
        // together for 400, the 3 with them.
        kPlay.Arrange(new[] { 3, 6, -1, 4, -1, -1 }, new[] { 0, 1, 6, 0, 1, 0 });
        ElementCtrl kFirst = kPlay.Board[0, 12];
        int iScore = kPlay.Score;
        kPlay.Do("click 250 30");
        NextPick(kPlay);
        Assert.Equal(iScore + 400, kPlay.Score);
        Assert.False(OnBoard(kPlay, kFirst));
    }

    [Fact]
    public void AWildcardLineGivesGoldForEachWildcard()
    {
        Play kPlay = Ready();
        // Column 2's 6 makes three 6s in a row: 100 points and 3 gold, one for each.
        kPlay.Arrange(new[] { 6, 6, -1, -1, -1, -1 }, new[] { 0, 1, 6, 0, 1, 0 });
        int iScore = kPlay.Score, iGold = SingletonObject<GoldCtrl>.GetInst().GetGoldCount();
        kPlay.Do("click 250 30");
        NextPick(kPlay);
        Assert.Equal(iScore + 100, kPlay.Score);
        Assert.Equal(iGold + 3, SingletonObject<GoldCtrl>.GetInst().GetGoldCount());
    }

    /// A clear that lets tiles move up into a new line is a combo: the round's score doubles.
    [Fact]
    public void AChainedClearDoublesTheRoundScore()
    {
        Play kPlay = Ready();
        kPlay.Arrange(new[] { 2, 2, -1, 3, 4, 5 }, new[] { 0, 1, 2, 0, 1, 0 });
        for (int z = 9; z < 12; ++z)
        {
            kPlay.Board[0, z] = Play.Place(0, z, 1);
        }
        int iScore = kPlay.Score;
        kPlay.Do("click 250 30");
        NextPick(kPlay);
        Assert.Equal(iScore + 400, kPlay.Score);
        Assert.Null(kPlay.Board[0, 12]);
    }

    /// The one-second hint lets a wildcard on the launch row take a neighbour's type for a moment;
    /// it must be a wildcard again when it lands.
    [Fact]
    public void AWildcardStaysAWildcardAfterTheHint()
    {
        Play kPlay = Ready();
        kPlay.Arrange(new[] { 0, 1, 5, 0, 1, 0 }, new[] { 4, 3, 6, 2, 4, 2 });
        ElementCtrl kThree = kPlay.Board[0, 11] = Play.Place(0, 11, 3);
        kPlay.Ball.SelectTime = 3f;
        kPlay.Do("frames 60");
        // Checked while the pick is still open: after the hint, the launch tile in column 2
        // reports itself unknown again.
        Assert.True(kPlay.Board[2, 0].IsUnknow());

        NextPick(kPlay);
        Assert.False(OnBoard(kPlay, kThree));
    }

    [Fact]
    public void APowerupFlashEndsOnTheNewTypeAndAScaleFlashOnTheBaseSize()
    {
        Play kPlay = Ready();
        ElementCtrl kTile = kPlay.Board[0, 0];
        // Adding 1 modulo 6 gives a type in 0 to 5 that differs from the current one, e.g. 5
        // becomes 0.
        int iNew = (kTile.GetElementType() + 1) % 6;
        kTile.SetElementType(iNew, 0.1f);
        kTile.ScaleFlash(0.5f);
        kPlay.Do("frames 30");
        Assert.Same(kTile.Textures[iNew], kTile.renderer.material.mainTexture);
        Assert.Equal(new Vector3(10, 1, 6), kTile.transform.localScale);
    }

    [Fact]
    public void AColumnFullToTheLaunchRowEndsTheGameAndTheTopTenKeepsOrder()
    {
        Play kPlay = Ready();
        PlayerPrefs.SetInt("Score0", 500);
        PlayerPrefs.SetInt("Score1", 300);
        PlayerPrefs.SetInt("Score2", 100);
        kPlay.Arrange(new[] { 0, -1, -1, -1, -1, -1 }, new[] { 2, 3, 2, 3, 2, 3 });
        for (int z = 1; z < 12; ++z)
        {
            kPlay.Board[0, z] = Play.Place(0, z, z % 2);
        }
        Play.SetField(kPlay.Ball, "m_iGameScore", 400);
        kPlay.Do("click 50 30");
        NextPick(kPlay);

        Assert.True(kPlay.InState("StateDie"));
        // 404 fits 400 plus the end bonus of score × level / 100 that AutoPlayPlaysToTheEnd
        // checks, at level 1; it goes between 500 and 300, moving 300 and 100 down a place.
        Assert.Equal(404, PlayerPrefs.GetInt("Score"));
        Assert.Equal(new[] { 500, 404, 300, 100, 0 }, Enumerable.Range(0, 5).Select(i => PlayerPrefs.GetInt("Score" + i)));
        Assert.Contains("GameOverLabel: YouDie", kPlay.Do("frames 2", "show"));
    }

    [Fact]
    public void TheClockRunningOutFillsTheBoardWithClearTiles()
    {
        Play kPlay = Ready();
        kPlay.Arrange(new[] { -1, -1, -1, -1, -1, -1 }, new[] { 0, 1, 2, 3, 4, 5 });
        // Leaving only 0.1 s on the game clock makes it run out during the launch that the click
        // starts.
        Play.SetField(kPlay.Ball, "m_fCurGameTime", (float)Play.Field(kPlay.Ball, "m_fGameTime") - 0.1f);
        kPlay.Do("click 250 30");
        kPlay.Until(() => kPlay.InState("StateClear"));
        Assert.Contains("GameOverLabel: TimeUp", kPlay.Do("frames 1", "show"));
        kPlay.Until(() => kPlay.InState("StateDie"));

        Assert.Equal(77, Enumerable.Range(0, 6).Sum(x => Enumerable.Range(0, 13).Count(z => null != kPlay.Board[x, z] && "Clear" == kPlay.Board[x, z].renderer.material.mainTexture.name)));
    }
}

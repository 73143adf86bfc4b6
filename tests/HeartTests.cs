/*
 * Each test fakes a saved heart store, builds HeartCtrl from it, then spends, adds or lets time
 * pass and checks the counts, the saved prefs and the timer label.
 */
using System;
using UnityEngine;
using Xunit;

public class HeartTests
{
    /// A fresh HeartCtrl over saved values: hearts, paid hearts, and the time they were saved at.
    static HeartCtrl Load(int _iHearts, int _iPaid, TimeSpan _kAway)
    {
        Play.ResetGame();
        // A new file per call keeps saved prefs from one test out of the next.
        PlayerPrefs.Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", Guid.NewGuid() + ".txt");
        PlayerPrefs.SetInt("HeartCount", _iHearts);
        PlayerPrefs.SetInt("RmbHeartCount", _iPaid);
        // The save time is set _kAway in the past, which is how the refill tests simulate time
        // spent away.
        PlayerPrefs.SetString("TimeString", (DateTime.Now - _kAway).ToBinary().ToString());
        return SingletonObject<HeartCtrl>.GetInst();
    }

    [Fact]
    public void UseHeartTakesTenPaidFirstThenTenFreeAndRefusesWhenShort()
    {
        // 15 free and 10 paid: the first use takes the 10 paid, the second 10 free, leaving 5, too
        // few for a third.
        HeartCtrl kHearts = Load(15, 10, TimeSpan.Zero);
        Assert.True(kHearts.UseHeart());
        Assert.Equal(0, kHearts.m_iRmbHeartCount);
        Assert.Equal(15, kHearts.m_iHeartCount);

        Assert.True(kHearts.UseHeart());
        Assert.Equal(5, kHearts.m_iHeartCount);
        Assert.False(kHearts.UseHeart());
        Assert.Equal(5, PlayerPrefs.GetInt("HeartCount"));
    }

    [Fact]
    public void AddHeartFillsUpInTensAndTheRestBecomesPaidHeartsThatAreKept()
    {
        HeartCtrl kHearts = Load(35, 0, TimeSpan.Zero);
        kHearts.AddHeart(30);
        Assert.Equal(50, kHearts.m_iHeartCount);
        Assert.Equal(20, kHearts.m_iRmbHeartCount);

        // 20 paid plus 5 makes 25, still there after ResetGame rebuilds HeartCtrl from the saved
        // prefs.
        kHearts.AddHeart(5);
        Play.ResetGame();
        Assert.Equal(25, SingletonObject<HeartCtrl>.GetInst().m_iRmbHeartCount);
    }

    [Fact]
    public void TimeAwayRefillsAHeartAMinuteAndAnHourRefillsAll()
    {
        // 5 min 20 s away refills 5 hearts, 30 to 35, and the spare 20 s leave just under 40 s of
        // the next minute, shown as 00:39.
        HeartCtrl kHearts = Load(30, 0, new TimeSpan(0, 5, 20));
        Assert.Equal(35, kHearts.m_iHeartCount);
        kHearts.Update();
        Assert.Equal("00:39", kHearts.TimeLabelText);

        Assert.Equal(50, Load(0, 0, TimeSpan.FromMinutes(61)).m_iHeartCount);
    }

    [Fact]
    public void TheTimerShowsMinutesAndSecondsAndRefillsOneHeartAtZero()
    {
        HeartCtrl kHearts = Load(40, 0, TimeSpan.Zero);
        // 90.5 s shows as 01:30: the fraction is dropped.
        Play.SetField(kHearts, "m_fLeftHeartTime", 90.5f);
        kHearts.Update();
        Assert.Equal("01:30", kHearts.TimeLabelText);

        Play.SetField(kHearts, "m_fLeftHeartTime", 0.01f);
        kHearts.Update();
        Assert.Equal(41, kHearts.m_iHeartCount);
        Assert.Equal("00:00", kHearts.TimeLabelText);
    }

    [Fact]
    public void InTheRunningGameAHeartTakesOneMinute()
    {
        Play kPlay = new Play();
        PlayerPrefs.SetInt("HeartCount", 40);
        PlayerPrefs.SetString("TimeString", DateTime.Now.ToBinary().ToString());
        kPlay.Do("frames 3050");
        Assert.Equal(41, SingletonObject<HeartCtrl>.GetInst().m_iHeartCount);
    }
}

/*
 * Each test calls one module through its singleton or constructor and checks what it returns, what
 * it does to objects and what it saves. The constructor runs before every test, resetting game and
 * engine and pointing the prefs at a new temporary file, so no saved value carries over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's modules, called as another script would call them.
/// </summary>
public class ModuleTests
{
    public ModuleTests()
    {
        Play.ResetGame();
        Engine.Reset();
        PlayerPrefs.Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", Guid.NewGuid() + ".txt");
    }

    [Fact]
    public void PowerupPricesFollowTheTypes()
    {
        PowerupCtrl kPrices = SingletonObject<PowerupCtrl>.GetInst();
        Assert.Equal(100, kPrices.GetPowerupPrice((int)PowerupType.PT_BOMB_I));
        Assert.Equal(1500, kPrices.GetPowerupPrice((int)PowerupType.PT_COLOR_BURST_II));
        Assert.Equal(500, kPrices.GetPowerupPrice((int)PowerupType.PT_ADD_TIME));
    }

    [Fact]
    public void GoldRefusesASpendPastTheBalanceAndAGameGivesScoreByThousandCappedPlusTime()
    {
        GoldCtrl kGold = SingletonObject<GoldCtrl>.GetInst();
        // Gold starts at 2000, so 2001 is refused and changes nothing; 2000 − 500 + 20 gives the
        // saved 1520.
        Assert.False(kGold.UseGold(2001));
        Assert.Equal(2000, kGold.GetGoldCount());
        Assert.True(kGold.UseGold(500));
        kGold.AddGold(20);
        Assert.Equal(1520, PlayerPrefs.GetInt("Gold"));

        kGold.AddGoldByGame(450000, 30);
        // 450000 / 1000 is 450, capped to 200, plus 30 for the time gives 230; 1520 + 230 is the
        // saved 1750.
        Assert.Equal(230, kGold.GetLastGetGoldCount());
        Assert.Equal(1750, PlayerPrefs.GetInt("Gold"));
    }

    [Fact]
    public void ALargeGainPassesSeveralLevelsAndSetsTheNextThreshold()
    {
        LevelCtrl kLevel = SingletonObject<LevelCtrl>.GetInst();
        // The 1001 exp gained takes the level to 3 and returns 2; the next threshold is 1040, so
        // 39 more are needed.
        Assert.Equal(2, kLevel.AddExpByGame(100000, 0));
        Assert.Equal(1001, kLevel.GetLastGetExp());
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        Assert.Equal(1040, kLevel.GetNextLevelExp());
        Assert.Equal(39, kLevel.GetNeedExp());
    }

    [Fact]
    public void SocialCallsReachPlayGamesOnlyWhileSignedIn()
    {
        SocialCtrl kSocial = SingletonObject<SocialCtrl>.GetInst();
        TextWriter kConsole = Console.Out;
        StringWriter kLog = new StringWriter();
        Console.SetOut(kLog);
        // The same four calls run three times: after the first SignIn, after the second, and after
        // SignOut and a third.
        Action kCalls = () =>
        {
            kSocial.ShowLeaderboard();
            kSocial.ReportScore(5);
            kSocial.ReportProgress("a", 100);
            kSocial.IncrementAchievement("b", 1);
        };
        try
        {
            kSocial.SignIn();
            kCalls();
            Assert.DoesNotContain("PlayGames: ", kLog.ToString());
            kSocial.SignIn();
            kCalls();
            kSocial.SignOut();
            kSocial.SignIn();
            kCalls();
        }
        finally
        {
            Console.SetOut(kConsole);
        }
        string sLog = kLog.ToString();
        // Over the two later rounds "signed in" appears once and ReportScore reaches PlayGames
        // once, so only one of them ran signed in.
        Assert.Equal(1, sLog.Split("signed in").Length - 1);
        Assert.Contains("PlayGames: ShowLeaderboardUI", sLog);
        Assert.Contains("PlayGames: ReportScore 5", sLog);
        Assert.Contains("PlayGames: ReportProgress a 100", sLog);
        Assert.Contains("PlayGames: IncrementAchievement b 1", sLog);
        Assert.Equal(1, sLog.Split("PlayGames: ReportScore").Length - 1);
        Assert.Contains("signed out", sLog);
    }

    static GameObject Prefab()
    {
        // Registers a builder under Box so Resources.Load finds a prefab carrying PoolCtrl.
        Resources.Add("Box", () => { GameObject kBox = new GameObject("Box"); kBox.AddComponent<PoolCtrl>(); return kBox; });
        return (GameObject)Resources.Load("Box");
    }

    [Fact]
    public void APoolGrowsReusesAndRefusesARepeatedReturn()
    {
        List<GameObject> lMade = new List<GameObject>();
        GameObjectPool kPool = new GameObjectPool(Prefab(), 2, lMade.Add, true);
        GameObject a = kPool.Spawn(Vector3.one, Quaternion.identity);
        GameObject b = kPool.Spawn(Vector3.zero, Quaternion.identity);
        GameObject c = kPool.Spawn(Vector3.zero, Quaternion.identity);
        // Three spawns made three objects, one past the 2 given to the constructor, so the pool
        // grows.
        Assert.Equal(3, lMade.Count);
        Assert.Equal(Vector3.one, a.transform.position);
        Assert.Equal(3, kPool.GetActiveCount());

        Assert.True(kPool.UnSpawn(b));
        Assert.False(kPool.UnSpawn(b));
        Assert.False(b.activeSelf);
        Assert.Same(b, kPool.Spawn(Vector3.zero, Quaternion.identity));

        kPool.PrePopulate(5);
        Assert.Equal(5, kPool.GetAvailableCount());
        Assert.Equal(3, kPool.GetActiveCount());
        // PrePopulate(5) makes five more without touching the 3 active: 3 + 5 = 8 made.
        Assert.Equal(8, lMade.Count);

        int iVisited = 0;
        kPool.ForEach(o => ++iVisited, true);
        Assert.Equal(3, iVisited);
        kPool.ForEach(o => ++iVisited, false);
        Assert.Equal(11, iVisited);

        kPool.UnSpawnAll();
        Assert.Equal(0, kPool.GetActiveCount());
        kPool.ClearAll();
        Engine.Frame();
        // Destroyed objects are gone only after a frame, so Engine.Frame comes before the check.
        Assert.False(a);
        Assert.Equal(0, kPool.GetAvailableCount());
    }

    [Fact]
    public void PoolManagerBindsObjectsToTheirPoolAndTimedReleaseHoldsWhilePaused()
    {
        Prefab();
        new GameObject("GameRoot");
        PoolManager kManager = SingletonObject<PoolManager>.GetInst();
        // An unknown name gives null; a known one is spawned as a child of the GameRoot object
        // made above.
        Assert.Null(kManager.CreateObject("Missing", Vector3.zero, Quaternion.identity));
        GameObject kBox = kManager.CreateObject("Box", Vector3.zero, Quaternion.identity);
        Assert.Equal("GameRoot", kBox.transform.parent.gameObject.name);
        // One pool per name: asking again with size 0 returns the same pool.
        Assert.Same(kManager.CreatePool("Box", 10), kManager.CreatePool("Box", 0));

        kBox.GetComponent<PoolCtrl>().Release(0.05f);
        // Pause toggles: this call pauses, the next one resumes.
        GameSystem.GetInst().Pause();
        for (int i = 0; i < 10; ++i) Engine.Frame();
        // Ten paused frames do not count toward the 0.05 s release; three running ones do,
        // returning the box to its pool.
        Assert.True(kBox.activeSelf);
        GameSystem.GetInst().Pause();
        for (int i = 0; i < 3; ++i) Engine.Frame();
        Assert.False(kBox.activeSelf);
        Assert.Equal(1, kManager.CreatePool("Box", 0).GetAvailableCount());

        kManager.Clear();
        Engine.Frame();
        Assert.False(kBox);
    }

    [Fact]
    public void MessagesArriveAfterTheirDelayToTheFirstRegistrationOnly()
    {
        MessageManager kMessages = SingletonObject<MessageManager>.GetInst();
        List<string> lHeard = new List<string>();
        MessageManager.MessageCallback kFirst = () => lHeard.Add("first");
        Assert.Equal(MessageManager.ERROR_INFO.REGISTER_MESSAGE_OK, kMessages.RegisterMessage(eMessage.MSG_PAUSE, kFirst));
        // A second callback for the same message is refused, so only kFirst can be heard.
        Assert.Equal(MessageManager.ERROR_INFO.MESSAGE_ALREADY_REGISTER, kMessages.RegisterMessage(eMessage.MSG_PAUSE, () => lHeard.Add("second")));

        kMessages.SendMessage(eMessage.MSG_PAUSE, 0.05f);
        // The 0.05 s delay outlasts three updates and is reached on the fourth.
        GameSystem.GetInst().UpdateAll();
        GameSystem.GetInst().UpdateAll();
        GameSystem.GetInst().UpdateAll();
        Assert.Empty(lHeard);
        GameSystem.GetInst().UpdateAll();
        Assert.Equal(new[] { "first" }, lHeard);

        kMessages.UnRegisterMessage(eMessage.MSG_PAUSE, kFirst);
        kMessages.SendMessage(eMessage.MSG_PAUSE);
        GameSystem.GetInst().UpdateAll();
        Assert.Single(lHeard);
    }

    [Fact]
    public void FuzzyStatesRunWhenPositiveAfterEveryInactiveOneHasExited()
    {
        List<string> lLog = new List<string>();
        FusmManager kFusm = new FusmManager();
        float fHunger = 0.5f;
        FusmState kEat = new FusmState { CalculateActivation = () => fHunger, Execute = () => lLog.Add("eat"), Exit = () => lLog.Add("stop eating") };
        FusmState kSleep = new FusmState { CalculateActivation = () => 1 - fHunger * 2, Execute = () => lLog.Add("sleep"), Exit = () => lLog.Add("wake") };
        FusmState kIdle = new FusmState { Exit = () => lLog.Add("idle off") };
        kFusm.AddState(kEat);
        kFusm.AddState(kSleep);
        kFusm.AddState(kIdle);

        kFusm.Execute();
        // At hunger 0.5 eat scores 0.5 and sleep 1 − 2 × 0.5 = 0, so eat alone is positive; idle,
        // with no activation set, counts as inactive. Exits of inactive states run first, in the
        // order added, then the executes.
        Assert.Equal(new[] { "wake", "idle off", "eat" }, lLog);
        Assert.True(kFusm.IsStateActive(kEat));
        Assert.False(kFusm.IsStateActive(kSleep));

        fHunger = 0.25f;
        lLog.Clear();
        kFusm.Execute();
        // At 0.25 eat scores 0.25 and sleep 0.5, both positive; idle exits again, so an inactive
        // state's Exit runs on each Execute here, not only when it drops out.
        Assert.Equal(new[] { "idle off", "eat", "sleep" }, lLog);
    }

    class Boss : SingletonBehaviour<Boss>
    {
    }

    [Fact]
    public void SingletonsAreTheLastToWakeOrBuiltOnceOnFirstUse()
    {
        Assert.Null(Boss.Instance);
        new GameObject("A").AddComponent<Boss>();
        Boss kSecond = new GameObject("B").AddComponent<Boss>();
        // Of two Boss components, GetInst returns the one added later.
        Assert.Same(kSecond, Boss.GetInst());

        GoldCtrl kGold = SingletonObject<GoldCtrl>.GetInst();
        Assert.Same(kGold, SingletonObject<GoldCtrl>.GetInstance());
        // After GetInst the module sits in GameSystem's module list.
        Assert.Contains(kGold, (List<GameModule>)Play.Field(GameSystem.GetInst(), "m_kModules"));
    }
}

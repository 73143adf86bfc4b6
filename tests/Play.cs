/*
 * Test driver for the example game: clears static state, sends saved values to a fresh temp file,
 * starts a host on a scene and sends it text commands, capturing what it writes. Tests then step
 * engine frames until a condition holds. They read or set the root component's fields by
 * reflection to check state or lay out the board. The constructor must reset statics before
 * starting the host, so that nothing from an earlier test leaks in.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the example's own scenes in a fresh player, with saved values in a new file outside the
/// checkout, and reads what the host shows.
/// </summary>
public class Play
{
    readonly Host Host;
    readonly StringWriter m_kOut = new StringWriter();

    public Play(string _sScene = "Menu", bool _bAutoPlay = false)
    {
        ResetGame();
        // The Guid gives every Play its own prefs file, so saved values never carry between tests.
        PlayerPrefs.Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", Guid.NewGuid() + ".txt");
        Host = new Host(m_kOut);
        Host.Start(_sScene, _bAutoPlay);
    }

    /// Static singletons live as long as the process, as they do on a device between scenes.
    public static void ResetGame()
    {
        foreach (Type kType in typeof(GameFlow).Assembly.GetTypes())
        {
            // Open generic definitions from GetTypes are skipped by the check below. Closed
            // generic bases are reached only through this BaseType walk.
            for (Type t = kType; null != t; t = t.BaseType)
            {
                if (t.IsGenericType && !t.ContainsGenericParameters)
                {
                    foreach (FieldInfo kField in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                    {
                        kField.SetValue(null, null);
                    }
                }
            }
        }
        // These non-generic statics are not covered by the loop and are reset by name.
        typeof(GameSystem).GetField("m_Singleton", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(GameSystem).GetField("m_bPause", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        GloableCtrl.IsHaveGloableObject = false;
    }

    public string Do(params string[] _sLines)
    {
        // Clearing first means the result holds only output from these lines.
        m_kOut.GetStringBuilder().Clear();
        foreach (string sLine in _sLines)
        {
            Host.Execute(sLine);
        }
        return m_kOut.ToString();
    }

    public string Show()
    {
        return Do("show");
    }

    public void Until(Func<bool> _kDone, int _iMaxFrames = 20000)
    {
        // The condition is tested before each frame, so an already-true condition runs no frames.
        for (int i = 0; i < _iMaxFrames && !_kDone(); ++i)
        {
            Engine.Frame();
        }
        // Checked once more after the loop, so a condition first met on the last frame still
        // passes.
        Assert.True(_kDone(), "not reached in " + _iMaxFrames + " frames");
    }

    public static object Field(object _kObject, string _sName)
    {
        // GetField returns null for an unknown name, so a misspelt field fails here with a
        // NullReferenceException.
        return _kObject.GetType().GetField(_sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(_kObject);
    }

    public static void SetField(object _kObject, string _sName, object _kValue)
    {
        _kObject.GetType().GetField(_sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(_kObject, _kValue);
    }

    public BallBall Ball
    {
        // Returns null while no GameRoot exists, which lets InState report false during loading
        // instead of throwing.
        get { GameObject kRoot = GameObject.Find("GameRoot"); return null == kRoot ? null : kRoot.GetComponent<BallBall>(); }
    }

    public bool InState(string _sState)
    {
        BallBall kBall = Ball;
        // _sState is the name of a field on the ball that holds the FsmState.
        return null != kBall && null != kBall.m_kFsmManager && kBall.m_kFsmManager.IsStateActive((FsmState)Field(kBall, _sState));
    }

    public ElementCtrl[,] Board
    {
        get { return (ElementCtrl[,])Field(Ball, "m_kAllElement"); }
    }

    /// Runs the first six rounds, which launch by themselves, and waits for the player's pick.
    public void ToFirstPick()
    {
        Until(() => null != Ball && 6 == (int)Field(Ball, "m_bBeginCount") && InState("StateSelect"));
    }

    /// Empties rows 1 to 12 and places tiles of the given types on row 12, the top, from column 0
    /// (-1 leaves a cell empty); the launch row gets the given types.
    public void Arrange(int[] _iTop, int[] _iLaunch)
    {
        ElementCtrl[,] kBoard = Board;
        // The board is indexed [column, row] with six columns; row 0 is the launch row, so both
        // arrays need six entries.
        for (int x = 0; x < 6; ++x)
        {
            for (int z = 1; z < 13; ++z)
            {
                if (null != kBoard[x, z])
                {
                    kBoard[x, z].Release();
                    kBoard[x, z] = null;
                }
            }
            if (_iTop[x] >= 0)
            {
                kBoard[x, 12] = Place(x, 12, _iTop[x]);
            }
            kBoard[x, 0].SetElementType(_iLaunch[x], 0);
        }
        // The removal combo is set to -1 after rearranging.
        SetField(Ball, "m_iRemoveCombo", -1);
    }

    public static ElementCtrl Place(int x, int z, int _iType)
    {
        GameObject kObject = SingletonObject<PoolManager>.GetInst().CreateObject("Prefabs/BallBall/Plane",
            new Vector3(50 + x * 100, 8, 30 + z * 60), Quaternion.identity);
        ElementCtrl kElement = kObject.GetComponent<ElementCtrl>();
        kElement.SetElementType(_iType, 0);
        return kElement;
    }

    public int Score
    {
        get { return (int)Field(Ball, "m_iGameScore"); }
    }

    public static int CountNamed(string _sName)
    {
        // Only exact name matches are counted.
        return Engine.Objects.Count(o => o.name == _sName);
    }
}

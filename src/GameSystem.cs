/*
 * Global object, created on first request, that updates every registered GameModule in
 * registration order and keeps one pause flag.
 */
using UnityEngine;
using System.Collections.Generic;

//游戏系统
//负责管理整个游戏流程。
public class GameSystem
{
    static bool m_bPause;

    //初始化完毕系统
    List<GameModule> m_kModules = new List<GameModule>();

    static GameSystem m_Singleton = null;

    public static GameSystem GetInstance()
    {
        if (null == m_Singleton)
        {
            m_Singleton = new GameSystem();
        }
        return m_Singleton;
    }

    public static GameSystem GetInst()
    {
        return GameSystem.GetInstance();
    }

    public void AddModule(GameModule _kModule)
    {
        m_kModules.Add(_kModule);
    }

    public bool UpdateAll()
    {
        foreach (GameModule kModule in m_kModules)
        {
            kModule.Update();
        }

        return true;
    }

    public bool Pause()
    {
        // Toggles rather than sets: each call flips the flag and returns the new value, so a
        // second call unpauses.
        m_bPause = !m_bPause;
        return m_bPause;
    }

    public bool IsPause()
    {
        return m_bPause;
    }
}

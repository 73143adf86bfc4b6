/*
 * Keeps the player's gold in PlayerPrefs under "Gold", starting at 2000, and saves after every
 * successful change.
 */
using UnityEngine;

public class GoldCtrl : SingletonObject<GoldCtrl>
{
    int m_iLastGetGoldCount;
    int m_iGoldCount;
    public GoldCtrl()
    {
        m_iGoldCount = PlayerPrefs.GetInt("Gold", 2000);
    }

    public int GetLastGetGoldCount()
    {
        return m_iLastGetGoldCount;
    }

    public int GetGoldCount()
    {
        return m_iGoldCount;
    }

    public bool UseGold(int _iCount)
    {
        // An overdraft is undone and refused, leaving the saved value untouched.
        m_iGoldCount -= _iCount;
        if(m_iGoldCount < 0)
        {
            m_iGoldCount += _iCount;
            return false;
        }
        PlayerPrefs.SetInt("Gold", m_iGoldCount);

        return true;
    }

    public bool AddGold(int _iCount)
    {
        m_iGoldCount += _iCount;
        PlayerPrefs.SetInt("Gold", m_iGoldCount);

        return true;
    }

    public void AddGoldByGame(int _iScore, int _iTime)
    {
        // One gold per 1000 score, capped at 200, plus the time value: score 350000 and time 15
        // give 200 + 15 = 215.
        m_iLastGetGoldCount = _iScore / 1000;
        if(m_iLastGetGoldCount > 200)
        {
            m_iLastGetGoldCount = 200;
        }
        m_iLastGetGoldCount += _iTime;
        AddGold(m_iLastGetGoldCount);
    }
}

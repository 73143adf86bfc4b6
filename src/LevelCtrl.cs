/*
 * Keeps the player's cumulative experience and level in PlayerPrefs; after each game AddExpByGame
 * adds experience, raises the level once for each threshold the total passes, and returns how many
 * levels were gained.
 */
using UnityEngine;

public class LevelCtrl : SingletonObject<LevelCtrl>
{
    int m_iLastGetExp;
    /// <summary>
    /// Set only by AddExpByGame, so it and GetNeedExp reflect the last game.
    /// </summary>
    int m_iNextLevelExp;
    int m_iExp;
    int m_iLevel;
    int m_iLevelUp;
    public LevelCtrl()
    {
        m_iExp = PlayerPrefs.GetInt("Exp", 0);
        m_iLevel = PlayerPrefs.GetInt("Level", 1);
    }
    public int GetLastGetExp()
    {
        return m_iLastGetExp;
    }
    public int GetNextLevelExp()
    {
        return m_iNextLevelExp;
    }
    public int GetNeedExp()
    {
        return m_iNextLevelExp - m_iExp;
    }
    public int GetExp()
    {
        return m_iExp;
    }
    public int GetLevel()
    {
        return m_iLevel;
    }
    public int GetLevelUp()
    {
        return m_iLevelUp;
    }
    public int AddExpByGame(int _iScore, int _iTime)
    {
        m_iLevelUp = 0;
        // Level 1 with score 2500 and time 10 gains 25 + 10 + (int)1.05 = 36.
        m_iLastGetExp = _iScore / 100 + _iTime + (int)(1 + m_iLevel * 0.05f);
        Debug.Log("m_iLastGetExp : " + m_iLastGetExp.ToString() + "_iScore : " + _iScore.ToString() + "_iTime : " + _iTime.ToString());
        m_iExp += m_iLastGetExp;
        PlayerPrefs.SetInt("Exp", m_iExp);
        Debug.Log("m_iExp : " + m_iExp.ToString());
        m_iNextLevelExp =  GetNextLevelExp(m_iLevel + 1);
        Debug.Log("m_iNextLevelExp : " + m_iNextLevelExp.ToString() + "iLevel : " + (m_iLevel + 1).ToString());

        // Experience is not reduced on level up; thresholds are running totals, so one game can
        // pass several.
        while(m_iExp >= m_iNextLevelExp)
        {
            m_iLevel ++;
            m_iLevelUp ++;
            m_iNextLevelExp = GetNextLevelExp(m_iLevel + 1);
            Debug.Log("m_iNextLevelExp : " + m_iNextLevelExp.ToString() + "iLevel : " + (m_iLevel + 1).ToString());
        }

        PlayerPrefs.SetInt("Level", m_iLevel);

        return m_iLevelUp;
    }

    int GetNextLevelExp(int _iLevel)
    {
        // The total needed to reach level L is (L * L + 49) * 4 * L: 424 for level 2, 696 for
        // level 3.
        return (_iLevel * _iLevel + 49) * 4 * _iLevel;
    }
}

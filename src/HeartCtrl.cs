/*
 * Tracks play hearts: free hearts refill one per HeartTime minutes up to MaxHeartCount, while paid
 * hearts are counted separately and spent first. The constructor credits time passed since the
 * saved timestamp, Update counts down to the next heart and builds the label texts, and both save
 * count and timestamp to PlayerPrefs. Each play costs 10 hearts.
 */
using System;
using UnityEngine;

public class HeartCtrl : SingletonObject<HeartCtrl>
{
    public int m_iHeartCount;
    public int m_iRmbHeartCount;
    TimeSpan m_kHeartTime;
    TimeSpan m_kCurTime;
    float m_fLeftHeartTime;

    public int HeartTime = 1;
    public int MaxHeartCount = 50;

    public string HeartLabelText;
    public string TimeLabelText;
    public HeartCtrl()
    {
        m_iHeartCount = PlayerPrefs.GetInt("HeartCount", MaxHeartCount);
        m_iRmbHeartCount = PlayerPrefs.GetInt("RmbHeartCount", 0);

        string str = PlayerPrefs.GetString("TimeString", "Empty");
        if(str == "Empty")
        {
            m_kHeartTime = new TimeSpan(DateTime.Now.Ticks);
        }
        else
        {
            long lvalue = System.Convert.ToInt64(PlayerPrefs.GetString("TimeString"));
            m_kHeartTime = new TimeSpan(DateTime.FromBinary(lvalue).Ticks);
        }
        m_kCurTime = new TimeSpan(DateTime.Now.Ticks);

        // An hour or more away refills fully; otherwise each whole minute grants one heart. Trace:
        // 30 hearts and 7 min 20 s away give 37 hearts and (1 - 0) * 60 - 20 = 40 s to the next.
        TimeSpan kSpan = m_kCurTime.Subtract(m_kHeartTime);
        if(0 < kSpan.Hours || 0 < kSpan.Days)
        {
            m_iHeartCount = MaxHeartCount;
            m_fLeftHeartTime = 0;
        }
        else
        {
            m_iHeartCount += kSpan.Minutes /HeartTime;
            if(m_iHeartCount >= MaxHeartCount)
            {
                m_iHeartCount = MaxHeartCount;
                m_fLeftHeartTime = 0;
            }
            else
            {
                m_fLeftHeartTime = (HeartTime - kSpan.Minutes % HeartTime) * 60;
                m_fLeftHeartTime -= kSpan.Seconds;
            }
        }
        PlayerPrefs.SetInt("HeartCount", m_iHeartCount);
        PlayerPrefs.SetString("TimeString", DateTime.Now.ToBinary().ToString());
    }
    public override void Update()
    {
        m_fLeftHeartTime -= Time.deltaTime;

        if(m_fLeftHeartTime <= 0)
        {
            m_iHeartCount++;
            // At the cap the countdown stays at zero, so this branch runs every frame and keeps
            // the count clamped at MaxHeartCount.
            if(m_iHeartCount > MaxHeartCount)
            {
                m_iHeartCount = MaxHeartCount;
                m_fLeftHeartTime = 0;
            }
            else
            {
                m_fLeftHeartTime = HeartTime * 60;
            }
            
            PlayerPrefs.SetInt("HeartCount", m_iHeartCount);
            PlayerPrefs.SetString("TimeString", DateTime.Now.ToBinary().ToString());

            TimeLabelText = string.Format("{0:D2}:{1:D2}", 0, 0);
        }
        else
        {
            // Minutes and seconds, so 90.5 seconds shows as 01:30.
            int iTime = (int)m_fLeftHeartTime;
            int min = iTime / 60;
            int sec = iTime % 60;

            TimeLabelText = string.Format("{0:D2}:{1:D2}", min, sec);
        }

        HeartLabelText = m_iHeartCount.ToString();
    }

    public bool UseHeart()
    {
        // Paid hearts are used first whenever there are 10 or more.
        if (m_iRmbHeartCount >= 10)
        {
            m_iRmbHeartCount -= 10;
            PlayerPrefs.SetInt("RmbHeartCount", m_iRmbHeartCount);
        }
        else
        {
            // At the cap the countdown was held at zero, so a full refill period restarts when
            // hearts first drop below it.
            if(m_iHeartCount == MaxHeartCount)
            {
                m_fLeftHeartTime = HeartTime * 60;
            }
            m_iHeartCount -= 10;
            if (m_iHeartCount < 0)
            {
                m_iHeartCount += 10;
                // With fewer than 10 free hearts the count is restored and the play refused.
                return false;
            }

            PlayerPrefs.SetInt("HeartCount", m_iHeartCount);
        }

        return true;
    }
    public bool AddHeart(int _iCount)
    {
        int iReduce = 0;

        if (m_iHeartCount < MaxHeartCount)
        {
            if(MaxHeartCount - m_iHeartCount >= _iCount)
            {
                m_iHeartCount += _iCount;
            }
            else
            {
                // The free space is rounded down to tens and the rest goes to paid hearts: with 35
                // hearts, adding 30 gives 50 free and 30 - 10 = 20 paid.
                iReduce = _iCount - (MaxHeartCount - m_iHeartCount) / 10 * 10;
                m_iHeartCount = MaxHeartCount;
            }

            PlayerPrefs.SetInt("HeartCount", m_iHeartCount);
        }
        else
        {
            // At the cap every added heart becomes a paid heart.
            iReduce = _iCount;
        }

        m_iRmbHeartCount += iReduce;
        PlayerPrefs.SetInt("RmbHeartCount", m_iRmbHeartCount);

        return true;
    }
}

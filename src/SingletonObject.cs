/*
 * Per-type singleton created by reflection on first request, which needs a public parameterless
 * constructor. Creating it also registers it with GameSystem through GameModule.
 */
using System;
using UnityEngine;

public class SingletonObject<T> : GameModule
{
    static T m_Singleton;

    protected SingletonObject()
    {
    }

    public static T GetInstance()
    {
        if (null == m_Singleton)
        {
            m_Singleton = (T)Activator.CreateInstance(typeof(T));
        }

        return m_Singleton;
    }

    public static T GetInst()
    {
        return SingletonObject<T>.GetInstance();
    }
}

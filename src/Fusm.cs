/*
 * Fuzzy state machine in which any number of states can be active at once. On each Execute, every
 * state reports an activation value through its delegate. States above zero are recorded as active
 * and executed, and the rest get OnExit. IsStateActive answers from the set computed by the last
 * Execute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class FusmManager
{
    List<FusmState> m_lStates; // 当前状态集合
    List<FusmState> m_lActivedStates; // 当前激活的状态集合

    public FusmManager()
    {
        m_lStates = new List<FusmState>();
        m_lActivedStates = new List<FusmState>();
    }

    public void Execute()
    {
        if (0 == m_lStates.Count)
        {
            return;
        }

        m_lActivedStates.Clear(); // 清空上次激活状态集合

        List<FusmState> lNeedExitStates = new List<FusmState>();

        foreach (FusmState kState in m_lStates)
        {
            float fActivation = kState.OnCalculateActivation();

            // Zero or negative activation counts as inactive. A state without a
            // CalculateActivation delegate reports 0, so it is never executed. An inactive state
            // gets OnExit on every Execute, not only when it stops being active.
            if (0 < fActivation)
            {
                m_lActivedStates.Add(kState);
            }
            else//不激活的状态需要退出
            {
                lNeedExitStates.Add(kState);
            }
        }

        // All exits run before any execute, so an active state's Execute callback runs after this
        // tick's exits.
        foreach (FusmState kState in lNeedExitStates)
        {
            kState.OnExit();
        }

        foreach (FusmState kState in m_lActivedStates)
        {
            kState.OnExecute();
        }
    }

    public void AddState(FusmState _kState)
    {
        m_lStates.Add(_kState);
    }

    public bool IsStateActive(FusmState _kState)
    {
        return m_lActivedStates.Contains(_kState);
    }
}

public class FusmState
{
    public delegate void FusmEnter();
    public FusmEnter Enter;//进入状态回调函数

    public delegate void FusmExit();
    public FusmExit Exit;//退出状态回调函数

    public delegate void FusmExecute();
    public FusmExecute Execute; // 执行状态回调函数

    public delegate float FusmCalculateActivation();
    public FusmCalculateActivation CalculateActivation;//计算状态兴奋程度
    float m_fActivationLevel;

    public FusmState()
    {

    }

    public virtual void OnEnter()
    {
        if (null != Enter)
            Enter();
    }

    public virtual void OnExit()
    {
        if (null != Exit)
            Exit();
    }
    public virtual void OnExecute()
    {
        if (null != Execute)
            Execute();
    }

    public virtual float OnCalculateActivation()
    {
        if (null != CalculateActivation)
            return CalculateActivation();
        return 0.0f;
    }

    public void CheckLowerBound(float _fLowerBound) // 如果小于最小阈值，则赋值为最小阈值
    {
        if (m_fActivationLevel < _fLowerBound)
        {
            m_fActivationLevel = _fLowerBound;
        }
    }

    public void CheckUpperBound(float _fUpperBound) // 如果大于最大阈值，则赋值为最大阈值
    {
        if (m_fActivationLevel > _fUpperBound)
        {
            m_fActivationLevel = _fUpperBound;
        }
    }

    /// <summary>
    /// Clamps the stored level into the range, lower bound first. With bounds 0 and 1, a level of
    /// 1.5 becomes 1 and -0.2 becomes 0.
    /// </summary>
    public void CheckBounds(float _fLowerBound, float _fUpperBound)
    {
        CheckLowerBound(_fLowerBound);
        CheckUpperBound(_fUpperBound);
    }
}

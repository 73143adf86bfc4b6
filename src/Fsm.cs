/*
 * Event-driven finite state machine in which FsmManager holds a current state, a previous state
 * and a map from each event to its candidate transitions. The constructor enters the initial
 * state, and callers then forward per-frame OnExecute and OnGui. OnEvent moves to the next state
 * of the first transition that leaves the current one. FsmState and FsmTrans run optional
 * delegates, and every state change exits the old state before entering the new one.
 */
using System.Collections.Generic;
using UnityEngine;


public class FsmManager
{
    FsmState m_kCurState;
    /// <summary>
    /// Previous state for OnGoBack. It equals the current state after SetState, so OnGoBack does
    /// nothing until an event transition happens.
    /// </summary>
    FsmState m_kLastState;
    Dictionary<FsmEvent, List<FsmTrans>> m_hEventTransMap;

    string m_bLogName;

    public FsmManager(FsmState _kState, bool _bLog)
    {
        // Frame 1 is the code constructing the manager. Its file name and location become a prefix
        // for every OnEnter log line, and a null prefix turns logging off.
        if (_bLog)
        {
            System.Diagnostics.StackFrame _kSF = new System.Diagnostics.StackFrame(1, true);
            System.Reflection.MethodBase mb = _kSF.GetMethod();
            string sFileName = _kSF.GetFileName();
            int iFileLine = _kSF.GetFileLineNumber();

            m_bLogName = System.IO.Path.GetFileNameWithoutExtension(sFileName);
            m_bLogName = m_bLogName + "->Fun:" + mb.ToString() + " File:" + sFileName + " Num:" + iFileLine.ToString();
        }

        m_hEventTransMap = new Dictionary<FsmEvent, List<FsmTrans>>();

        if (null == m_hEventTransMap)
        {
            Debug.Log("m_hEventTransMap Error");
        }

        SetState(_kState);
    }

    public void SetState(FsmState _kState)
    {
        if (null != m_kCurState)
        {
            m_kCurState.OnExit();
        }

        m_kCurState = _kState;

        if (null == m_kCurState)
        {
            Debug.Log("m_kCurrnetState Error");
        }

        m_kCurState.OnEnter();

        if (null != m_bLogName)
        {
            Debug.Log("OnEnter : " + m_bLogName + m_kCurState.InstanceName + "[" + Time.time + "]");
        }

        m_kLastState = m_kCurState;
    }

    public void OnExecute()
    {
        m_kCurState.OnExecute();
    }

    public void OnGui()
    {
        m_kCurState.OnGui();
    }

    public void OnEvent(FsmEvent _kEvent)
    {
        List<FsmTrans> lTrans = null;

        // Transitions are tried in the order AddTrans added them, and only the first whose source
        // is the current state fires. With two transitions from state A on the same event, only
        // the earlier one is used. Events with no matching transition are ignored.
        if (m_hEventTransMap.TryGetValue(_kEvent,out lTrans))
        {
            foreach (FsmTrans kTrans in lTrans)
            {
                if (kTrans.ThisState == m_kCurState)
                {
                    // The order is exit the old state, run the transition operation, then enter
                    // the new state, so the operation runs between the two callbacks.
                    m_kCurState.OnExit();

                    kTrans.OnOperation();

                    m_kLastState = m_kCurState;

                    m_kCurState = kTrans.NextState;

                    m_kCurState.OnEnter();

                    if (null != m_bLogName)
                    {
                        Debug.Log("OnEnter : " + m_bLogName + m_kCurState.InstanceName + "[" + Time.time + "]");
                    }
                    break;
                }
            }
        }
    }

    public void OnGoBack()
    {
        // Swapping current and previous means two calls in a row return to the starting point. For
        // example, after A moves to B by an event, OnGoBack gives A and a second OnGoBack gives B
        // again.
        if (m_kCurState != m_kLastState)
        {
            m_kCurState.OnExit();

            FsmState tmp = m_kCurState;

            m_kCurState = m_kLastState;

            m_kLastState = tmp;

            m_kCurState.OnEnter();

            if (null != m_bLogName)
            {
                Debug.Log("OnEnter : " + m_bLogName + m_kCurState.InstanceName + "[" + Time.time + "]");
            }
        }
    }

    /// <summary>
    /// Several transitions may share an event, and the list for an event is created on its first
    /// use.
    /// </summary>
    public void AddTrans(FsmEvent _kEvent, FsmTrans _kTrans) 
    {
        List<FsmTrans> lTrans = null;

        if (!m_hEventTransMap.TryGetValue(_kEvent,out lTrans))
        {
            lTrans = new List<FsmTrans>();
            m_hEventTransMap.Add(_kEvent, lTrans);
        }

        lTrans.Add(_kTrans);
    }

    public bool IsStateActive(FsmState _kState)
    {
        if (m_kCurState==_kState)
        {
            return true;
        }
        return false;
    }
}

/// <summary>
/// State whose four lifecycle hooks call the matching delegate when one is set. Subclasses can
/// override the hooks.
/// </summary>
public class FsmState
{
    public delegate void FsmEnter();
    public FsmEnter Enter;

    public delegate void FsmExit();
    public FsmExit Exit;

    public delegate void FsmExecute();
    public FsmExecute Execute;

    public delegate void FsmGui();
    public FsmGui Gui;

    string m_sInstanceName;

    public FsmState(string _sInstanceName)
    {
        m_sInstanceName = _sInstanceName;
    }

    public string InstanceName
    {
        get { return m_sInstanceName; }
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

    public virtual void OnGui()
    {
        if (null != Gui)
            Gui();
    }    
}

/// <summary>
/// Transition from ThisState to NextState with an optional operation that runs during the switch.
/// </summary>
public class FsmTrans
{
    public FsmState ThisState;
    public FsmState NextState;

    public delegate void FsmOperation();
    public FsmOperation Operation;

    public FsmTrans(FsmState _kThisState,FsmState _kNextState,FsmOperation _kOperation)
    {
        ThisState = _kThisState;
        NextState = _kNextState;
        Operation = _kOperation;
    }

    public FsmTrans(FsmState _kThisState,FsmState _kNextState) : this(_kThisState, _kNextState, null)
    {
    }

    public virtual void OnOperation()
    {
        if (null!=Operation)
            Operation();
    }
}

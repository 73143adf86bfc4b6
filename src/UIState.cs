/*
 * FSM state that owns a UI panel, showing it on enter and hiding it on exit.
 */
using UnityEngine;

public class UIState : FsmState
{
    GameObject m_kPanel;

    public UIState(string _sInstanceName,GameObject _kPanel)
        : base(_sInstanceName)
    {
        DebugUtils.Assert(null != _kPanel);
        m_kPanel = _kPanel;
    }

    //---------------------------------------------
    // 属性
    //---------------------------------------------

    public GameObject Panel
    {
        get
        {
            return m_kPanel;
        }
    }

    //---------------------------------------------
    // FSM 生命周期
    //---------------------------------------------
    public override void OnEnter()
    {
        // The panel is shown before the Enter callback and hidden after the Exit callback, so both
        // callbacks run while it is visible.
        if (null != m_kPanel)
        {
            m_kPanel.SetActive(true);
        }

        base.OnEnter();
    }

    public override void OnExit()
    {
        base.OnExit();

        if (null != m_kPanel)
        {
            m_kPanel.SetActive(false);
        }
    }
}

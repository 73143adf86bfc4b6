/*
 * Manages one yes/no message box found in the scene under a fixed UI path, keyed as "2Button" in
 * parallel dictionaries of box, buttons and button labels. Add2Button must run first: it creates
 * the dictionaries, looks up the objects, installs a hide-on-click handler on both buttons and
 * leaves the box hidden. Show2Button then reveals the box, sets the button captions and swaps in
 * the caller's click delegates, removing those of the previous call.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogBoxCtrl : SingletonObject<DialogBoxCtrl>
{
    public delegate void VoidDelegate(GameObject go);
    /// <summary>
    /// Each dictionary is keyed by box type; only "2Button" is used, and all five dictionaries are
    /// created together on the first Add2Button call.
    /// </summary>
    Dictionary<string, GameObject> m_kMessageBoxs = null;
    Dictionary<string, GameObject> m_kMessageBoxButton1s = null;
    Dictionary<string, GameObject> m_kMessageBoxButton2s = null;
    Dictionary<string, UILabel> m_kMessageBoxLabel1s = null;
    Dictionary<string, UILabel> m_kMessageBoxLabel2s = null;
    /// <summary>
    /// The caller delegates last added to each button, kept so the next Show2Button can subtract
    /// them before adding new ones.
    /// </summary>
    UIEventListener.VoidDelegate m_kDlgButton1 = null;
    UIEventListener.VoidDelegate m_kDlgButton2 = null;

    string DialogBoxPath = "UI Root (2D)/Camera/DialogBox";
    public DialogBoxCtrl()
    {

    }

    public bool Add2Button()
    {
        string sType = "2Button";
        if (null == m_kMessageBoxs)
        {
            m_kMessageBoxs = new Dictionary<string, GameObject>();
            m_kMessageBoxButton1s = new Dictionary<string, GameObject>();
            m_kMessageBoxButton2s = new Dictionary<string, GameObject>();
            m_kMessageBoxLabel1s = new Dictionary<string, UILabel>();
            m_kMessageBoxLabel2s = new Dictionary<string, UILabel>();
        }

        // Children are made active first because GameObject.Find only returns active objects; the
        // box itself is hidden again at the end.
        Utility.SetChildrenActive(GameObject.Find(DialogBoxPath), true);

        m_kMessageBoxs[sType] = GameObject.Find(DialogBoxPath + "/MessageBoxYesNo");
        DebugUtils.Assert(null != m_kMessageBoxs[sType]);
        // Lookups below run only when the box exists; a missing button or label trips an assert
        // but the method still returns true.
        if (null != m_kMessageBoxs[sType])
        {
            m_kMessageBoxButton1s[sType] = GameObject.Find(DialogBoxPath + "/MessageBoxYesNo/Anchor/Yes");
            DebugUtils.Assert(null != m_kMessageBoxButton1s[sType]);
            if(null != m_kMessageBoxButton1s[sType])
            {
                // Assigning with = replaces any earlier onClick handler, so calling Add2Button
                // again leaves one hide handler per button rather than stacking them.
                UIEventListener.Get(m_kMessageBoxButton1s[sType]).onClick = delegate(GameObject go)
                {
                    m_kMessageBoxs[sType].SetActive(false);
                };
            }

            m_kMessageBoxButton2s[sType] = GameObject.Find(DialogBoxPath + "/MessageBoxYesNo/Anchor/No");
            DebugUtils.Assert(null != m_kMessageBoxButton2s[sType]);
            if (null != m_kMessageBoxButton2s[sType])
            {
                UIEventListener.Get(m_kMessageBoxButton2s[sType]).onClick = delegate(GameObject go)
                {
                    m_kMessageBoxs[sType].SetActive(false);
                };
            }

            GameObject jelbo = GameObject.Find(DialogBoxPath + "/MessageBoxYesNo/Anchor/Yes/Label");
            if (null != jelbo)
            {
                m_kMessageBoxLabel1s[sType] = jelbo.GetComponent<UILabel>();
                DebugUtils.Assert(null != m_kMessageBoxLabel1s[sType]);
            }

            jelbo = GameObject.Find(DialogBoxPath + "/MessageBoxYesNo/Anchor/No/Label");
            if (null != jelbo)
            {
                m_kMessageBoxLabel2s[sType] = jelbo.GetComponent<UILabel>();
                DebugUtils.Assert(null != m_kMessageBoxLabel2s[sType]);
            }

            m_kMessageBoxs[sType].SetActive(false);

            return true;
        }

        return false;
    }

    /// <summary>
    /// A null label keeps the current text and a null delegate adds nothing. Each call takes off the
    /// delegates of the call before; the base handler hides the box on either button.
    /// </summary>
    public void Show2Button(string sButton1, string sButton2, UIEventListener.VoidDelegate dlgButton1, UIEventListener.VoidDelegate dlgButton2)
    {
        string sType = "2Button";
        if (null != m_kMessageBoxs[sType])
        {
            m_kMessageBoxs[sType].SetActive(true);
            if (null != sButton1)
            {
                m_kMessageBoxLabel1s[sType].text = sButton1;
            }

            // Removing the stored delegate does nothing when it is null, as on the first call.
            UIEventListener.Get(m_kMessageBoxButton1s[sType]).onClick -= m_kDlgButton1;
            m_kDlgButton1 = dlgButton1;
            if (null != dlgButton1)
            {
                UIEventListener.Get(m_kMessageBoxButton1s[sType]).onClick += dlgButton1;
            }

            if (null != sButton2)
            {
                m_kMessageBoxLabel2s[sType].text = sButton2;
            }

            UIEventListener.Get(m_kMessageBoxButton2s[sType]).onClick -= m_kDlgButton2;
            m_kDlgButton2 = dlgButton2;
            if (null != dlgButton2)
            {
                UIEventListener.Get(m_kMessageBoxButton2s[sType]).onClick += dlgButton2;
            }
        }
    }
}

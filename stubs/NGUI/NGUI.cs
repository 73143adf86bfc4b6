// Stand-ins for NGUI's UILabel, UIPanel, UIEventListener and NGUITools (global namespace, as in
// NGUI): labels keep text, panels mark a screen, and a listener's click calls onClick.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}

public class UIPanel : MonoBehaviour
{
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    /// The object's listener, added where it is missing.
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener kListener = go.GetComponent<UIEventListener>();
        return null != kListener ? kListener : go.AddComponent<UIEventListener>();
    }

    /// A click on the button, as NGUI passes one on.
    public void Click()
    {
        if (null != onClick)
        {
            onClick(gameObject);
        }
    }
}

public static class NGUITools
{
    /// Null is ignored.
    public static void SetActive(GameObject go, bool state)
    {
        if (null != go)
        {
            go.SetActive(state);
        }
    }
}

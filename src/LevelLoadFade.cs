/*
 * Fades the screen to a colour, loads a level, then fades back. FadeAndLoadLevel creates the
 * object, marks it to survive the load and sets its fields. Update advances the clock, sets the
 * alpha and switches from fade-out to fade-in at the load. OnGUI draws the full-screen texture
 * tinted with the current alpha.
 */
using UnityEngine;

/// <summary>
/// Covers the screen in one colour, growing opaque over the fade-out time, then loads the level,
/// clears over the fade-in time, and destroys itself. Kept across the load.
/// </summary>
public class LevelLoadFade : MonoBehaviour
{
    string m_sLevel;
    Color m_kColor;
    float m_fFadeOutTime;
    float m_fFadeInTime;
    float m_fTime;
    float m_fAlpha;
    bool m_bLoaded;
    Texture2D m_kTexture = new Texture2D(1, 1);

    public static void FadeAndLoadLevel(string _sLevel, Color _kColor, float _fFadeOutTime, float _fFadeInTime)
    {
        GameObject kObject = new GameObject("LevelLoadFade");
        // Without this the load would destroy the fade before its fade-in.
        DontDestroyOnLoad(kObject);
        LevelLoadFade kFade = kObject.AddComponent<LevelLoadFade>();
        kFade.m_sLevel = _sLevel;
        kFade.m_kColor = _kColor;
        kFade.m_fFadeOutTime = _fFadeOutTime;
        kFade.m_fFadeInTime = _fFadeInTime;
    }

    void Update()
    {
        m_fTime += Time.deltaTime;
        if (!m_bLoaded)
        {
            // With fade-out 0.5 and frames of 0.02, alpha rises 0.04 a frame and the level loads
            // on the 25th frame. A zero or negative time loads on the first Update.
            m_fAlpha = m_fFadeOutTime > 0 ? Mathf.Clamp01(m_fTime / m_fFadeOutTime) : 1f;
            if (m_fTime >= m_fFadeOutTime)
            {
                m_bLoaded = true;
                // Restarting the clock makes the fade-in count from the load.
                m_fTime = 0;
                Application.LoadLevel(m_sLevel);
            }
        }
        else
        {
            m_fAlpha = m_fFadeInTime > 0 ? 1f - Mathf.Clamp01(m_fTime / m_fFadeInTime) : 0f;
            if (m_fTime >= m_fFadeInTime)
            {
                Destroy(gameObject);
            }
        }
    }

    void OnGUI()
    {
        GUI.color = new Color(m_kColor.r, m_kColor.g, m_kColor.b, m_fAlpha);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_kTexture);
        GUI.color = Color.white;
    }
}

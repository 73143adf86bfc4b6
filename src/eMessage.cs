using UnityEngine;

/// <summary>
/// Messages queued through MessageManager.
/// </summary>
public enum eMessage
{
    MSG_MAINMENU,
    MSG_RESTART,
    MSG_GAMEOVER,
    MSG_PAUSE,
}

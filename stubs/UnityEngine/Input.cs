// Stand-in for UnityEngine's Input, KeyCode, Touch and TouchPhase. A host passes a mouse release or
// a key press on; the scripts see it during the next frame, and then it is gone. There are no touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool s_bMouseUp;
        static List<KeyCode> s_lKeys = new List<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch GetTouch(int _iIndex)
        {
            throw new ArgumentOutOfRangeException("_iIndex", "no touches");
        }

        public static bool GetMouseButtonUp(int _iButton)
        {
            return 0 == _iButton && s_bMouseUp;
        }

        public static bool GetKeyDown(KeyCode _eKey)
        {
            return s_lKeys.Contains(_eKey);
        }

        /// The left button is released at screen point (x, y) in the next frame.
        public static void Click(float _x, float _y)
        {
            s_bMouseUp = true;
            mousePosition = new Vector3(_x, _y, 0);
        }

        public static void Press(KeyCode _eKey)
        {
            s_lKeys.Add(_eKey);
        }

        internal static void EndFrame()
        {
            s_bMouseUp = false;
            s_lKeys.Clear();
        }
    }
}

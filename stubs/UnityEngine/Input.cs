// Stand-in for the Unity engine's Input: the host feeds touches and key presses for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Input
    {
        static readonly List<Touch> s_Touches = new List<Touch>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static int touchCount
        {
            get { return s_Touches.Count; }
        }

        public static Touch[] touches
        {
            get { return s_Touches.ToArray(); }
        }

        /// <summary>
        /// A fed key is down for the frame it was fed in, and held only in that frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        /// <summary>
        /// The default axes: "Horizontal" (left/right arrows, A/D) and "Vertical" (up/down arrows, W/S).
        /// </summary>
        public static bool GetButtonDown(string buttonName)
        {
            return GetAxisRaw(buttonName) != 0f;
        }

        public static float GetAxis(string axisName)
        {
            return GetAxisRaw(axisName);
        }

        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal")
                return Axis(KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D);
            if (axisName == "Vertical")
                return Axis(KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W);
            return 0f;
        }

        static float Axis(KeyCode negative, KeyCode negativeAlt, KeyCode positive, KeyCode positiveAlt)
        {
            float value = 0f;
            if (GetKey(negative) || GetKey(negativeAlt))
                value -= 1f;
            if (GetKey(positive) || GetKey(positiveAlt))
                value += 1f;
            return value;
        }

        /// <summary>
        /// Host feed: the touches of the coming frame.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches.Clear();
            s_Touches.AddRange(touches);
        }

        /// <summary>
        /// Host feed: a key pressed in the coming frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            s_KeysDown.Add(key);
        }

        internal static void EndFrame()
        {
            s_Touches.Clear();
            s_KeysDown.Clear();
        }
    }
}

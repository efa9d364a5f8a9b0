// Stand-in for UnityEngine.Input (Unity cannot run here): the pointer, touches, scroll wheel and keys that the
// host sets between frames. What the host sets counts from the next frame; "down this frame" answers, the
// scroll and the touches' movement hold for that frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Input
    {
        private static Vector3 pointer;
        private static bool held;
        private static int downFrame = -1;
        private static int upFrame = -1;
        private static Touch[] fingers = new Touch[0];
        private static int touchFrame = -1;
        private static float scroll;
        private static int scrollFrame = -1;
        private static readonly Dictionary<KeyCode, int> keyFrames = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition
        {
            get { return pointer; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && downFrame == Engine.FrameCount;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && upFrame == Engine.FrameCount;
        }

        public static Touch[] touches
        {
            get
            {
                Touch[] copy = (Touch[])fingers.Clone();
                if (touchFrame != Engine.FrameCount)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy[i].deltaPosition = Vector2.zero;
                    }
                }
                return copy;
            }
        }

        public static int touchCount
        {
            get { return fingers.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        /// <summary>"Mouse ScrollWheel" is the wheel the host turned for this frame; other axes rest at 0.</summary>
        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse ScrollWheel" && scrollFrame == Engine.FrameCount ? scroll : 0f;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return keyFrames.TryGetValue(key, out frame) && frame == Engine.FrameCount;
        }

        /// <summary>Host: where the pointer is and whether the (left) button is held, from the next frame on.
        /// Going down and up again before a frame makes a press and a release in that one frame.</summary>
        public static void SetMouse(Vector3 position, bool down)
        {
            pointer = new Vector3(position.x, position.y, 0f);
            if (down && !held)
            {
                downFrame = Engine.FrameCount + 1;
            }
            if (!down && held)
            {
                upFrame = Engine.FrameCount + 1;
            }
            held = down;
        }

        /// <summary>Host: the fingers on the screen from the next frame on (none lifts them all); their
        /// deltaPosition counts for that frame only.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            fingers = touches == null ? new Touch[0] : (Touch[])touches.Clone();
            touchFrame = Engine.FrameCount + 1;
        }

        /// <summary>Host: turns the scroll wheel for the next frame.</summary>
        public static void SetScroll(float amount)
        {
            int next = Engine.FrameCount + 1;
            scroll = scrollFrame == next ? scroll + amount : amount;
            scrollFrame = next;
        }

        /// <summary>Host: presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keyFrames[key] = Engine.FrameCount + 1;
        }

        internal static void Reset()
        {
            pointer = Vector3.zero;
            held = false;
            downFrame = upFrame = touchFrame = scrollFrame = -1;
            fingers = new Touch[0];
            scroll = 0f;
            keyFrames.Clear();
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }
}

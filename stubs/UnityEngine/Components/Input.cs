// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode: no device is read, the host and the tests feed the state through Input's setters.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None = 0,
        K = 107
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly List<Touch> currentTouches = new List<Touch>();
        private static readonly Dictionary<KeyCode, int> keyDownFrames = new Dictionary<KeyCode, int>();
        private static Vector3 pointer;
        private static bool mouseAttached = true;

        public static Vector3 mousePosition
        {
            get { return pointer; }
        }

        public static bool mousePresent
        {
            get { return mouseAttached; }
        }

        public static bool multiTouchEnabled { get; set; } = true;

        public static int touchCount
        {
            get { return currentTouches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return currentTouches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return keyDownFrames.TryGetValue(key, out frame) && frame == Time.frameCount;
        }

        public static void SetMousePosition(Vector3 position)
        {
            pointer = position;
        }

        public static void SetMousePresent(bool present)
        {
            mouseAttached = present;
        }

        public static void SetTouches(params Touch[] touches)
        {
            currentTouches.Clear();
            if (touches != null)
            {
                currentTouches.AddRange(touches);
            }
        }

        public static void PressKey(KeyCode key)
        {
            keyDownFrames[key] = Time.frameCount + 1;
        }

        public static void ResetInput()
        {
            currentTouches.Clear();
            keyDownFrames.Clear();
            pointer = Vector3.zero;
            mouseAttached = true;
            multiTouchEnabled = true;
        }
    }
}

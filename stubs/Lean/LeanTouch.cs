// Stand-in for Lean Touch's LeanTouch, LeanFinger and LeanGesture: fingers follow UnityEngine.Input's touches frame by frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public int Index;
        public Vector2 StartScreenPosition;
        public Vector2 LastScreenPosition;
        public Vector2 ScreenPosition;
        public bool StartedOverGui;
        public float Age;
    }

    public static class LeanTouch
    {
        public const float TapThreshold = 0.2f;
        public const float TapMoveThreshold = 10f;

        private static readonly List<LeanFinger> fingers = new List<LeanFinger>();
        private static int updatedFrame = -1;

        public static event Action<LeanFinger> OnFingerTap;

        public static List<LeanFinger> GetFingers(bool ignoreStartedOverGui, int requiredFingerCount)
        {
            UpdateFingers();
            List<LeanFinger> result = new List<LeanFinger>();
            foreach (LeanFinger finger in fingers)
            {
                if (!ignoreStartedOverGui || !finger.StartedOverGui)
                {
                    result.Add(finger);
                }
            }
            if (requiredFingerCount > 0 && result.Count != requiredFingerCount)
            {
                return null;
            }
            return result;
        }

        private static void UpdateFingers()
        {
            if (updatedFrame == Time.frameCount)
            {
                return;
            }
            updatedFrame = Time.frameCount;
            List<LeanFinger> seen = new List<LeanFinger>();
            for (int i = 0; i < Input.touchCount; i++)
            {
                UnityEngine.Touch touch = Input.GetTouch(i);
                LeanFinger finger = fingers.Find(f => f.Index == touch.fingerId);
                if (finger == null)
                {
                    finger = new LeanFinger { Index = touch.fingerId, StartScreenPosition = touch.position, LastScreenPosition = touch.position, ScreenPosition = touch.position };
                    fingers.Add(finger);
                }
                else
                {
                    finger.LastScreenPosition = finger.ScreenPosition;
                    finger.ScreenPosition = touch.position;
                    finger.Age += Time.deltaTime;
                }
                seen.Add(finger);
            }
            foreach (LeanFinger finger in fingers.ToArray())
            {
                if (!seen.Contains(finger))
                {
                    fingers.Remove(finger);
                    if (finger.Age <= TapThreshold && (finger.ScreenPosition - finger.StartScreenPosition).magnitude <= TapMoveThreshold && OnFingerTap != null)
                    {
                        OnFingerTap(finger);
                    }
                }
            }
        }
    }

    public static class LeanGesture
    {
        public static Vector2 GetScreenCenter(List<LeanFinger> fingers)
        {
            Vector2 sum = Vector2.zero;
            foreach (LeanFinger finger in fingers)
            {
                sum += finger.ScreenPosition;
            }
            return fingers.Count > 0 ? sum / fingers.Count : sum;
        }

        public static Vector3 GetWorldDelta(List<LeanFinger> fingers, float distance, Camera camera)
        {
            Vector3 sum = Vector3.zero;
            foreach (LeanFinger finger in fingers)
            {
                Vector3 last = camera.ScreenToWorldPoint(new Vector3(finger.LastScreenPosition.x, finger.LastScreenPosition.y, distance));
                Vector3 now = camera.ScreenToWorldPoint(new Vector3(finger.ScreenPosition.x, finger.ScreenPosition.y, distance));
                sum += now - last;
            }
            return fingers.Count > 0 ? sum / fingers.Count : sum;
        }
    }
}

using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class PointyFinger : MonoBehaviour
{
    public Canvas Canvas;
    public RectTransform Hand;

    public float PathSpeed = 400f;

    private RectTransform target;
    private Vector3[] path;
    private bool loop;
    private int pathIndex;

    public class Factory
    {
        [SwitchBladeInject]
        private IInstantiator instantiator;

        public PointyFinger Create(Camera camera, RectTransform target, int layer)
        {
            var finger = instantiator.InstantiatePrefabResourceForComponent<PointyFinger>("Prefabs/UI/PointyFinger");
            OnCamera(finger, camera, layer);
            finger.target = target;
            finger.Follow();
            return finger;
        }

        public PointyFinger Create(Camera camera, List<RectTransform> targets, int layer)
        {
            var finger = Create(targets.ConvertAll(t => t.position).ToArray(), true);
            OnCamera(finger, camera, layer);
            return finger;
        }

        private static void OnCamera(PointyFinger finger, Camera camera, int layer)
        {
            finger.Canvas.renderMode = RenderMode.ScreenSpaceCamera;
            finger.Canvas.worldCamera = camera;
            finger.Canvas.sortingOrder = layer;
        }

        public PointyFinger Create(Vector3[] screenPositions, bool loop)
        {
            var finger = instantiator.InstantiatePrefabResourceForComponent<PointyFinger>("Prefabs/UI/PointyFinger");
            finger.path = screenPositions;
            finger.loop = loop;
            if (screenPositions.Length > 0)
            {
                finger.Hand.position = screenPositions[0];
            }
            return finger;
        }
    }

    public void OverrideRotationAndScale(float rotation, Vector3 scale)
    {
        Hand.localEulerAngles = new Vector3(0f, 0f, rotation);
        Hand.localScale = scale;
    }

    public void EndPointyFinger()
    {
        target = null;
        path = null;
        Destroy(gameObject);
    }

    private void LateUpdate()
    {
        Follow();
    }

    private void Follow()
    {
        if (target != null)
        {
            Hand.position = target.position;
        }
        else if (path != null && path.Length > 0)
        {
            Vector3 next = path[Mathf.Min(pathIndex + 1, path.Length - 1)];
            Hand.position = Vector3.MoveTowards(Hand.position, next, PathSpeed * Time.deltaTime);
            if (Hand.position == next)
            {
                pathIndex++;
                if (pathIndex >= path.Length - 1 && loop)
                {
                    pathIndex = 0;
                    Hand.position = path[0];
                }
            }
        }
    }
}

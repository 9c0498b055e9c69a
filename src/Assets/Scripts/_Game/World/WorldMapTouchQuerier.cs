/*
 * Casts a ray from the node camera through a screen point and returns where it hits the node
 * layout's scroll plane, or Vector3.zero when it misses.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public class MMMWorldMapTouchQuerier : MonoBehaviour, IWorldMapTouchQuerier
{
    [SwitchBladeInject]
    IWorldMapCameraSourceProvider cameraSourceProvider;

    [SwitchBladeInject]
    ProgressionMapArea nodeLayoutContainer;

    Vector3 IWorldMapTouchQuerier.GetScrollPlanePosition(Vector2 screenPos)
    {
        Plane plane = nodeLayoutContainer.GetWorldScrollPlane();

        Camera camera = cameraSourceProvider.NodeRawCamera;
        Ray ray = camera.ScreenPointToRay(screenPos);

        float distance;
        if (plane.Raycast(ray, out distance))
        {
            return ray.GetPoint(distance);
        }
        else
        {
            return Vector3.zero;
        }
    }
}

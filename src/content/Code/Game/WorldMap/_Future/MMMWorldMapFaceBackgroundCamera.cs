/*
 * Each LateUpdate, turns this object so its forward axis points opposite the raw planetary
 * camera's forward, facing that camera.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.WorldMap;
using UnityEngine;

public class MMMWorldMapFaceBackgroundCamera : MonoBehaviour
{
  [SwitchBladeInject]
  private IWorldMapCameraSourceProvider cameraSourceProvider;

  void LateUpdate()
  {
    transform.rotation = Quaternion.LookRotation(-cameraSourceProvider.PlanetaryRawCamera.transform.forward);
  }
}

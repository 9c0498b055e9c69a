/*
 * Holds settable references to the two planetary cameras and the node camera so that other code
 * can share them.
 */
using UnityEngine;
using DALRARA.SwitchBlade.CameraTools;

public class WorldMapCameraHandleProvider : IWorldMapCameraHandleProvider
{
    public WorldMapPlanetaryCamera PlanetaryCameraHandle { get; set; }
    public WorldMapPlanetaryCamera PlanetaryFocusCameraHandle { get; set; }

    public InteractiveCamera NodeCameraHandle { get; set; }
}

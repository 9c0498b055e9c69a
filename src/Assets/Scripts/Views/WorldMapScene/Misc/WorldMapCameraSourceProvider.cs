/*
 * Holds settable references to the UI, planetary and node cameras, plus the handler sources for
 * the planetary and node views.
 */
using UnityEngine;
using DALRARA.SwitchBlade.CameraTools;

public class WorldMapCameraSourceProvider : IWorldMapCameraSourceProvider
{
    public Camera UIRawCamera { get; set; }

    public Camera PlanetaryRawCamera { get; set; }
    public ICameraHandlerSource PlanetaryHandler { get; set; }

    public Camera NodeRawCamera { get; set; }
    public ICameraHandlerSource NodeHandler { get; set; }
}

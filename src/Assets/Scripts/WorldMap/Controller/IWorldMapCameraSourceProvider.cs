/*
 * Supplies the raw Unity cameras for the UI, planetary and node views, plus handler sources for
 * the planetary and node views.
 */
using DALRARA.SwitchBlade.CameraTools;
using UnityEngine;

public interface IWorldMapCameraSourceProvider
{
    Camera UIRawCamera { get; }

    Camera PlanetaryRawCamera { get; }

    ICameraHandlerSource PlanetaryHandler { get; }

    Camera NodeRawCamera { get; }

    ICameraHandlerSource NodeHandler { get; }
}

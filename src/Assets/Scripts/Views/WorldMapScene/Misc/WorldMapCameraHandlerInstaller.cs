/*
 * Binds the camera config found first in the parents, then binds the camera handler source chosen
 * by the serialized handler type.
 */
using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.CameraTools;

public class WorldMapCameraHandleInstaller : MonoInstaller<WorldMapCameraHandleInstaller>
{
    public enum WorldMapCameraHandlerType
    {
        Planetary,
        Nodes
    }

    [SwitchBladeInject]
    private IWorldMapCameraSourceProvider sourceProvider;

    [SerializeField]
    private WorldMapCameraHandlerType handlerType;

    public override void InstallBindings()
    {
        Container.Bind<ICameraConfig>().FromFirstComponentInParents();

        // Planetary is the default; only Nodes switches the binding to the node handler.
        ICameraHandlerSource source = sourceProvider.PlanetaryHandler;
        switch (handlerType)
        {
            case WorldMapCameraHandlerType.Nodes:
                source = sourceProvider.NodeHandler;
                break;
        }

        Container.Bind<ICameraHandlerSource>()
                .FromInstance(source);
    }
}

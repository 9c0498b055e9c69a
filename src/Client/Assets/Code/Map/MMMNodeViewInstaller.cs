/*
 * Binds the serialized node view. It also exposes the injected root world map action queue under
 * IPriorityActionQueue, so objects in this context enqueue onto that shared root queue.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class MMMNodeViewInstaller : MonoInstaller<MMMNodeViewInstaller>
{
    [SerializeField]
    private MMMNodeView nodeView;

    [SwitchBladeInject]
    private MMMWorldMapActionQueue rootActionQueue;

    public override void InstallBindings()
    {
        Container.Bind<MMMNodeView>().FromInstance(nodeView).AsSingle();
        Container.Bind<IPriorityActionQueue>().FromInstance(rootActionQueue);
    }
}

/*
 * Binds the serialized encounter view as the single MMMNodeViewEncounter in this container, so its
 * dependents can inject it.
 */
using UnityEngine;
using Zenject;

public class MMMNodeViewEncounterInstaller : MonoInstaller<MMMNodeViewEncounterInstaller>
{
    [SerializeField]
    private MMMNodeViewEncounter encounterView;

    public override void InstallBindings()
    {
        Container.Bind<MMMNodeViewEncounter>().FromInstance(encounterView).AsSingle();
    }
}

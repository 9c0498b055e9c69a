/*
 * Binds this encounter node's dependencies into its Zenject container. The injected configuration,
 * zone, view info and encounter data are re-bound as instances, a WorldMapNode component is added
 * to this GameObject, and the serialized encounter node is exposed under both its own type and
 * MMMMapNode.
 */
using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Debugging;
using DALRARA.SwitchBlade.WorldMap.UI;
using DALRARA.SwitchBlade.WorldMap;

public class MMMEncounterNodeInstaller : MonoInstaller<MMMEncounterNodeInstaller>
{
  [SwitchBladeInject]
  private WorldMapNode.WorldMapNodeConfiguration baseNodeConfig;
  [SwitchBladeInject]
  private WorldMapZoneScriptable zoneData;
  [SwitchBladeInject]
  private MMMMapNodeViewInfo nodeInfo;
  [SwitchBladeInject]
  private WorldMapNodeEncounterScriptable encounterData;

  [SerializeField]
  private MMMMapNodeEncounter encounterNode;

  public override void InstallBindings()
  {
    Container.Bind<WorldMapNode.WorldMapNodeConfiguration>().FromInstance(baseNodeConfig);
    Container.Bind<WorldMapZoneScriptable>().FromInstance(zoneData);
    Container.Bind<MMMMapNodeViewInfo>().FromInstance(nodeInfo);
    Container.Bind<WorldMapNodeEncounterScriptable>().FromInstance(encounterData);

    // NonLazy makes the container create the WorldMapNode component at install time rather than on
    // first request.
    Container.Bind<WorldMapNode>().FromNewComponentOn(gameObject).AsSingle().NonLazy();
    Container.Bind<MMMMapNodeEncounter>().FromInstance(encounterNode);

    Container.Bind<MMMMapNode>().FromInstance(encounterNode);
  }
}

/*
 * Zenject mono installer whose InstallBindings adds no bindings to its container.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.WorldMap;
using UnityEngine;
using Zenject;

public class MMMSimpleLockedNodeViewInstaller : MonoInstaller<MMMSimpleLockedNodeViewInstaller>
{
  public override void InstallBindings()
  {
  }
}

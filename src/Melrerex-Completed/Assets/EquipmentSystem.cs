/*
 * Instantiates a weapon art prefab inside a fresh sub-container in which the given
 * CombatEquipmentInstance is bound, so injection on the new object receives that instance. Each
 * call creates its own sub-container, keeping the bindings of separate equipment apart.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class EquipmentSystem : SwitchBladeInitializableBehaviour {

    [SwitchBladeInject]
    private IInstantiator instantiator;

    [SwitchBladeInject]
    private DiContainer diContainer;

    public CombatWeaponArt CreateEquipment(CombatEquipmentInstance combatEquipmentInstance, CombatWeaponArt weaponArtData ) {
        var container = diContainer.CreateSubContainer();
        container.Bind<CombatEquipmentInstance>().FromInstance(combatEquipmentInstance);


        return container.InstantiatePrefabForComponent<CombatWeaponArt>((weaponArtData).gameObject);
    }
}

/*
 * Gives the injected character controller a weapon while the component is enabled and builds
 * animation segments for it. OnEnable creates the equipment from the serialized weapon scriptable
 * through the EquipmentSystem and equips it. OnDisable destroys the weapon's game object and
 * clears the reference, so CombatWeapon is null until the next enable.
 */
using DALRARA.SwitchBlade;
using System;
using UnityEngine;
using Zenject;

/// <summary>
/// Equips a weapon when enabled, destroys the weapon when disabled
/// </summary>
public class EquipWeaponConfig : SwitchBladeInitializableBehaviour, ICombatWeaponProvider
{
    [SwitchBladeInject]
    private CharacterController characterController;

    [SwitchBladeInject]
    private EquipmentSystem equipmentSystem;

    [SwitchBladeInject]
    private CombatEquipmentInstance combatEquipmentInstance;

    [SwitchBladeInject]
    private IInstantiator instantiator;

    [SerializeField]
    private CombatWeaponScriptable combatWeaponScriptable;

    private CombatWeaponArt combatWeapon;
    public CombatWeaponArt CombatWeapon
    {
        get { return combatWeapon; }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        combatWeapon = equipmentSystem.CreateEquipment(combatEquipmentInstance,
            combatWeaponScriptable.GetCombatWeaponInformation());
        characterController.EquipWeapon(combatWeapon);
    }

    protected void OnDisable()
    {
        if (combatWeapon != null)
        {
            UnityEngine.Object.Destroy(combatWeapon.gameObject);
            combatWeapon = null;
        }
    }

    public IQueueSegment RequestWeaponAnimationSegment(WeaponAnimations animationName,
        bool FinishImmediately, QueueSegmentInfo queueSegmentInfo)
    {
        // The animation enum's name is wrapped in SetString and bound alongside this provider, the
        // finish flag and the segment info. The instantiator matches these by type to
        // WeaponAnimationSegment's constructor parameters.
        var animNameBinding = new SetString(animationName.ToString());
        object[] bindings =
        {
            this,
            animNameBinding,
            FinishImmediately,
            queueSegmentInfo
        };
        return instantiator.Instantiate<WeaponAnimationSegment>(bindings);
    }
}

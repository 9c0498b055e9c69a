/*
 * Shows a weapon in a focus panel: its localized description, a category icon for ability or
 * weapon, and a cost and damage tile taken from its board equipment. It exposes the weapon's star
 * rating through Current and raises OnTierUpdate each time it is configured. It rebuilds on the
 * weapon's onChange. The Factory pools panels and warms the pool with one panel.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class FocusPanelWeapon : FocusPanel, IStarTierProvider {
    /// <summary>
    /// Starts with an empty handler, so raising the event never fails for lack of subscribers.
    /// </summary>
    public event Action<int> OnTierUpdate = (a) => { };
    public TextMeshProUGUI weaponDescription;
    public Image categorySprite;
    public TextMeshProUGUI abilityCostText;

    public Image tileSprite;

    [SerializeField] private Sprite weaponSprite;
    [SerializeField] private Sprite abilitySprite;

    private SelectableWeaponWrapper weapon;
    private PoolingService pool;

    [SwitchBladeInject]
    private DamageTileMap damageMap;

    [SwitchBladeInject]
    MMMLocalizationHelper localizationHelper;

    /// <summary>
    /// Returns 1 when no weapon has been configured yet.
    /// </summary>
    public int Current {
        get {
            if (weapon == null) {
                return 1;
            }
            return weapon.StarRating;
        }
    }

    protected override void Initialized() {
        DestroyImmediate(gameObject.GetComponent<Canvas>());
    }

    public override void ConfigurePanel(ISelectableElement withElement) {
        if (weapon != null) {
            weapon.onChange -= RebuildPanel;
        }

        weapon = withElement as SelectableWeaponWrapper;
        RebuildPanel();
        weapon.onChange += RebuildPanel;
        // The tier is raised only here on configure, not when the weapon later changes.
        OnTierUpdate(weapon.StarRating);
    }

    private void RebuildPanel() {
        // The description key is the weapon's LocalizationID followed by "_description", looked up
        // in the content category.
        weaponDescription.text = localizationHelper.GetLocalizedString(weapon.LocalizationID + "_description", LocalizedTextCategory.content.ToString());

        var components = weapon.Equipment.GetBoardEquipments();

        switch (weapon.WeaponType) {
            case WeaponType.ability:
                categorySprite.sprite = abilitySprite;

                // Each equipment overwrites the cost text, so the last one wins. An empty list
                // leaves the text and sprite as they were. The tile sprite depends only on the
                // weapon's damage type.
                foreach (IBoardEquipment boardEquipment in components) {
                    abilityCostText.text = "x" + boardEquipment.Cost;
                    tileSprite.sprite = damageMap.GetTileSprite(weapon.DamageType);
                }
                break;

            case WeaponType.weapon:
                categorySprite.sprite = weaponSprite;
                foreach (IBoardEquipment boardEquipment in components) {
                    abilityCostText.text = "x" + boardEquipment.Cost;
                    tileSprite.sprite = damageMap.GetTileSprite(weapon.DamageType);
                }
                break;

            // Only the category icon is cleared here; the cost text and tile sprite keep their
            // previous values.
            default:
                categorySprite.sprite = null;
                break;
        }

    }

    public override void ReturnToPool() {
        base.ReturnToPool();
        weapon.onChange -= RebuildPanel;
        pool.Release(this);
    }

    public class Factory : IFactory<FocusComp, SelectableWeaponWrapper, FocusPanelWeapon> {
        private IInstantiator instantiator;
        private PoolingService pool;
        private Transform poolRoot;

        public Factory(PoolingService pool, IInstantiator instantiator,
            [TORRADORRoot("PoolGameplay_UI_Browser")] Transform poolRoot) {
            this.pool = pool;
            this.instantiator = instantiator;
            this.poolRoot = poolRoot;
            pool.Warm(Instantiate, 1);
        }

        public FocusPanelWeapon Instantiate() {
            var newFocus = instantiator.InstantiatePrefabResourceForComponent<FocusPanelWeapon>("Prefabs/UI/FocusPanelWeapon");
            newFocus.pool = pool;
            return newFocus;
        }

        public FocusPanelWeapon Create(FocusComp focusComp, SelectableWeaponWrapper param) {
            var panel = pool.Claim(Instantiate, poolRoot, Vector3.zero);
            panel.transform.SetParent(null, false);

            panel.RightSide.SetParent(focusComp.SecondaryFocusAreaRight, false);
            panel.RightSide.SetSiblingIndex(0);
            panel.RightSide.localScale = Vector3.one;

            panel.LeftSide.SetParent(focusComp.SecondaryFocusAreaLeft, false);
            panel.LeftSide.SetSiblingIndex(0);
            panel.LeftSide.localScale = Vector3.one;

            panel.CurrentFocusComp = focusComp;
            panel.ConfigurePanel(param);

            return panel;
        }
    }
}

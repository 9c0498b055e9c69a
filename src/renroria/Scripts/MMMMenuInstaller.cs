/*
 * Registers the menu scene's Zenject bindings: factories for panels, buttons, avatars and modals,
 * lookups resolved from the requesting object's parents, per-scene services created on new
 * GameObjects, and assets loaded from Resources. InstallBindings only records bindings; objects
 * are built when first resolved, except those marked NonLazy, which are created once the container
 * finishes installing. The navigation controller and Spine UI material come from this component's
 * fields, so they must be assigned in the scene.
 */
using Zenject;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.IAP;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Ads;
using UnityEngine.Rendering;

public class MMMMenuInstaller : MonoInstaller<MMMMenuInstaller>
{

    /// <summary>
    /// Bound below both without an identifier and with the "Game" identifier, so either kind of
    /// injection gets this same object.
    /// </summary>
    public PanelNavigationController PanelNavigationController;
    public Material DefaultSpineMaterialUI;
    public NavigablePanelScriptable shop;

    public override void InstallBindings()
    {
        // AsSingle gives one factory per container; only the BackButton and SelectionPanel
        // factories are NonLazy, so they are built at install end rather than on first request.
        Container.Bind<BackButton.Factory>().AsSingle().NonLazy();
        Container.Bind<SelectionPanel.Factory>().AsSingle().NonLazy();
        Container.Bind<InfoPanelCharacter.Factory>().AsSingle();
        Container.Bind<InfoPanelCrystal.Factory>().AsSingle();
        Container.Bind<InfoPanelWeapon.Factory>().AsSingle();
        Container.Bind<FocusPanelCharacter.Factory>().AsSingle();
        Container.Bind<FocusPanelCrystal.Factory>().AsSingle();
        Container.Bind<FocusPanelWeapon.Factory>().AsSingle();
        Container.Bind<FillableSlotAvatarTile.Factory>().AsSingle();
        Container.Bind<FillableSlotAvatarSpine.Factory>().AsSingle();
        Container.Bind<FillableSlotAvatarSprite.Factory>().AsSingle();
        Container.Bind<FillableSlotAvatarCrystal.Factory>().AsSingle();
        Container.Bind<UnlockPanel.Factory>().AsSingle();
        Container.Bind<ConfirmableCurrencyPurchaseButton.Factory>().AsSingle();
        Container.Bind<NavOverlay.Factory>().AsSingle();
        Container.Bind<RewardPanel.Factory>().AsSingle();
        Container.Bind<CoinRewardPanel.Factory>().AsSingle();
        Container.Bind<CreditsPanel.Factory>().AsSingle();
        Container.Bind<CodeRedeemPanel.Factory>().AsSingle();
        Container.Bind<SelectionButton.Factory>().AsSingle();
        Container.Bind<BreadcrumbPanel.Factory>().AsSingle();
        Container.Bind<ShopPanelFlow.Factory>().AsSingle();
        Container.Bind<VersusPanel.Factory>().AsSingle();
        Container.Bind<BattleResultPanel.Factory>().AsSingle();
        Container.Bind<TierRewardComp.Factory>().AsSingle();
        Container.Bind<MessageModal.Factory>().AsSingle();
        Container.Bind<SelectionButtonInfoCharacter.Factory>().AsSingle();
        Container.Bind<SelectionButtonInfoCrystal.Factory>().AsSingle();
        Container.Bind<SelectionButtonInfoWeapon.Factory>().AsSingle();
        Container.Bind<QuickplayPanel.Factory>().AsSingle();
        Container.Bind<ShopFeature.Factory>().AsSingle();
        Container.Bind<ShopPurchasableButton.Factory>().AsSingle();
        Container.Bind<ShopRewardedVideoButton.Factory>().AsSingle();
        Container.Bind<ShopPurchaseModal.Factory>().AsSingle();
        Container.Bind<TextualDescriptorPanel.Factory>().AsSingle();

        // Adds the event-system data bindings from a separate installer into this same container.
        Installer<MMMEventSystemDataInstaller>.Install(Container);

        // These parent-lookup bindings have no AsSingle, so each injection resolves its own result
        // instead of sharing one instance.
        Container.Bind<SelectionPanel>().FromFirstComponentInParents();

        Container.Bind<PanelNavigationController>()
            .FromInstance(this.PanelNavigationController);
        Container.Bind<PanelNavigationController>().WithId("Game")
            .FromInstance(this.PanelNavigationController);

        Container.Bind<IEmptySlotProvider>().FromFirstComponentInParents();

        // Resolves the bound PanelNavigationController and hands out its NavOverlay property;
        // AsSingle caches whatever the controller holds at first request.
        Container.Bind<NavOverlay>()
            .FromResolveGetter<PanelNavigationController>((s) => s.NavOverlay)
            .AsSingle();

        Container.Bind<NavigableShopPanel>().FromFirstComponentInParents();
        Container.Bind<ShopPanelFlow>().FromFirstComponentInParents();

        Container.Bind<ShopLoadingButton.Factory>().AsSingle();

        // One pooling object on a new GameObject; the two Transform bindings below expose its
        // transform.
        Container.Bind<PoolingService>()
            .FromNewComponentOnNewGameObject()
            .AsSingle();

        // Any plain Transform injection in this container receives the pool's transform, the same
        // object as one asking for the "Pool" identifier.
        Container.Bind<Transform>()
            .FromResolveGetter<PoolingService>((context) => context.transform)
            .AsSingle();
        Container.Bind<Transform>().WithId("Pool")
            .FromResolveGetter<PoolingService>((context) => context.transform)
            .AsSingle();

        // Reachable only through the "SpineUI" identifier.
        Container.Bind<Material>()
            .WithId("SpineUI")
            .FromInstance(DefaultSpineMaterialUI)
            .AsSingle();

        Container.Bind<SelectableElementAssetService>().AsSingle();

        Container.Bind<SequencePanelService>().FromNewComponentOnNewGameObject().AsSingle()
            .NonLazy();

        Container.Bind<InventoryUI>().AsSingle().NonLazy();

        // Instantiates the GameHud prefab from Resources at install end, so the prefab must exist
        // at that Resources path.
        Container.Bind<GameHud>()
                .FromComponentInNewPrefabResource("Prefabs/UI/GameHud")
                .AsSingle()
                .NonLazy();

        Container.Bind<SelectionButton>().FromFirstComponentInParents();

        Container.Bind<BreadcrumbManager>().FromNewComponentOnNewGameObject().AsSingle();

        Container.Bind<RenroRiaMultiTouchService>()
            .FromNewComponentOnNewGameObject()
            .AsSingle()
            .NonLazy();

        Container.Bind<ParticleEffectLibrary>().FromNewComponentOnNewGameObject().AsSingle();
        Container.Bind<ParticleEffectsPanel>()
            .FromComponentInNewPrefabResource("Prefabs/UI/ParticleEffectsPanel")
            .AsSingle()
            .NonLazy();
        Container.Bind<ParticleEffect>().FromFirstComponentInParents();

        Container.Bind<IUISlotProvider>().FromFirstComponentInParents();

        Container.Bind<DamageTileMap>().FromNewComponentOnNewGameObject().AsSingle();

        Container.Bind<InfoPanelCharacter>().FromFirstComponentInParents();

        // The leading type arguments are Create's parameters, then the product, then the factory
        // class to inject: wrappers take an inventory item plus the SequencePanelService, slot
        // factories take a slot.
        Container.BindFactory<IInventoryCharacterInstance, SequencePanelService, SelectableCharacterWrapper, SelectableCharacterWrapperFactory>();
        Container.BindFactory<IInventoryWeaponInstance, SequencePanelService, SelectableWeaponWrapper, SelectableWeaponWrapperFactory>();
        Container.BindFactory<ICrystalInstance, SequencePanelService, SelectableCrystalWrapper, SelectableCrystalWrapperFactory>();
        Container.BindFactory<ISlot, UICharacterSlot, UICharacterSlotFactory>();
        Container.BindFactory<ISlot, UICrystalSlot, UICrystalSlotFactory>();
        Container.BindFactory<IWeaponSlot, UIWeaponSlot, UIWeaponSlotFactory>();

        Container.Bind<Canvas>().FromFirstComponentInParents();

        Container.Bind<CanvasCameraDepthHandler>().FromFirstComponentInParents();

        Container.Bind<SelectionSortingByStarRating>().AsSingle();
        Container.Bind<SelectionSortingByLevel>().AsSingle();
        Container.Bind<SelectionSortingByEquipped>().AsSingle();
        Container.Bind<SelectionSortingByTimer>().AsSingle();
        Container.Bind<SelectionSortingByNew>().AsSingle();
        Container.Bind<SelectionSortingByColour>().AsSingle();

        // Loads every ShopTabScriptable under that Resources folder once, on first resolve, sorted
        // ascending by OrderIndex; OrderBy is stable, so equal indices keep load order. Example:
        // indices 2, 0, 1 yield tabs ordered 0, 1, 2.
        Container.Bind<List<ShopTabScriptable>>().FromMethod(
            (c) => Resources.LoadAll<ShopTabScriptable>("ScriptableObjects/Shop/ShopTabs")
                .OrderBy((tab) => tab.OrderIndex)
                .ToList()).AsSingle();

        Container.Bind<BannerDisplayService>().FromNewComponentOnNewGameObject().AsSingle();
        // LiveOpsBanner.Factory.Create(config) instantiates the banner prefab from Resources with
        // the Config as an injectable argument, which the banner's Start reads for its avatar
        // sprite.
        Container.BindFactory<LiveOpsBanner.Config, LiveOpsBanner, LiveOpsBanner.Factory>()
                .FromComponentInNewPrefabResource("Prefabs/UI/LiveOpsBanner");
    }
}

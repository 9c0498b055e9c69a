/*
 * Wires up the match scene's container: the encounter to play, grid and tile services, combat
 * systems, UI factories and prefabs, camera helpers, pooling and analytics. Most bindings are
 * singletons, and those marked NonLazy are built when the container starts rather than on first
 * request. Several contracts resolve to one shared object, so the tile manager, the grid manager
 * and the camera focus system each sit behind more than one type. The battle HUD, pause panel and
 * debug panel are reused when they are already in the scene, and otherwise spawned from Resources
 * prefabs. A nested factory clones rect transforms into numbered frames that follow an aspect
 * ratio.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.AssetBundles;
using DALRARA.SwitchBlade.CameraTools;
using DALRARA.SwitchBlade.Cards;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.GameObjectExtensions;
using DALRARA.SwitchBlade.GameSystems.GameData.v1;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Installers;
using DALRARA.SwitchBlade.IntegerWrapper;
using DALRARA.SwitchBlade.Myna;
using DALRARA.SwitchBlade.PopupTools;
using DALRARA.SwitchBlade.Trackers;
using DALRARA.SwitchBlade.UiTools;
using DALRARA.SwitchBlade.UiTools.Tween;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.ReleaseBuildService;
using UnityEngine;
using Zenject;
using Zenject.SwitchBladeExtras;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class MMMMatchInstaller : MonoInstaller<MMMMatchInstaller>
{
	[SerializeField]
	private GameObject combatDirectorPrefab;

	[SerializeField]
	private GameObject combatCameraFocusSystemPrefab;

	[SerializeField]
	private MMMGridManager gridManager;

	[SerializeField]
	private MMMTileManager tileManager;

	[SerializeField]
	private MatchGameUI matchGame;

	[SerializeField]
	private CharacterTurnControllerSettings playerTurnControllerSettings;

	[SerializeField]
	private Camera CombatCamera;

	[SerializeField]
	private MatchCameraProvider matchCameraProvider;

	[SwitchBladeInject]
	private PendingEncounterManager pendingEncounterManager;

	[SerializeField]
	private CombatColourIconMapper combatColourIconMapper;

	[SwitchBladeInject]
	private IReleaseBuildService releaseBuildService;

	public override void InstallBindings()
	{
		// Uses the encounter queued on the pending-encounter manager if there is one. Otherwise it
		// adds a DefaultEncounter component to this installer's GameObject and plays its
		// encounter. Because the binding is AsSingle, this choice is made once per container.
		Container.Bind<IEncounterInstance>()
			.FromMethod(cont =>
			{
				IEncounterInstance encounterInstance = pendingEncounterManager.PendingEncounter;
				if (encounterInstance == null)
				{
					Snitch.Log("CombatSystem: No pending encounter found. Loading default encounter");
					DefaultEncounter defaultEncounter = Container.InstantiateComponent<DefaultEncounter>(gameObject);
					encounterInstance = defaultEncounter.GetEncounter();
				}
				return encounterInstance;
			})
			.AsSingle();

		// Passes CascadeDirection.Down into the cascade logic's constructor, which fixes the
		// direction tiles fall in this match.
		Container.Bind<GridCascadeLogic>()
			.To<GridCascadeLogic>()
			.AsSingle()
			.WithArguments(CascadeDirection.Down);

		Container.Bind<CombatPlayerRoundSelectionUI.Factory>().AsSingle();
		// The panel factory is handed the combat camera that is serialized on this installer.
		Container.Bind<ZippanPanel.Factory>().AsSingle().WithArguments(CombatCamera);
		// Team facades are built by the nested factory in MMMCombatTeamInstaller, from a parent
		// transform, team data, team type and facing direction.
		Container.BindFactory<Transform, EncounterTeam, TeamType, Direction, TeamFacade, MMMCombatTeamInstaller.CustomCombatTeamFactory>()
			.FromFactory<MMMCombatTeamInstaller.CombatTeamFactory>();

		Container.Bind<EnvironmentManager>().FromNewComponentOnNewGameObject().AsSingle();

		// Frames are created by the private factory below rather than by Zenject's default
		// creation, so that each clone gets a numbered name and a MatchRectToAspectRatio
		// component.
		Container.BindFactory<RectTransform, RectTransform, AspectCorrectedFrameFactory>()
			.FromFactory<CustomAspectCorrectedFrameFactory>();

		Container.Bind<ITileMatchComparison>().To<MMMTileComparison>().AsSingle();
		// Resolved by searching upward from the object being injected, so only objects placed
		// below a GridBehaviour can receive it.
		Container.Bind<IGridMatcher>().To<GridBehaviour>().FromFirstComponentInParents();
		// The inspector tile manager is registered once, and the four tile interfaces below
		// resolve back to it. Producer, consumer, tap messaging and query therefore all share one
		// instance.
		Container.Bind<MMMTileManager>().FromInstance(tileManager);
		Container.Bind<ITileProducer>().To<MMMTileManager>().FromResolve();
		Container.Bind<ITileConsumer>().To<MMMTileManager>().FromResolve();
		Container.Bind<ITileTapMessaging>().To<MMMTileManager>().FromResolve();
		Container.Bind<ITileQuery>().To<MMMTileManager>().FromResolve();
		Container.Bind<MatchGameUI>().FromInstance(matchGame);

		Container.Bind<PointyFinger.Factory>().AsSingle();

		// CombatSystem is built through its own Factory class and created at container start.
		Container.Bind<CombatSystem>().FromFactory<CombatSystem.Factory>().AsSingle().NonLazy();
		Container.Bind<CombatDirector>()
			.FromComponentInNewPrefab(combatDirectorPrefab)
			.AsSingle()
			.NonLazy();
		Container.Bind<CombatCameraFocusSystem>()
			.FromComponentInNewPrefab(combatCameraFocusSystemPrefab)
			.AsSingle()
			.NonLazy();
		// Requests for ICharacterFocusSystem receive the same focus-system instance that was
		// spawned from the prefab above.
		Container.Bind<ICharacterFocusSystem>().To<CombatCameraFocusSystem>().FromResolve();
		// Dialogs opened in combat read this shared settings object, which turns portraits off.
		Container.Bind<ShowPortraitsInDialog>().FromInstance(new ShowPortraitsInDialog
		{
			ShowPortraits = false
		});
		Container.Bind<RenroRiaMultiTouchService>()
			.FromNewComponentOnNewGameObject()
			.AsSingle()
			.NonLazy();
		Container.Bind<MatchCameraProvider>().FromInstance(matchCameraProvider);

		Container.Bind<GameHud>()
			.FromComponentInNewPrefabResource("Prefabs/UI/GameHud")
			.AsSingle()
			.NonLazy();

		Container.Bind<BattleResultPanel.Factory>().AsSingle();
		Container.Bind<VersusPanel.Factory>().AsSingle();
		Container.Bind<CoinRewardPanel.Factory>().AsSingle();
		Container.Bind<RewardVideoModalDefeat.Factory>().AsSingle();
		Container.Bind<UnlockPanel.Factory>().AsSingle();
		Container.Bind<InventoryUI>().AsSingle().NonLazy();
		Container.Bind<NavOverlay.Factory>().AsSingle();
		Container.Bind<RewardPanel.Factory>().AsSingle();
		Container.Bind<CombatShowRewardSequence.Factory>().AsSingle();
		Container.Bind<FillableSlotAvatarTile.Factory>().AsSingle();
		Container.Bind<FillableSlotAvatarSpine.Factory>().AsSingle();
		Container.Bind<FillableSlotAvatarSprite.Factory>().AsSingle();
		Container.Bind<FillableSlotAvatarCrystal.Factory>().AsSingle();
		Container.Bind<SelectionButtonInfoCharacter.Factory>().AsSingle();
		Container.Bind<SelectionButtonInfoCrystal.Factory>().AsSingle();
		Container.Bind<SelectionButtonInfoWeapon.Factory>().AsSingle();
		Container.Bind<CombatEnvironmentInstaller.CombatEnvironmentFactory>().AsSingle();
		Container.Bind<CombatEquipmentInstance.CombatWeaponInstanceFactory>().AsSingle();

		Container.Bind<SequencePanelService>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
		Container.Bind<BreadcrumbManager>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind<NavOverlay>()
			.FromComponentInNewPrefabResource("Prefabs/UI/NavOverlay")
			.AsSingle()
			.NonLazy();
		Container.Bind<SelectableElementAssetService>().AsSingle();
		Container.Bind<TileBackingUI>().FromComponentInNewPrefabResource("Prefabs/UI/TileBacking").AsSingle().NonLazy();
		Container.Bind<SequencePanel>().FromFirstComponentInParents();

		Container.Bind<AbilityQueueVisual.Factory>().AsSingle();
		Container.Bind<AbilityQueuePlacement.Factory>().AsSingle();
		Container.Bind<StatusEffectQueuePlacement.Factory>().AsSingle();
		Container.Bind<StatusEffectQueueVisual.Factory>().AsSingle();
		Container.Bind<QueueSegmentHelper>().AsSingle();

		Container.Bind<CanvasCameraDepthHandler>().FromFirstComponentInParents();

		Container.Bind<ParticleEffectLibrary>().FromNewComponentOnNewGameObject().AsSingle();

		// Each wrapper factory takes an inventory item plus the sequence panel service and returns
		// a selectable wrapper. No FromFactory is given, so Zenject's default factory builds them.
		Container.BindFactory<IInventoryCharacterInstance, SequencePanelService, SelectableCharacterWrapper, SelectableCharacterWrapperFactory>();
		Container.BindFactory<IInventoryWeaponInstance, SequencePanelService, SelectableWeaponWrapper, SelectableWeaponWrapperFactory>();
		Container.BindFactory<ICrystalInstance, SequencePanelService, SelectableCrystalWrapper, SelectableCrystalWrapperFactory>();

		Container.BindFactory<ISlot, UICharacterSlot, UICharacterSlotFactory>();
		Container.BindFactory<ISlot, UICrystalSlot, UICrystalSlotFactory>();
		Container.BindFactory<IWeaponSlot, UIWeaponSlot, UIWeaponSlotFactory>();

		Container.Bind<TimeDilationManager>().FromNewComponentOnNewGameObject().AsSingle();

		Container.Bind<CombatPauseGameService>().FromNewComponentOnNewGameObject().AsSingle();
		// Pause requests made through IPauseGameService reach the combat-specific pause service.
		Container.Bind<IPauseGameService>().To<CombatPauseGameService>().FromResolve();

		Container.Bind<PoolingService>().FromNewComponentOnNewGameObject().AsSingle();
		// Any request for a bare Transform in this container receives the pooling service's own
		// transform.
		Container.Bind<Transform>().FromResolveGetter((PoolingService context) => context.transform).AsSingle();

		Container.Bind<BasicDamageTypes>().To<BasicDamageTypes>().AsSingle();
		Container.Bind<MatchSoundManager>()
			.FromComponentInNewPrefabResource("Prefabs/UI/BattleSounds")
			.AsSingle()
			.NonLazy();

		// FindObjectOfType searches the loaded scene, so a HUD placed there by hand is reused
		// instead of a new one being spawned from the prefab.
		BattleHUD battleHud = FindObjectOfType<BattleHUD>();
		if (battleHud != null)
		{
			Container.Bind<BattleHUD>().FromInstance(battleHud).NonLazy();
		}
		else
		{
			Container.Bind<BattleHUD>()
				.FromComponentInNewPrefabResource("Prefabs/UI/BattleHUD")
				.AsSingle()
				.NonLazy();
		}

		PausePanel pausePanel = FindObjectOfType<PausePanel>();
		if (pausePanel != null)
		{
			Container.Bind<PausePanel>()
				.FromInstance(pausePanel)
				.AsSingle()
				.NonLazy();
		}
		else
		{
			// This branch is not NonLazy, so when no pause panel is in the scene one is only
			// created on first request.
			Container.Bind<PausePanel>()
				.FromComponentInNewPrefabResource("Prefabs/UI/PausePanel")
				.AsSingle();
		}

		// Outside release builds the debug panel is bound, reusing one found in the scene if
		// present. In release builds no CombatDebug binding is made, so anything that uses it
		// there must cope with it being absent.
		if (!releaseBuildService.IsReleaseBuild)
		{
			CombatDebug combatDebug = FindObjectOfType<CombatDebug>();
			if (combatDebug != null)
			{
				Container.Bind<CombatDebug>()
					.FromInstance(combatDebug)
					.AsSingle()
					.NonLazy();
			}
			else
			{
				Container.Bind<CombatDebug>()
					.FromComponentInNewPrefabResource("Prefabs/UI/DebugPanel")
					.AsSingle()
					.NonLazy();
			}
		}

		Container.Bind<ICombatColourIconMapper>().FromInstance(combatColourIconMapper);
		// The serialized grid manager is the single instance behind both grid interfaces.
		Container.Bind<IGridInfo>().FromInstance(gridManager);
		Container.Bind<IGridAction>().FromInstance(gridManager);
		Container.Bind<BattleEndManager>().FromNewComponentOnNewGameObject().AsSingle();

		// CAMERA //

		Container
			.Bind<CombatViewportAdjuster>()
			.FromComponentInNewPrefabResource("Prefabs/CombatSystem/CombatViewportAdjuster")
			.AsSingle()
			.NonLazy();

		Container.Bind<ICameraConfig>()
			.FromFirstComponentInParents();
		Container.Bind<IChaseCameraConfig>()
			.FromFirstComponentInParents();
		// Adds a CameraHandler component to the combat camera's GameObject and wraps it in a
		// CameraSource. AsSingle limits this to one handler.
		Container.Bind<ICameraHandlerSource>()
			.FromMethod(c => new CameraSource
			{
				CameraHandler = c.Container.InstantiateComponent<CameraHandler>(CombatCamera.gameObject)
			})
			.AsSingle();
		// The container creates the offset manager on a fresh GameObject, so its injected members
		// are filled in.
		Container.Bind<CameraOffsetManager>()
			.FromMethod(c =>
			{
				CameraOffsetManager offsetManager = c.Container.InstantiateComponentOnNewGameObject<CameraOffsetManager>();
				return offsetManager;
			})
			.AsSingle();
		Container.Bind<ChaseCamera.Factory>().AsSingle();

		// Added directly to this installer's GameObject and created at container start.
		Container.Bind<CharacterLayeringSystem>()
			.To<CharacterLayeringSystem>()
			.FromNewComponentOn(gameObject)
			.AsSingle()
			.NonLazy();

		Container.Bind<CharacterTurnControllerSettings>().FromInstance(playerTurnControllerSettings);
		Container.Bind<CombatCurrencyRewardManager>().To<CombatCurrencyRewardManager>().FromNewComponentOn(gameObject).AsSingle().NonLazy();

		// Installs the analytics context bindings for this scene under the name "battle".
		MMMAnalyticsContextInstaller.Install(Container, "battle");
		Container.Bind<BattleAnalytics>().FromNewComponentOn(gameObject).AsSingle().NonLazy();

		// Particle stuff

		Container.Bind<ParticleEffectsPanel>()
			.FromComponentInNewPrefabResource("Prefabs/UI/ParticleEffectsPanel")
			.AsSingle()
			.NonLazy();

		// Like the other parent lookups, this resolves from the injected object's ancestors.
		Container.Bind<ParticleEffect>().FromFirstComponentInParents();
	}

	/// <summary>
	/// Clones the given rect transform under the same parent and names the clone with a running
	/// counter. It then attaches a MatchRectToAspectRatio component, passing the clone as an extra
	/// argument.
	/// </summary>
	private class CustomAspectCorrectedFrameFactory : IFactory<RectTransform, RectTransform>
	{
		/// <summary>
		/// The counter starts at 1 for each factory instance, so successive clones are named
		/// "Aspect Corrected Frame 1", then "Aspect Corrected Frame 2", and so on.
		/// </summary>
		private int frameCount = 1;

		[SwitchBladeInject]
		private IInstantiator instantiator;

		public RectTransform Create(RectTransform param)
		{
			RectTransform instance = instantiator.InstantiatePrefabForComponent<RectTransform>(param.gameObject, param.parent);
			instance.name = $"Aspect Corrected Frame {frameCount}";
			frameCount++;

			instantiator.InstantiateComponent<MatchRectToAspectRatio>(instance.gameObject, new List<object>
			{
				instance
			});
			return instance;
		}
	}

}

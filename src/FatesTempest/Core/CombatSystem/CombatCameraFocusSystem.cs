/*
 * Frames the combat camera on one character while focus lenses are open. Setup reruns whenever the
 * current combat environment changes, retargeting the combat camera and rebuilding the team and
 * weapon framing rects from that environment's camera controller. TryFocus and TryFocusCharacter
 * both go through FocusOnCharacter. It brings the character into battle, sends the team's current
 * character out if it differs, hides the HUDs and records a lens; finishing that lens undoes each
 * step. UpdateFocus picks the framing rect from the last lens and switches the focus override off
 * when none remain.
 */
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

public class CombatCameraFocusSystem : SwitchBladeInitializableBehaviour, ICharacterFocusSystem
{
	/// <summary>
	/// Records the side and whether to use the weapon framing; UpdateFocus reads these from the
	/// last lens in the manager.
	/// </summary>
	class CharacterFocusLens : Lens
	{
		public CharacterPortraitId PortraitId;
		public bool FocusOnWeapon;
	}

	[SwitchBladeInject]
	private BattleHUD battleHud;
	[SwitchBladeInject]
	private MatchGameUI matchGame;
	
	[SwitchBladeInject]
	private IEncounterInstance combatEncounter;
	[SwitchBladeInject]
	private CombatSystem combatSystem;
	[SwitchBladeInject]
	private EnvironmentManager environmentManager;
	[SwitchBladeInject]
	private AspectCorrectedFrameFactory frameFactory;
	
	
	[SerializeField]
	private RectTransformCameraOverrideHandle characterFocusOverrideHandle;
	[SerializeField]
	private RectTransformCameraOverrideHandle combatCameraOverrideHandle;

	private RectTransform leftTeamFocusRect;
	private RectTransform rightTeamFocusRect;

	private RectTransform leftTeamWeaponFocusRect;
	private RectTransform rightTeamWeaponFocusRect;
	
	private RectTransform freeFormFocusRect;

	private LensManager<CharacterFocusLens> focusManager = new LensManager<CharacterFocusLens>();
	
	protected override void Initialized()
	{
	}
	
	private void Setup()
	{
		combatCameraOverrideHandle.SetRectTransformTarget(environmentManager.CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController.DynamicMatchCameraRectTransform);
		
        // Frames from a previous environment are destroyed before new ones are built, so each side
        // keeps one of each.
        if (leftTeamFocusRect != null)
		{
			Destroy(leftTeamFocusRect);
		}
		
		if (rightTeamFocusRect != null)
		{
			Destroy(rightTeamFocusRect);
		}

		leftTeamFocusRect = frameFactory.Create(environmentManager.CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController.LeftTeamFocusRectTransform);
		rightTeamFocusRect = frameFactory.Create(environmentManager.CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController.RightTeamFocusRectTransform);
		
		
		var leftTarget = environmentManager.CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController.LeftTeamFocusRectTransform;
		
		var savedPosition = leftTarget.position;
		// Weapon frames are built from the focus target shifted by (10, 10) on the left and (10,
		// -10) on the right, rotated into the target's orientation. With no rotation, the left
		// target sits 10 units right and 10 up while its frame is created, and its original
		// position is restored right after.
		var newPosition = leftTarget.position + leftTarget.rotation * new Vector2(10, 10);
		
		leftTarget.position = newPosition;
		
		if (leftTeamWeaponFocusRect != null)
		{
			Destroy(leftTeamWeaponFocusRect);
		}
		leftTeamWeaponFocusRect = frameFactory.Create(leftTarget);
		
		leftTarget.position = savedPosition;
		

		var rightTarget = environmentManager.CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController.RightTeamFocusRectTransform;
		
		savedPosition = rightTarget.position;
		newPosition = rightTarget.position + rightTarget.rotation * new Vector2(10, -10);
		
		rightTarget.position = newPosition;
		
		if (rightTeamWeaponFocusRect != null)
		{
			Destroy(rightTeamWeaponFocusRect);
		}
		rightTeamWeaponFocusRect = frameFactory.Create(environmentManager.CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController.RightTeamFocusRectTransform);
		
		rightTarget.position = savedPosition;
		
		combatCameraOverrideHandle.ShiftTo();
		
		UpdateFocus();
	}

	public ILens TryFocus(ICombatTeam combatTeam, bool focusOnWeapon)
	{
		var characterController = combatTeam.CurrentCharacterSystem;
		
		// The portrait id combines the character's instance ID with whether the team is the AI
		// team.
		var characterId = characterController.CombatCharacterInstance.InstanceID;
		
		var isAITeam = false;
		if (combatTeam.TeamType == TeamType.AI)
		{
			isAITeam = true;
		}

		var characterPortraitId = new CharacterPortraitId(characterId, isAITeam);
		
		return FocusOnCharacter(characterPortraitId, combatTeam, characterController, focusOnWeapon);
	}
	
	public ILens TryFocusCharacter(CharacterPortraitId id)
	{
		var side = combatEncounter.LeftTeam;
		var facade = combatSystem.LeftTeamFacade;
		// OrientedRight picks the right team's encounter data and facade; otherwise the left side
		// is searched.
		if (id.OrientedRight)
		{
			side = combatEncounter.RightTeam;
			facade = combatSystem.RightTeamFacade;
		}
		
		var recipe = side.Characters.FirstOrDefault(o => o.CharacterRecipe.Representation.CharacterBase.BaseID == id.CharacterId);
		// Returns null when the side's encounter data has no character with that base ID, or the
		// team has no matching controller.
		if (recipe != null)
		{
			var characterController = facade.CombatTeam.GetAllCharacterControllers().FirstOrDefault(o => o.CombatCharacterInstance.Representation.CharacterBase.BaseID == id.CharacterId);
			if (characterController != null)
			{
				return FocusOnCharacter(id, facade.CombatTeam, characterController);
			}
		}
		return null;
	}

	private ILens FocusOnCharacter(CharacterPortraitId id, ICombatTeam combatTeam, CharacterController characterController, bool focusOnWeapon = false)
	{
		var lens = focusManager.CreateLens();
		lens.PortraitId = id;
		lens.FocusOnWeapon = focusOnWeapon;
		
		// The active character is sent out of battle only when focusing someone else; that
		// location lens finishes together with the focus lens.
		if (combatTeam.CurrentCharacterSystem != characterController)
		{
			var outOfBattle = combatTeam.CurrentCharacterSystem.RequestCharacterLocationLens(CharacterSystemLocation.OutOfBattle, 2);
			lens.Always(outOfBattle.Finish);
		}
		
		var inBattle = characterController.RequestCharacterLocationLens(CharacterSystemLocation.InBattle, 2);
		lens.Always(inBattle.Finish);
		
		var environmentLens = FocusOnEnvironment();
		lens.Always(environmentLens.Finish);
		
		// Runs now to apply the new focus, and again when the lens finishes so the framing is
		// recomputed.
		UpdateFocus();

		lens.Always(UpdateFocus);
		
		return lens;
	}

	public IDestructibleLens FocusOnEnvironment()
	{
		var battleLens = battleHud.RequestHideHUD();
		var matchLens = matchGame.RequestHideHUD();
		// Finishing the returned HUD lens also finishes the match HUD lens.
		battleLens.Always(matchLens.Finish);
		return battleLens;
	}

	protected override void OnEnable()
	{
		// Ensure we aren't double subscribing
		environmentManager.CurrentCombatEnvironmentFacade.OnValueChanged -= Setup;
		environmentManager.CurrentCombatEnvironmentFacade.OnValueChanged += Setup;
	}

	void OnDisable()
	{
		environmentManager.CurrentCombatEnvironmentFacade.OnValueChanged -= Setup;
	}
	
	private void UpdateFocus()
	{
		// With no open focus lens, the character focus override is switched off.
		if (focusManager.TypedLenses.Count == 0)
		{
			characterFocusOverrideHandle.gameObject.SetActive(false);
			return;
		}
		
		// Left-side rects are the default, replaced by the right ones when the lens is
		// OrientedRight; the weapon variant is used when FocusOnWeapon is set.
		var effectiveLens = focusManager.TypedLenses[focusManager.TypedLenses.Count - 1];
		
		var locationSide = environmentManager.CurrentCombatEnvironmentFacade.Current.MatchEnvironment.CharacterLocationLeft;
		RectTransform frameTarget = null;
		
		if (effectiveLens.FocusOnWeapon)
		{
			frameTarget = leftTeamWeaponFocusRect;
		}
		else
		{
			frameTarget = leftTeamFocusRect;
		}
		
		if (effectiveLens.PortraitId.OrientedRight)
		{
			locationSide = environmentManager.CurrentCombatEnvironmentFacade.Current.MatchEnvironment.CharacterLocationRight;
			
			if (effectiveLens.FocusOnWeapon)
			{
				frameTarget = rightTeamWeaponFocusRect;
			}
			else
			{
				frameTarget = rightTeamFocusRect;
			}
		}
		
		
		
		var inBattleLocation = locationSide.InBattleLocation;
		var combatMatchCamera = environmentManager.CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController.BaseMatchCameraRectTransform;
		
		characterFocusOverrideHandle.SetRectTransformTarget(frameTarget);
		characterFocusOverrideHandle.gameObject.SetActive(true);
	}
}

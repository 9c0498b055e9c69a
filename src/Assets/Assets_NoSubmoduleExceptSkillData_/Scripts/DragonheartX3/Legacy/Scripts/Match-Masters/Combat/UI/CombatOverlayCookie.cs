/*
 * Moves a UI mask image to follow one team's in-battle character location and shows it only at the
 * start of that team's turn when it is the player team. Each LateUpdate projects the in-battle
 * location through the combat camera to screen space, then converts that point into the parent
 * RectTransform's local space using the UI camera.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;
using DALRARA.SwitchBlade.Util;

public class CombatOverlayCookie : SwitchBladeInitializableBehaviour {

	[SwitchBladeInject]
	private TeamFacade teamFacade;
	[SwitchBladeInject]
	private UICamera uiCamera;
	[SwitchBladeInject]
	private MatchCameraProvider matchCameraProvider;
	[SwitchBladeInject]
	private CombatSystem combatSystem;
	[SerializeField]
	private Image maskImage;

	protected override void Initialized() {
		base.Initialized();
		combatSystem.CombatTurnManager.OnTurnStart += TurnManager_OnActiveTeamChange;
		// The mask stays hidden until the first turn-start event decides its state.
		maskImage.enabled = false;
	}

	void TurnManager_OnActiveTeamChange(ICombatTeam team, int turnNumber) {
		if (combatSystem.CombatTurnManager.ActiveTeamFacade == teamFacade && teamFacade.CombatTeam.TeamType == TeamType.Player) {
			maskImage.enabled = true;
		} else {
			maskImage.enabled = false;
		}
	}

	/// <summary>
	/// Running in LateUpdate places the mask after positions have moved during Update.
	/// </summary>
	public void LateUpdate() {
		UpdateCookieLocation();
	}

	public void UpdateCookieLocation() {
		Vector3 screenPoint = matchCameraProvider.CombatCamera.WorldToScreenPoint(teamFacade.EnvironmentCharacterLocationData.InBattleLocation.transform.position);
		Vector2 localPoint = Vector2.zero;
		// Requires the parent to be a RectTransform for the conversion to use the right space.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent.transform as RectTransform, screenPoint, uiCamera.Camera, out localPoint);

		transform.localPosition = localPoint;
	}
}

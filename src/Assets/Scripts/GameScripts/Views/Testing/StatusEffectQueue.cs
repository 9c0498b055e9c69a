/*
 * Keeps one pooled placement for each active visual status effect of the team's current combat
 * character. It listens to that character's status bag, and on a character switch it moves the
 * subscription to the new character. Each change runs a diff: placements for ended effects are
 * released, placements for new effects are created, and then every placement moves its visual
 * toward its slot. The sprite for each effect type is loaded from Resources the first time it is
 * needed and then cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DALRARA.SwitchBlade;

public class StatusEffectQueue : SwitchBladeInitializableBehaviour
{
	[SwitchBladeInject]
	private TeamFacade teamFacade;

	[SerializeField]
	private StatusEffectQueuePlacement placementTemplate;

	[SerializeField]
	private StatusEffectQueueVisual visualTemplate;

	[SwitchBladeInject]
	private StatusEffectQueuePlacement.Factory placementFactory;

	Dictionary<StatusEffectVisualType, Sprite> statusEffectSprites = new Dictionary<StatusEffectVisualType, Sprite>();

	List<StatusEffectQueuePlacement> statusEffectPlacements = new List<StatusEffectQueuePlacement>();

	[SerializeField]
	bool isRightSide = true;

	protected override void Initialized()
	{
		// The serialized templates go back to the pool at startup, and the queue itself shows only
		// placements made by placementFactory.
		if (this.placementTemplate != null)
		{
			this.placementTemplate.ReturnToPool();
		}
		if (this.visualTemplate != null)
		{
			this.visualTemplate.ReturnToPool();
		}
		teamFacade.CombatTeam.OnCharacterSwitch += this.CombatTeam_OnCharacterSwitch;
		teamFacade.CombatTeam.CurrentCombatCharacter.VisualStatusEffectBag.OnLensChange += UpdateStatus;
		UpdateStatus();
	}

	private void CombatTeam_OnCharacterSwitch(CharacterController characterSwitchedFrom, CharacterController characterSwitchTo, CharacterSwitchReason reason)
	{
		characterSwitchedFrom.CombatCharacterInstance.VisualStatusEffectBag.OnLensChange -= UpdateStatus;
		characterSwitchTo.CombatCharacterInstance.VisualStatusEffectBag.OnLensChange += UpdateStatus;
		UpdateStatus();
	}

	private void UpdateStatus()
	{
		List<StatusEffectVisualType> currentStatus = teamFacade.CombatTeam.CurrentCombatCharacter.VisualStatusEffectBag.GetActiveStatus();

		// Walks backwards so RemoveAt does not shift entries that are not yet visited. Kept types
		// are removed from currentStatus, so only new types remain. For example, active [Poison,
		// Daze] with placements [Daze, Enrage] releases Enrage, keeps Daze and creates Poison.
		for (int i = statusEffectPlacements.Count - 1; i >= 0; i--)
		{
			if (!currentStatus.Contains(statusEffectPlacements[i].VisualType))
			{
				statusEffectPlacements[i].ReturnToPool();
				statusEffectPlacements.RemoveAt(i);
				continue;
			} else
			{
				currentStatus.Remove(statusEffectPlacements[i].VisualType);
			}
		}

		foreach (StatusEffectVisualType visualType in currentStatus)
		{
			StatusEffectQueuePlacement placement = placementFactory.Create(visualType, GetSprite(visualType), isRightSide, this.transform);
			statusEffectPlacements.Add(placement);
		}
		// Runs for every placement, kept ones included, so existing visuals follow their slots
		// after the list changes.
		foreach (StatusEffectQueuePlacement placement in statusEffectPlacements)
		{
			placement.UpdatePosition();
		}
	}

	Sprite GetSprite(StatusEffectVisualType fromType)
	{
		if (statusEffectSprites.ContainsKey(fromType))
		{
			return statusEffectSprites[fromType];
		}

		// A type not listed below caches null, so it is not looked up again.
		Sprite match = null;
		switch (fromType)
		{
			case StatusEffectVisualType.Attack_Buff:
				match = Resources.Load<Sprite>("Sprites/StatusEffectBuff");
				break;
			case StatusEffectVisualType.Daze:
				match = Resources.Load<Sprite>("Sprites/StatusEffectDaze");
				break;
			case StatusEffectVisualType.Defense_Buff:
				match = Resources.Load<Sprite>("Sprites/StatusEffectBuffDefense");
				break;
			case StatusEffectVisualType.Dodge:
				match = Resources.Load<Sprite>("Sprites/StatusEffectDodge");
				break;
			case StatusEffectVisualType.Enrage:
				match = Resources.Load<Sprite>("Sprites/StatusEffectEnrage");
				break;
			case StatusEffectVisualType.Poison:
				match = Resources.Load<Sprite>("Sprites/StatusEffectPoison");
				break;
		}
		statusEffectSprites.Add(fromType, match);
		return match;
	}
}

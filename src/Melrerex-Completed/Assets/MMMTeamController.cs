/*
 * Links a team to the tile grid. Each grid match turns into attacks on the current character's
 * rhythm system and ability power per tile group unless an attack-gain lock lens is held;
 * afterwards it tries to buy an ability tile and forces it as the next tile. Mayhem state changes
 * install or uninstall the horizontal and vertical mayhem matchers, and entering Easy clears
 * mayhem tiles and holds a lens denying new ones. A character's death removes that character's
 * tiles from the grid.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util.Lenses;

using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using System.Linq;
using System;

public class MMMTeamController : SwitchBladeInitializableBehaviour {

	[SwitchBladeInject]
	private IGridInfo gridInfo;
	[SwitchBladeInject]
	private DefenceSystem defenceSystem;

	[SwitchBladeInject]
	private ICombatTeam combatTeam;

	[SwitchBladeInject]
	private MayhemSystem mayhemSystem;

	[SwitchBladeInject]
	private MMMTileManager tileManager;
	[SwitchBladeInject]
	private IGridAction gridManipulation;

	private MayhemMatchHorizontal horizontalMayhemMatcher;
	private MayhemMatchVertical verticalMayhemMatcher;

	[SwitchBladeInject]
	private IGridAction gridAction;

	[SwitchBladeInject]
	private BasicDamageTypes basicDamageTypes;

	List<Lens> lockAttackGainLenses = new List<Lens>();

	/// <summary>
	/// Starts as a plain lens so the first state change has one to finish.
	/// </summary>
	Lens denyMayhemLens = new Lens();

	protected override void Initialized() {
		base.Initialized();

		horizontalMayhemMatcher = new MayhemMatchHorizontal();
		verticalMayhemMatcher = new MayhemMatchVertical();
		mayhemSystem.MayhemState.OnValueChanged += MayhemState_OnValueChanged;

		gridInfo.GridEvents.OnMatchHandler += HandleMatch;

		combatTeam.OnCharacterDead += CombatTeam_OnCharacterDead;
	}

	private void CombatTeam_OnCharacterDead(CharacterController character) {
		gridAction.RemoveAllTilesOfCharacter(character);
	}

	private void MayhemState_OnValueChanged() {
		// The previous deny lens is finished on every change, so leaving Easy allows mayhem tiles
		// again and re-entering Easy does not stack lenses.
		if (!denyMayhemLens.IsFinished)
			denyMayhemLens.Finish();

		if (mayhemSystem.MayhemState.Current == MayhemState.Easy) {
			gridAction.GridManipulation.InstallMatcher(horizontalMayhemMatcher);
			gridAction.GridManipulation.InstallMatcher(verticalMayhemMatcher);
			gridAction.RemoveAllTilesOType(tileManager.MayhemTileID);
			denyMayhemLens = tileManager.DenyMayhemTilesLens();
		} else {
			gridAction.GridManipulation.UninstallMatcher(horizontalMayhemMatcher);
			gridAction.GridManipulation.UninstallMatcher(verticalMayhemMatcher);
		}
	}

	private void HandleMatch(IEnumerable<Cell> matchingCells, Dictionary<TileID, IEnumerable<Tile>> tileIDMatches) {
		if (!AttackGainLocked) {
			foreach (var kvp in tileIDMatches) {
				// Tags are read only from the first tile of each TileID group, and its count is
				// the group size.
				var firstTile = (MMMTile)kvp.Value.First();

				DamageType damageType = DamageType.Neutral;
				int matchCount = kvp.Value.Count();
				TileTags[] colourTags = new TileTags[] { TileTags.blue, TileTags.green, TileTags.purple, TileTags.red };
				// damageType ends as the last matching tag in blue, green, purple, red order.
				// Example: a tile tagged blue and red adds an attack of [Blue, Red] and powers up
				// Red.
				if (firstTile.HasTag(colourTags)) {
					List<DamageType> damageTypes = new List<DamageType>();
					foreach (var tileTag in colourTags) {
						if (firstTile.HasTag(tileTag)) {
							damageType = MapTileTagToDamageType(tileTag);
							damageTypes.Add(damageType);
						}
					}

					var rhythmSystem = combatTeam.CurrentCharacterSystem.AttackRhythmSystem;
					rhythmSystem.AddAttack(new Attack(damageTypes, matchCount));
				}

				// Runs for every group; tiles without a colour tag power up Neutral.
				combatTeam.CurrentAbilityPowerSystem.PowerUp(damageType, matchCount);
			}
		}

		MMMTileCreationMeta metaData;
		// The ability tile purchase is attempted even while attack gain is locked.
		if (combatTeam.TryPurchaseAbilityTile(out metaData)) {
			tileManager.ForceNextTile(metaData);
		}
	}

	private DamageType MapTileTagToDamageType(TileTags tileTag) {
		switch (tileTag) {
			case TileTags.red:
				return DamageType.Red;
			case TileTags.blue:
				return DamageType.Blue;
			case TileTags.green:
				return DamageType.Green;
			case TileTags.purple:
				return DamageType.Purple;
			default:
				return DamageType.Neutral;
		}
	}

	/// <summary>
	/// Gain stays locked while any returned lens is unfinished; several requests stack, and each
	/// one is removed from the list when it finishes.
	/// </summary>
	public Lens RequestLockAttackGainLens() {
		var lockLens = new Lens();
		lockAttackGainLenses.Add(lockLens);
		lockLens.Always(() => {
			lockAttackGainLenses.Remove(lockLens);
		});
		return lockLens;
	}

	bool AttackGainLocked {
		get {
			return lockAttackGainLenses.Count > 0;
		}
	}
}

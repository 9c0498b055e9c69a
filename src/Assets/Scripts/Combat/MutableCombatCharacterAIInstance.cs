/*
 * Combines a match AI, a colour preference and a mayhem AI behind ICombatCharacterAI, scaling each
 * match and tile count by matchAIMultiplier and flooring the result. Mayhem points and the
 * starting mayhem flag pass through unscaled. Every value is recomputed on each read, so changes
 * in the wrapped objects show up immediately.
 */
using UnityEngine;

public class MutableCombatCharacterAIInstance : ICombatCharacterAI {

	ICombatMatchAI combatCharacterAI;
	ICharacterColourPreference colourPreference;
	ICharacterMayhemAI mayhemAI;
	float matchAIMultiplier;

	public MutableCombatCharacterAIInstance(ICombatMatchAI combatCharacterAI, ICharacterColourPreference characterColourPreference, ICharacterMayhemAI mayhemAI, float matchAIMultiplier = 1f) {
		this.combatCharacterAI = combatCharacterAI;
		this.colourPreference = characterColourPreference;
		this.matchAIMultiplier = matchAIMultiplier;
		this.mayhemAI = mayhemAI;
	}

	public DamageType ChoseRandomTile(bool useMayhemOverride) {
		// Falls back to the normal colour preference when the override is not requested or the
		// mayhem AI has none.
		if (useMayhemOverride && mayhemAI.MayhemColourPreferenceOverride != null) {
			return mayhemAI.MayhemColourPreferenceOverride.ChooseRandomTile();
		} else {
			return colourPreference.ChooseRandomTile();
		}
	}

	public int MinMatch {
		get {
			// Example: multiplier 1.5 with 3 matches gives 4.5, floored to 4; multiplier 0.5 with
			// 1 gives 0. With the default multiplier of 1, whole inputs are unchanged.
			return Mathf.FloorToInt(matchAIMultiplier * combatCharacterAI.MinMatchesPerRound);
		}
	}

	public int MaxMatch {
		get {
			return Mathf.FloorToInt( matchAIMultiplier * combatCharacterAI.MaxMatchesPerRound);
		}
	}

	public int MinTilePerMatch {
		get {
			return Mathf.FloorToInt(matchAIMultiplier * combatCharacterAI.MinTilePerMatch);
		}
	}

	public int MaxTilePerMatch {
		get {
			return Mathf.FloorToInt(matchAIMultiplier * combatCharacterAI.MaxTilePerMatch);
		}
	}

	/// <summary>
	/// Mayhem counts read mayhemAI.MayhemMatchAI, so both must be set before these getters are
	/// used.
	/// </summary>
	public int MayhemMinMatch {
		get {
			return Mathf.FloorToInt(matchAIMultiplier * mayhemAI.MayhemMatchAI.MinMatchesPerRound);
		}
	}

	public int MayhemMaxMatch {
		get {
			return Mathf.FloorToInt(matchAIMultiplier * mayhemAI.MayhemMatchAI.MaxMatchesPerRound);
		}
	}

	public int MayhemMinTilePerMatch {
		get {
			return Mathf.FloorToInt(matchAIMultiplier * mayhemAI.MayhemMatchAI.MinTilePerMatch);
		}
	}

	public int MayhemMaxTilePerMatch {
		get {
			return Mathf.FloorToInt(matchAIMultiplier * mayhemAI.MayhemMatchAI.MaxTilePerMatch);
		}
	}

	public int MayhemPointsPerTurn {
		get {
			return mayhemAI.MayhemPointsPerTurn;
		}
	}

	public bool StartsInMayhemMode {
		get {
			return mayhemAI.StartsInMayhemMode;
		}
	}
}

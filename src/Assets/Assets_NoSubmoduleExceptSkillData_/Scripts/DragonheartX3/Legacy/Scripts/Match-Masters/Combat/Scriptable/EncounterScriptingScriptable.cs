/*
 * Asset holding per-encounter scripting data: extra tile settings, an optional starting grid
 * pattern, an optional background music override reference, an optional guest character, and a
 * list of combat logic objects. Most getters pass the serialized values straight through.
 */
using DALRARA.SwitchBlade.Util;

using System.Collections.Generic;

using UnityEngine;

public class EncounterScriptingScriptable : ScriptableObject, IEncounterScripting {

	[SerializeField]
	[ScriptableObject("Assets")]
	private ExtraTileSettingsScriptable extraTileSettings;

	[SerializeField]
	[ScriptableObject("Assets")]
	private MMMGridTilePattern startingGrid;
	[SerializeField]
	[AssetType(typeof(AudioClip))]
	private WeakAssetReference backgroundMusicOverride;
	[SerializeField]
	private CharacterBaseTierLevel guestCharacter;
	[SerializeField]
	private List<GameObject> combatLogic = new List<GameObject>();

	public ICharacterBaseTierLevel GuestCharacter {
		get {
			// An entry without a CharacterBase is reported as null, so callers test for null
			// instead of looking inside the serialized entry.
			if (guestCharacter.CharacterBase != null) {
				return guestCharacter;
			}
			return null;
		}
	}

	public ExtraTileSettingsScriptable ExtraTileSettings {
		get {
			return extraTileSettings;
		}
	}

	/// <summary>
	/// Reads .data from startingGrid, so callers should check HasStartingGrid first; when no
	/// pattern is assigned this throws.
	/// </summary>
	public MMMTilePattern StartingGrid {
		get {
			return startingGrid.data;
		}
	}

	public List<GameObject> CombatLogic {
		get {
			return combatLogic;
		}
	}

	public bool HasStartingGrid {
		get {
			return startingGrid != null;
		}
	}

	public IWeakAssetReference BackgroundMusicOverrideWeakReference {
		get {
			return backgroundMusicOverride;
		}
	}
}

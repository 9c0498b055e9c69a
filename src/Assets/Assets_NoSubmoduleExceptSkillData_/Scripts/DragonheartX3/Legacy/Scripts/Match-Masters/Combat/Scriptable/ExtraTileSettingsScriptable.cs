/*
 * Asset exposing an extra-tile chance value and a list of tile data through IExtraTileSettings,
 * read-only.
 */
using DALRARA.SwitchBlade.Util;

using System.Collections.Generic;

using UnityEngine;

public class ExtraTileSettingsScriptable : ScriptableObject, IExtraTileSettings {

	[SerializeField]
	private float extraTileChanceNormalized;
	[SerializeField]
	private List<MMMTileData> extratiles;

	public float ExtraTileChanceNormalized {
		get {
			return extraTileChanceNormalized;
		}
	}

	public IEnumerable<MMMTileData> ExtraTiles {
		get {
			return extratiles;
		}
	}
}

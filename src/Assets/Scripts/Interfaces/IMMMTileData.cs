/*
 * A tile type definition: its TileID, art and logic prefabs, default settings and default tags.
 */
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;

using System.Collections.Generic;

public interface IMMMTileData
{
	TileID TileID { get; }
	GameObject TileArt { get; }
	GameObject TileLogic { get; }
	TileSettings DefaultTileSettings { get; }

	IEnumerable<TileTags> DefaultTileTags { get; }
}

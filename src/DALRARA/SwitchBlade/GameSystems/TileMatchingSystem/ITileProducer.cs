/*
 * Produces tiles under a parent transform, either excluding given tile IDs or by system tile
 * number, at a size set beforehand.
 */
using UnityEngine;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public interface ITileProducer
    {
		void SetTileSize (float tileSize);

        Tile RequestTile(Transform parent, params TileID[] exclude);
        Tile RequestSystemTile(Transform parent, int tileNumber);
    }
}

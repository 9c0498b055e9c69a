/*
 * Match handler that receives the matching cells and the matched tiles grouped by tile ID.
 */
using System.Collections.Generic;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public delegate void MatchEventDelegate(IEnumerable<Cell> matchingCells, Dictionary<TileID, IEnumerable<Tile>> tileIDMatches);
}

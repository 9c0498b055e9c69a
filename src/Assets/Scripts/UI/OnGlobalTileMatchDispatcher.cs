/*
 * Counts matched tiles reported by the grid's match event and dispatches once for every
 * matchesToDispatch counted tiles. With anyTile set every tile counts; otherwise only tiles tagged
 * matchingTileTag count.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;

public class OnGlobalTileMatchDispatcher : BaseDispatcher
{
    public bool anyTile;
    public TileTags matchingTileTag;

    public int matchesToDispatch;
    private int matchesLeftForDispatch;

    [SwitchBladeInject]
    private IGridInfo gridInfo;

    protected override void Initialized()
    {
        base.Initialized();

        matchesLeftForDispatch = matchesToDispatch;

        // The handler stays subscribed from Initialized until OnDestroy, so disabling the
        // component does not stop the counting.
        gridInfo.GridEvents.OnMatchHandler += GridBehaviour_OnMatchHandler;
    }

    private void OnDestroy()
    {
        gridInfo.GridEvents.OnMatchHandler -= GridBehaviour_OnMatchHandler;
    }

    private void GridBehaviour_OnMatchHandler(IEnumerable<Cell> matchingCells, Dictionary<TileID, IEnumerable<Tile>> tileIDMatches)
    {
        var values = tileIDMatches.Values;

        foreach (var tileIDs in values)
        {
            foreach (var tileID in tileIDs)
            {
                // Every matched tile must be an MMMTile; the explicit cast throws otherwise.
                var tile = (MMMTile)tileID;

                if (tile.HasTag(matchingTileTag) || anyTile)
                {
                    matchesLeftForDispatch--;

                    // With matchesToDispatch 3, a single match of 5 tagged tiles dispatches once
                    // and leaves the counter at 1 for the next match. With 0, every counted tile
                    // dispatches.
                    if (matchesLeftForDispatch <= 0)
                    {
                        Dispatch();

                        matchesLeftForDispatch = matchesToDispatch;
                    }

                }
            }
        }
    }
}

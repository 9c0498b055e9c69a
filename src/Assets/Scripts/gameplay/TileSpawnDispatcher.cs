/*
 * Calls the inherited Dispatch each time the injected tile raises its spawn event, subscribing
 * after base initialization runs.
 */
using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade;

public class TileSpawnDispatcher : BaseDispatcher
{
    [Inject]
    ITile tile;
    protected override void Initialized()
    {
        base.Initialized();
        tile.OnTileSpawnHandler += TileSpawn;
    }

    public void TileSpawn(Tile tile)
    {
        Dispatch();
    }
}

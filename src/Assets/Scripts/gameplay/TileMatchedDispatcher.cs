/*
 * Calls the inherited Dispatch each time the injected tile raises its self-match event,
 * subscribing after base initialization runs.
 */
using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade;

public class TileMatchedDispatcher : BaseDispatcher
{
    [Inject]
    ITile tile;
    protected override void Initialized()
    {
        base.Initialized();
        tile.OnSelfMatchHandler += TileMatched;
    }

    void TileMatched(Tile tile)
    {
        Dispatch();
    }
}

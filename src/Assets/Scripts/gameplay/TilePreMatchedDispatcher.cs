/*
 * Calls the inherited Dispatch each time the injected tile raises its self-pre-match event,
 * subscribing after base initialization runs.
 */
using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade;

public class TilePreMatchedDispatcher : BaseDispatcher
{
    [Inject]
    ITile tile;
	protected override void Initialized()
    {
        base.Initialized();
        tile.OnSelfPreMatchHandler += TilePreMatched;
    }

    void TilePreMatched(Tile tile)
    {
        Dispatch();
    }
}

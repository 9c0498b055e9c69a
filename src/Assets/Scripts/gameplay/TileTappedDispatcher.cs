/*
 * Dispatches on taps of the injected tile, capped at TapsAllowed; Reinitialize zeroes the count so
 * taps dispatch again.
 */
using UnityEngine;
using Zenject;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade;

public class TileTappedDispatcher : BaseDispatcher, IReinitializableBehaviour
{
    [Inject]
    ITile tile;
    int TapsExecuted = 0;

    public int TapsAllowed = 1;
    protected override void Initialized()
    {
        base.Initialized();
        tile.OnTileTappedHandler += TileTapped;
    }

    public void TileTapped(Tile tile)
    {
        // With TapsAllowed 1, only the first tap dispatches; zero or less blocks all taps.
        if (TapsExecuted >= TapsAllowed)
        {
            return;
        }

        TapsExecuted++;
        Dispatch();
    }

    public void Reinitialize ()
    {
        TapsExecuted = 0;
    }
}

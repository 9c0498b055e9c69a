/*
 * Dispatcher that counts adjacent matches reported by its tile. It dispatches only within a window
 * that opens after MatchesRequired matches and lasts for MatchedAllowed matches. Reinitialize
 * resets the count.
 */
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade;
using UnityEngine;

public class AdjacentMatchDispatcher : BaseDispatcher, IReinitializableBehaviour {

    [Zenject.Inject]
    ITile tile;

    int MatchesExecuted = 0;
    public int MatchesRequired = 3;
    public int MatchedAllowed = 1;

    protected override void Initialized() {
        base.Initialized();

        tile.OnAdjacentMatchHandler += this.AdjacentMatch;
    }

    public void AdjacentMatch(Tile tile) {
        // Example with 3 and 1: the first three matches are skipped, the fourth dispatches, and
        // later ones do not.
        if(this.MatchesExecuted >= this.MatchesRequired && this.MatchesExecuted - this.MatchesRequired < this.MatchedAllowed) {
            this.Dispatch();
        }
        this.MatchesExecuted++;
    }

    public void Reinitialize() {
        this.MatchesExecuted = 0;
    }
}

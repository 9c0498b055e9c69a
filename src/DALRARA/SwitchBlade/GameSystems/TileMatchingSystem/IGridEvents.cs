/*
 * Grid notifications: match and tile-move events, plus promises and a flag for when the board
 * settles or moves.
 */
using DALRARA.SwitchBlade.Util.Promise;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public interface IGridEvents
    {
        event MatchEventDelegate OnMatchHandler;
        event TileMoved OnTileMovedHandler;
        IPromise BoardSettled();
        bool BoardIsSettled { get; }
        IPromise BoardMoved();
    }
}

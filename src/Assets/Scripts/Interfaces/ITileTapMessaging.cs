/*
 * Raises an event when a tile is tapped.
 */
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

public interface ITileTapMessaging
{
    event TileTappedDelegate OnTileTappedHandler;
}

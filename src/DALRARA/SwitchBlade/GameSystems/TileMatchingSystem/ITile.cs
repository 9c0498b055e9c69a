using DALRARA.SwitchBlade.Util.Lenses;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    //Dirty design flaw; an event in an interface actually just defines the existance of the add and remove functions
    public interface ITile
    {
        event AdjacentMatchDelegate OnAdjacentMatchHandler;
        event SelfMatchDelegate OnSelfMatchHandler;
        event SelfPreMatchDelegate OnSelfPreMatchHandler;
        event TileTappedDelegate OnTileTappedHandler;
        event TileSpawnedDelegate OnTileSpawnHandler;

        bool Movable { get; }
        bool Cascadable { get; }
        bool Matchable { get; }

        /// <summary>
        /// Each lock returns its own Lens, so movement, cascade, match and tap are locked
        /// separately.
        /// </summary>
        Lens RequestLockMovementLens();
        Lens RequestLockCascadeLens();
        Lens RequestLockMatchLens();
        Lens RequestLockTapLens();

        /// <summary>
        /// animationTrigger defaults to the string Finish when none is given.
        /// </summary>
        void MatchTile(string animationTrigger = "Finish");
    }
}

using System;
using DALRARA.SwitchBlade;


namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    //This the collection of info and logic we need per board tile
    public class CellTile
    {
        private Tile tileOccupant;

        public event Action CellTileMatched;

        public bool IsEmpty()
        {
            if (tileOccupant == null)
            {
                return true;
            }
            
            return false;
        }
        
        public void HouseTile(Tile tile)
        {
            if (tileOccupant != null)
            {
                // A cell holds at most one tile at a time.
                throw new Exception("Tile already exists in Cell while trying to add another tile");
            }
            // Subscribing lets a match on the tile evict it from this cell.
            tile.OnSelfMatchHandler += HandleTileMatch;
            tileOccupant = tile;

        }

        public void HandleTileMatch(Tile tile)
        {
            // Evicting before raising the event means handlers already see an empty cell.
            EvictTile();
            // Needs at least one subscriber, since invoking an event with no handlers throws.
            CellTileMatched();
        }
        
        public Tile EvictTile()
        {
            if (tileOccupant == null)
            {
                throw new Exception("Tile does not exist in cell while trying to evict tile");
            }
            
            var tile = tileOccupant;
            // Unsubscribing stops a tile that has left this cell from evicting it later.
            tile.OnSelfMatchHandler -= HandleTileMatch;
            tileOccupant = null;
            return tile;
        }

        //Can this tile be used by the cascade system
        internal bool TileCascadable()
        {
            return !IsEmpty() && tileOccupant.Cascadable;
        }

        //Can this tile be picked up by a user controlled input
        internal bool TileUserMovable()
        {
            return !IsEmpty() && tileOccupant.Movable;
        }

        public Tile TileOccupant => tileOccupant;
    }
}

/*
 * Three enums list the named values a cell can take, each member numbered from zero.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public enum CellState
    {
        idle,
        recieving,
        recieved,
        settling
    }

    public enum CellType
    {
        space,
        block,
        /// <summary>
        /// Normal is an alias for space, so both share the value zero and compare equal.
        /// </summary>
        Normal = space
    }

    public enum GridCellType
    {
        invalid,
        valid
    }
}

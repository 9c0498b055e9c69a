/*
 * Decides the next cascade for a cell, given the grid behaviour.
 */
namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public interface IGridCascadeLogic
    {
        CascadeInfo GetNextCascade(Cell cell, GridBehaviour gridBehaviour);
    }
}

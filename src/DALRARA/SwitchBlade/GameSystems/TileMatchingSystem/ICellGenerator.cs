/*
 * Creates the back GameObject for a cell of a given type.
 */
using UnityEngine;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public interface ICellGenerator
    {
        GameObject GenerateCellBack(CellType CellType);
    }
}

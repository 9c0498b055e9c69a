/*
 * Locks the grid, optionally by a cell pattern, through a returned lens, and installs or removes
 * match logic.
 */
using DALRARA.SwitchBlade.Util.Lenses;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public interface IGridManipulation
    {
		Lens LockGrid(GridCellPattern lockPattern = null);

        void InstallMatcher(IMatchLogic cellMatch);
        void UninstallMatcher(IMatchLogic cellMatch);
    }
}

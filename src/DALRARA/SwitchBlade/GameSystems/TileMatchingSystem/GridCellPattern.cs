using UnityEngine;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    [CreateAssetMenu(menuName = "Match3/GridCellPattern")]
    public class GridCellPattern : ScriptableObject
    {
        public CellTypePattern data;
    }
}

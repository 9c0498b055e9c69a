using UnityEngine;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public interface IArtPrefabFactory
    {
        GameObject Create(Transform parent);
    }
}

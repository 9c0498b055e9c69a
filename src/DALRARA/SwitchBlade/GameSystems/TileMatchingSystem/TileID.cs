using UnityEngine;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    [CreateAssetMenu(menuName = "Match3/TileID")]
    public class TileID : ScriptableObject
    {
        public string ID;
    }
}

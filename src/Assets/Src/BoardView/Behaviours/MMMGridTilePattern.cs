/*
 * Asset wrapper, creatable from Unity's Create menu, holding one tile pattern in data.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;

[CreateAssetMenu(menuName = "Match3/MayhemTilePattern")]
public class MMMGridTilePattern : ScriptableObject
{
    public MMMTilePattern data;
}

using UnityEngine;

[CreateAssetMenu(menuName = "Match/TileVisualizer")]
public class TileVisualizerScriptable : ScriptableObject
{
    public GameObject TilePrefab;
}

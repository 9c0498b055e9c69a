/*
 * A ScriptableObject asset, created from the "Match/TileData" menu, that holds one tile type's
 * settings for MMMTileCreationFactory: its ID, art and logic prefabs, default settings, timer
 * flags and default tags. The interface members are implemented explicitly and return the public
 * fields.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util;
using UnityEngine;


[CreateAssetMenu(fileName = "TileData", menuName = "Match/TileData")]
public class MMMTileData : UnityEngine.ScriptableObject, IMMMTileData
{
    [DALRARA.SwitchBlade.Util.ScriptableObject("Assets/Can/ScriptableObjects/Tile/TileID")]
    public TileID TileID;

    public GameObject TileArt;
    public GameObject TileLogic;
    public Texture PrevewTexture;

    public TileSettings DefaultTileSettings;

    public bool IncreasesTimerOnMatch;
    public bool IncreasesTimerOnTap;

    /// <summary>
    /// Exposed read-only through DefaultTileTags, and every tile built from this asset shares the
    /// same list reference.
    /// </summary>
    [SerializeField] private List<TileTags> defaultTileTags = new List<TileTags>();

    TileID IMMMTileData.TileID { get { return TileID; } }
    GameObject IMMMTileData.TileArt { get { return TileArt; } }
    GameObject IMMMTileData.TileLogic { get { return TileLogic; } }
    TileSettings IMMMTileData.DefaultTileSettings { get { return DefaultTileSettings; } }

    public IEnumerable<TileTags> DefaultTileTags { get { return defaultTileTags; } }
}

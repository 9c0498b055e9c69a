using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

public class MMMTileManager : SwitchBladeInitializableBehaviour, ITileProducer, ITileConsumer, ITileTapMessaging, ITileQuery
{
    [SerializeField]
    private List<MMMTileData> tiles = new List<MMMTileData>();
    [SerializeField]
    private MMMTileData mayhemTile;
    [SerializeField]
    private float mayhemTileChance;

    [SwitchBladeInject]
    private MMMTile.MMMTileCreationFactory tileCreationFactory;

    public event TileTappedDelegate OnTileTappedHandler;

    private float tileSize = 1;
    private IExtraTileSettings extraTileSettings;
    private readonly LensManager<Lens> denyMayhemTiles = new LensManager<Lens>();
    private readonly Queue<MMMTileCreationMeta> forcedTiles = new Queue<MMMTileCreationMeta>();

    public TileID MayhemTileID => mayhemTile != null ? mayhemTile.TileID : null;

    public Lens DenyMayhemTilesLens()
    {
        return denyMayhemTiles.CreateLens();
    }

    public void ForceNextTile(MMMTileCreationMeta tileCreationMeta)
    {
        forcedTiles.Enqueue(tileCreationMeta);
    }

    public void SetupExtraTiles(IExtraTileSettings settings)
    {
        extraTileSettings = settings;
    }

    public void SetTileSize(float size)
    {
        tileSize = size;
    }

    public Tile RequestTile(Transform parent, params TileID[] exclude)
    {
        if (forcedTiles.Count > 0)
        {
            return RequestSpecificTile(parent, forcedTiles.Dequeue());
        }
        var meta = new MMMTileCreationMeta();
        meta.TileData = PickTileData(exclude ?? new TileID[0]);
        return RequestSpecificTile(parent, meta);
    }

    public Tile RequestSystemTile(Transform parent, int tileNumber)
    {
        if (tileNumber <= 0 || tileNumber > tiles.Count)
        {
            return RequestTile(parent);
        }
        var meta = new MMMTileCreationMeta();
        meta.TileData = tiles[tileNumber - 1];
        return RequestSpecificTile(parent, meta);
    }

    public Tile RequestSpecificTile(Transform parent, MMMTileCreationMeta tileCreationMeta)
    {
        Initialize();
        var information = new MMMTileCreationInformation(tileSize, tileCreationMeta.TileData, tileCreationMeta.Owner, tileCreationMeta.CombatEquipmentInstance);
        MMMTile tile = tileCreationFactory.Create(parent, information);
        tile.characterOwner = tileCreationMeta.Owner;
        tile.OnTileTappedHandler += HandleTileTapped;
        tile.Spawned();
        return tile;
    }

    public void ConsumeTile(Tile tile)
    {
        tile.OnTileTappedHandler -= HandleTileTapped;
        GameObject tileObject = tile.gameObject;
        tileCreationFactory.Return((MMMTile)tile);
        Destroy(tileObject);
    }

    public bool IsMayhemTile(Tile tile)
    {
        var mmmTile = tile as MMMTile;
        return (MayhemTileID != null && tile.TileID == MayhemTileID) || (mmmTile != null && mmmTile.HasTag(TileTags.mayhem));
    }

    private MMMTileData PickTileData(TileID[] exclude)
    {
        if (mayhemTile != null && !denyMayhemTiles.AnyLensesExist() && !exclude.Contains(mayhemTile.TileID) && Random.Range(0f, 1f) < mayhemTileChance)
        {
            return mayhemTile;
        }
        if (extraTileSettings != null && extraTileSettings.ExtraTiles.Any() && Random.Range(0f, 1f) < extraTileSettings.ExtraTileChanceNormalized)
        {
            var extras = extraTileSettings.ExtraTiles.ToList();
            return extras[Random.Range(0, extras.Count)];
        }
        var allowed = tiles.Where(t => !exclude.Contains(t.TileID)).ToList();
        if (allowed.Count == 0)
        {
            allowed = tiles;
        }
        return allowed[Random.Range(0, allowed.Count)];
    }

    private void HandleTileTapped(Tile tile)
    {
        if (OnTileTappedHandler != null)
        {
            OnTileTappedHandler(tile);
        }
    }
}

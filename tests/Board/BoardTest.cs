using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

// The board of SceneMatchGame as quick play loads it, with combat started.
public abstract class BoardTest : EngineTest
{
    protected static readonly string[] Colours = { "Red", "Green", "Purple", "Blue" };

    protected readonly GameObjectContext Context;
    protected readonly MMMGridManager GridManager;
    protected readonly MMMTileManager TileManager;
    protected readonly CellDragHandler DragHandler;
    protected readonly Camera Camera;

    protected BoardTest()
    {
        BattleScene.QuickPlay(BattleScene.Bootstrap()).Container.Resolve<CombatSystem>().StartCombat();
        Engine.Step();
        GridManager = Object.FindObjectOfType<MMMGridManager>();
        TileManager = GridManager.GetComponent<MMMTileManager>();
        DragHandler = GridManager.CellDragHandler;
        Camera = GridManager.gridCamera;
        Context = GridManager.GetComponent<GameObjectContext>();
    }

    protected GridBehaviour Grid => GridManager.GetComponent<GridBehaviour>();

    protected static MMMTileData Data(string colour)
    {
        return Resources.Load<MMMTileData>("Tiles/Data/" + colour + "Tile");
    }

    //A 6x6 board without runs: colour (x + 2y) % 4, with the given cells overridden
    protected static MMMTilePattern Pattern(params (int x, int y, string colour)[] overrides)
    {
        var pattern = new MMMTilePattern { width = 6, height = 6, tiles = new MMMTileData[36] };
        for (int i = 0; i < 36; i++)
        {
            pattern.tiles[i] = Data(Colours[(i % 6 + 2 * (i / 6)) % 4]);
        }
        foreach (var o in overrides)
        {
            pattern.tiles[o.y * 6 + o.x] = o.colour == null ? null : Data(o.colour);
        }
        return pattern;
    }

    protected Cell CellAt(int x, int y)
    {
        return Grid.GetCell(x, y);
    }

    protected string IdAt(int x, int y)
    {
        return CellAt(x, y).CellTile.TileID.ID;
    }

    protected PointerEventData Pointer(int x, int y)
    {
        var data = new PointerEventData(EventSystem.current);
        data.pointerId = 1;
        data.position = GridManager.GetCellScreenLocation(new GridCoordinate(x, y));
        data.pressPosition = data.position;
        data.pointerPressRaycast = new RaycastResult { module = Camera.GetComponent<BaseRaycaster>() };
        return data;
    }

    protected void Drag(int fromX, int fromY, int toX, int toY)
    {
        var press = Pointer(fromX, fromY);
        DragHandler.OnInitializePotentialDrag(press);
        DragHandler.OnBeginDrag(press);
        var move = Pointer(toX, toY);
        move.pressPosition = press.position;
        DragHandler.OnDrag(move);
        Engine.Step();
        DragHandler.OnEndDrag(move);
    }

    protected bool Settle()
    {
        bool settled = false;
        Grid.BoardSettled().Done(() => settled = true);
        Engine.RunUntil(() => settled, 600);
        return settled;
    }

    protected void AssertFullAndWithoutRuns()
    {
        for (int x = 0; x < 6; x++)
        {
            for (int y = 0; y < 6; y++)
            {
                Xunit.Assert.True(CellAt(x, y).HasTile());
            }
        }
        foreach (IMatchLogic matcher in new IMatchLogic[] { new CellMatchHorizontal(), new CellMatchVertical() })
        {
            foreach (var cell in Grid.Grid.GameBoard)
            {
                Xunit.Assert.False(matcher.CheckMatch(cell, Grid.Grid, new MMMTileComparison()).AllMatched);
            }
        }
    }
}

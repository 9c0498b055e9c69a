using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using Xunit;

public class BoardScriptingTests : BoardTest
{
    private T Scripted<T>(System.Action<T> configure = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(Context.transform, false);
        var component = go.AddComponent<T>();
        configure?.Invoke(component);
        var initializable = component as SwitchBladeInitializableBehaviour;
        if (initializable != null)
        {
            initializable.Initialize();
        }
        go.SetActive(true);
        return component;
    }

    private int Count(string id)
    {
        return Grid.Grid.GameBoard.Cast<Cell>().Count(c => c.HasTile() && c.CellTile.TileID.ID == id);
    }

    [Fact]
    public void RemovingByTagAndIdReplacingTheBoardAndForcingTheNextTile()
    {
        TileManager.DenyMayhemTilesLens();
        GridManager.InitializeGrid(Pattern((0, 0, "Mayhem"), (3, 3, "Mayhem")));
        var byTag = Scripted<RemoveTilesByTag>();
        Set(byTag, "tileTag", TileTags.mayhem);
        byTag.DispatchEvent();
        Assert.True(Settle());
        Assert.Equal(0, Count("Mayhem"));

        var forced = new MMMTileCreationMeta { TileData = Data("Mayhem") };
        TileManager.ForceNextTile(forced);
        var byId = Scripted<RemoveTilesByID>();
        Set(byId, "tileID", Data("Blue").TileID);
        byId.DispatchEvent();
        Engine.Step();
        Assert.True(Settle());
        Assert.Equal(1, Count("Mayhem"));

        var replace = Scripted<OnActionReplaceBoard>();
        var board = ScriptableObject.CreateInstance<MMMGridTilePattern>();
        board.data = Pattern();
        Set(replace, "gridTilePattern", board);
        replace.DispatchEvent();
        Assert.True(Settle());
        for (int i = 0; i < 36; i++)
        {
            Assert.Equal(board.data[i % 6, i / 6].TileID.ID, IdAt(i % 6, i / 6));
        }
    }

    [Fact]
    public void LockedBoardRefusesDragsAndTapsAreCountedAndDispatched()
    {
        GridManager.InitializeGrid(Pattern((1, 0, "Red")));
        Engine.Step();
        var tile = CellAt(2, 1).CellTile;
        var lockConfig = Scripted<BoardLockConfig>();
        Drag(2, 1, 2, 0);
        Assert.Same(tile, CellAt(2, 1).CellTile);

        lockConfig.gameObject.SetActive(false);
        Drag(2, 1, 2, 0);
        Assert.Same(tile, CellAt(2, 0).CellTile);
        Assert.True(Settle());

        var tapDispatcher = Scripted<OnTileTappedDispatcher>(d =>
        {
            d.anyTile = true;
            d.tapsToDispatch = 2;
        });
        int dispatched = 0;
        tapDispatcher.OnDispatch += () => dispatched++;
        DragHandler.OnPointerClick(Pointer(4, 4));
        Assert.Equal(0, dispatched);
        DragHandler.OnPointerClick(Pointer(4, 5));
        Assert.Equal(1, dispatched);
        var far = Pointer(4, 4);
        far.pressPosition = far.position + new Vector2(100, 0);
        DragHandler.OnPointerClick(far);
        DragHandler.OnPointerClick(Pointer(5, 5));
        Assert.Equal(1, dispatched);
    }

    [Fact]
    public void CellsMapToScreenAndTouchesToCells()
    {
        GridManager.InitializeGrid(null);
        Engine.Step();
        var cell = CellAt(4, 2);
        Vector3 centre = GridManager.GetCellScreenLocation(new GridCoordinate(4, 2));
        Assert.Equal(Camera.WorldToScreenPoint(cell.transform.position), centre);
        Vector3 bottomLeft = GridManager.GetCellScreenLocation(new GridCoordinate(4, 2), CellScreenPositionLocation.BottomLeft);
        Vector3 topRight = GridManager.GetCellScreenLocation(new GridCoordinate(4, 2), CellScreenPositionLocation.TopRight);
        Assert.Equal(Camera.WorldToScreenPoint(cell.transform.position + new Vector3(0.5f, 0.5f)), topRight);
        Assert.True(bottomLeft.x < centre.x && bottomLeft.y < centre.y);

        Tile tapped = null;
        GridManager.TapTileMessaging.OnTileTappedHandler += t => tapped = t;
        var touch = Pointer(4, 2);
        touch.position = Vector2.Lerp(bottomLeft, centre, 0.2f);
        touch.pressPosition = touch.position;
        DragHandler.OnPointerClick(touch);
        Assert.Same(cell.CellTile, tapped);

        tapped = null;
        touch.position = new Vector2(-50, -50);
        touch.pressPosition = touch.position;
        DragHandler.OnPointerClick(touch);
        Assert.Null(tapped);
    }

    [Fact]
    public void PointyFingerWalksItsCellsAndTheReverseMaskOpensOverItsCells()
    {
        GridManager.InitializeGrid(Pattern());
        Context.Container.Bind<PointyFinger.Factory>().AsSingle();
        Context.Container.Bind<ReverseMaskContainer.Factory>().AsSingle();
        Vector3 start = GridManager.GetCellScreenLocation(new GridCoordinate(0, 0), CellScreenPositionLocation.Center);
        Vector3 end = GridManager.GetCellScreenLocation(new GridCoordinate(3, 0), CellScreenPositionLocation.Center);
        var finger = Scripted<GridPointyFingerConfig>(c =>
        {
            Set(c, "PointyFingerGridCoords", new System.Collections.Generic.List<GridCoordinate> { new GridCoordinate(0, 0), new GridCoordinate(3, 0) });
            Set(c, "Loop", false);
        });
        PointyFinger hand = Object.FindObjectOfType<PointyFinger>();
        Assert.Equal(start, hand.Hand.position);
        Engine.RunFor(3f);
        Assert.Equal(end, hand.Hand.position);
        finger.gameObject.SetActive(false);
        Engine.Step();
        Assert.Null(Object.FindObjectOfType<PointyFinger>());

        var mask = Scripted<ReverseMaskConfig>(c =>
        {
            Set(c, "bottomLeftGrid", new GridCoordinate(1, 1));
            Set(c, "topRightGrid", new GridCoordinate(2, 3));
            Context.Container.Inject(c);
        });
        Rect opened = Object.FindObjectOfType<ReverseMask>().ScreenRect;
        Assert.Equal(GridManager.GetCellScreenLocation(new GridCoordinate(1, 1), CellScreenPositionLocation.BottomLeft).x, opened.xMin, 3);
        Assert.Equal(GridManager.GetCellScreenLocation(new GridCoordinate(2, 3), CellScreenPositionLocation.TopRight).y, opened.yMax, 3);
    }

    [Fact]
    public void RemovingAnOwnersTilesTakesOnlyThose()
    {
        GridManager.InitializeGrid(Pattern());
        GameObject ownerObject = new GameObject("Owner");
        ownerObject.SetActive(false);
        CharacterController owner = ownerObject.AddComponent<CharacterController>();
        TileManager.ForceNextTile(new MMMTileCreationMeta { TileData = Data("Mayhem"), Owner = owner });
        var byId = Scripted<RemoveTilesByID>();
        Set(byId, "tileID", Data("Blue").TileID);
        byId.DispatchEvent();
        Engine.Step();
        Assert.True(Settle());
        System.Func<int> owned = () => Grid.Grid.GameBoard.Cast<Cell>().Count(c => c.HasTile() && ((MMMTile)c.CellTile).characterOwner == owner);
        Assert.Equal(1, owned());

        GridManager.RemoveAllTilesOfCharacter(owner);
        Assert.True(Settle());
        Assert.Equal(0, owned());
        AssertFullAndWithoutRuns();
    }
}

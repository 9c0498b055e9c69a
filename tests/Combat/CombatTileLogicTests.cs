using System;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using Xunit;
using Zenject;

public class CombatTileLogicTests : EngineTest
{
    Context context;
    CombatSystem combat;
    IGridAction gridAction;
    GridBehaviour grid;

    void Battle()
    {
        var bootstrap = BattleScene.Bootstrap();
        context = BattleScene.QuickPlay(bootstrap);
        combat = context.Container.Resolve<CombatSystem>();
        gridAction = context.Container.Resolve<IGridAction>();
        grid = (GridBehaviour)gridAction.GridManipulation;
        Engine.Step();
    }

    static MMMTileData Data(string colour)
    {
        return Resources.Load<MMMTileData>("Tiles/Data/" + colour + "Tile");
    }

    // A tile whose logic prefab holds the given pieces, put on the board at (x, 0) as ReplaceTile puts one.
    MMMTile Place(int x, Action<GameObject> logic)
    {
        var data = ScriptableObject.CreateInstance<MMMTileData>();
        data.TileID = ScriptableObject.CreateInstance<TileID>();
        data.TileID.ID = "Special" + x;
        data.TileArt = Data("Red").TileArt;
        data.DefaultTileSettings = Data("Red").DefaultTileSettings;
        data.TileLogic = new GameObject("SpecialLogic");
        logic(data.TileLogic);
        gridAction.ReplaceTile(data, new GridCoordinate(x, 0));
        return (MMMTile)grid.GetCell(x, 0).CellTile;
    }

    [Fact]
    public void TileLogicConsumesItsTileOrReplacesItByTheMayhemState()
    {
        Battle();
        var red = new List<MMMTileData> { Data("Red") };
        var consume = Place(0, go => go.AddComponent<ConsumeTile>());
        var replace = Place(1, go => Set(go.AddComponent<ReplaceTile>(), "possibleTileReplacement", red));
        var hatch = Place(2, go => Set(Set(go.AddComponent<EggTile>(), "possibleTileReplacement", red), "tileReplacementChance", 1f));
        var addled = Place(3, go => Set(Set(go.AddComponent<EggTile>(), "possibleTileReplacement", red), "tileReplacementChance", 0f));
        var animated = Place(4, go => Set(go.AddComponent<OnActionTileAnimationTrigger>(), "trigger", "Wiggle"));
        Func<int, Tile> at = x => grid.GetCell(x, 0).CellTile;
        Assert.Equal(MayhemSystemState.attack, combat.LeftTeamFacade.MayhemSystemInformation.GetMayhemState().Current);

        foreach (var tile in new[] { consume, replace, hatch, addled, animated })
        {
            ((IActionResponder)tile.GetComponentInChildren(typeof(IActionResponder), true)).DispatchEvent();
        }
        Assert.True(animated.animator.GetBool("Wiggle"));
        Assert.Same(animated, at(4));
        Assert.Equal("Red", at(1).TileID.ID);
        Assert.Equal("Red", at(2).TileID.ID);
        Assert.True(Engine.RunUntil(() => at(0) != consume && at(3) != addled, 300));

        var mayhem = (MayhemSystem)combat.LeftTeamFacade.MayhemSystemInformation;
        mayhem.AddPoints(mayhem.MaxMayhemPoints);
        Assert.Equal(MayhemSystemState.mayhem, mayhem.MayhemState.Current);
        replace = Place(1, go => Set(go.AddComponent<ReplaceTile>(), "possibleTileReplacement", red));
        hatch = Place(2, go => Set(Set(go.AddComponent<EggTile>(), "possibleTileReplacement", red), "tileReplacementChance", 1f));
        replace.GetComponentInChildren<ReplaceTile>(true).DispatchEvent();
        hatch.GetComponentInChildren<EggTile>(true).DispatchEvent();
        Assert.NotEqual("Red", at(1) == null ? null : at(1).TileID.ID);
        Assert.NotEqual("Red", at(2) == null ? null : at(2).TileID.ID);
        Assert.True(Engine.RunUntil(() => at(1) != replace && at(2) != hatch, 300));
    }

    [Fact]
    public void BoardRespondersForceTheNextTileLockTheBoardAndEndTheTouches()
    {
        Battle();
        var template = new GameObject("Logic");
        template.SetActive(false);
        Set(template.AddComponent<OnActionSetNextTile>(), "tile", Data("Purple"));
        template.AddComponent<OnActionLockBoard>();
        template.AddComponent<OnActionCancelGridTouch>();
        var owner = combat.LeftTeamFacade.CombatTeam.CurrentCharacterSystem;
        var logic = owner.SpawnCombatLogic(null, new QueueSegmentVisual(), template);
        logic.SetActive(true);
        var tiles = context.Container.Resolve<MMMTileManager>();
        var cell = grid.GetCell(2, 2);
        Assert.False(grid.IsCellLocked(cell));
        var drag = context.Container.Resolve<IGridInfo>().CellDragHandler;
        Set(drag, "cellLayerMask", (LayerMask)(1 << LayerMask.NameToLayer("Cell")));
        var boardCamera = new GameObject("BoardCamera", typeof(Camera), typeof(UnityEngine.EventSystems.PhysicsRaycaster));
        boardCamera.GetComponent<Camera>().orthographic = true;
        boardCamera.transform.position = cell.transform.position - 10 * Vector3.forward;
        var press = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        press.pointerId = 1;
        press.pointerPressRaycast = new UnityEngine.EventSystems.RaycastResult { module = boardCamera.GetComponent<UnityEngine.EventSystems.PhysicsRaycaster>() };
        press.position = press.pressPosition = boardCamera.GetComponent<Camera>().WorldToScreenPoint(cell.transform.position);
        drag.OnInitializePotentialDrag(press);
        drag.OnBeginDrag(press);
        var dropped = new List<CellDroppedReason>();
        drag.CellDroppedHandler += (touch, reason) => dropped.Add(reason);

        logic.GetComponent<OnActionSetNextTile>().DispatchEvent();
        logic.GetComponent<OnActionLockBoard>().DispatchEvent();
        logic.GetComponent<OnActionCancelGridTouch>().DispatchEvent();
        var next = (MMMTile)tiles.RequestTile(null);
        Assert.Equal("Purple", next.TileID.ID);
        Assert.Same(owner, next.characterOwner);
        Assert.True(grid.IsCellLocked(cell));
        Assert.Equal(new[] { CellDroppedReason.ForcedEnd }, dropped);
    }
}

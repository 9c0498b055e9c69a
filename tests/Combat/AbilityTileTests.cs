using System.Linq;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using Xunit;

public class AbilityTileTests : EngineTest
{
    static MMMTilePattern BlueRunOneSwapAway()
    {
        var colours = new[] { "Blue", "Green", "Purple", "Red" };
        var pattern = new MMMTilePattern { width = 6, height = 6, tiles = new MMMTileData[36] };
        for (int i = 0; i < 36; i++)
        {
            pattern.tiles[i] = Resources.Load<MMMTileData>("Tiles/Data/" + colours[(i % 6 + 2 * (i / 6)) % 4] + "Tile");
        }
        pattern.tiles[7] = pattern.tiles[0];
        return pattern;
    }

    // A finger on the board at a cell, held for one frame; lifted, it leaves the board.
    static void Touch(Cell cell, TouchPhase phase)
    {
        Input.SetTouches(new UnityEngine.Touch { position = Object.FindObjectOfType<MMMGridManager>().GetCellScreenLocation(cell.CellCoordinate), phase = phase });
        Engine.Step();
        if (phase == TouchPhase.Ended)
        {
            Input.SetTouches();
        }
    }

    [Fact]
    public void PowerReachingTheCostSpawnsTheAbilityTileWhoseTapRunsItsSequenceOnTheEnemyAndLeavesItsOwnerDodging()
    {
        var bootstrap = BattleScene.Bootstrap();
        var context = BattleScene.Build(bootstrap, bootstrap.Resolve<EncounterFactoryQuickPlay>().Create(new QuickPlayEncounterConfig { Difficulty = 10f, MaxOpponents = 1 }));
        var combat = context.Container.Resolve<CombatSystem>();
        context.Container.Resolve<IGridAction>().InitializeGrid(BlueRunOneSwapAway());
        Engine.Run(2);
        var grid = (GridBehaviour)context.Container.Resolve<IGridAction>().GridManipulation;
        var team = combat.LeftTeamFacade.CombatTeam;
        var owner = team.CurrentCharacterSystem;
        var ability = team.CurrentCombatCharacter.BoardAbilityInstances.Single();
        Assert.Equal(DamageType.Blue, ability.Colour);
        ability.AddPower(ability.Cost - 3);
        var abilityTile = Resources.Load<MMMTileData>("Tiles/Data/BlueAbilityTile");
        System.Func<Cell> abilityCell = () => grid.Grid.GameBoard.Cast<Cell>().FirstOrDefault(c => c.HasTile() && c.CellTile.TileID == abilityTile.TileID);
        var enemy = combat.RightTeamFacade.CombatTeam.CurrentCombatCharacter;
        var health = enemy.CurrentHealth.Current;

        var turn = ((CharacterTurnController)combat.LeftTeamFacade.CharacterTurnControl).PrepareTurnAction();
        Engine.Run(5);
        Touch(grid.GetCell(1, 1), TouchPhase.Began);
        Touch(grid.GetCell(0, 1), TouchPhase.Moved);
        Touch(grid.GetCell(0, 1), TouchPhase.Ended);
        Engine.Run(10);
        var settled = context.Container.Resolve<IGridInfo>().GridEvents.BoardSettled();
        Engine.RunUntil(() => settled.IsResolved(), 300);

        Assert.Equal(0, ability.CurrentPower);
        var cell = abilityCell();
        Assert.NotNull(cell);
        Assert.Same(owner, ((MMMTile)cell.CellTile).characterOwner);
        var processor = (CombatAbilityProcessor)combat.LeftTeamFacade.CombatAbilityProcessor;
        Assert.False(processor.HasAbilities());
        Touch(cell, TouchPhase.Began);
        Touch(cell, TouchPhase.Ended);
        Engine.RunUntil(() => !processor.HasAbilities(), 600);

        var blue = team.CurrentCombatCharacter.Stats.GetStat(CharacterStatType.BlueStat).TotalStatValue;
        Assert.True(blue > 0);
        Assert.Equal(health - blue, enemy.CurrentHealth.Current);
        Assert.Equal(0.25f, team.CurrentCombatCharacter.StatBag.DodgeChance.Current);
        Transform statuses = context.Container.Resolve<BattleHUD>().transform.Find("PlayerSide/StatusEffects");
        Assert.Equal(StatusEffectVisualType.Dodge, statuses.GetComponentInChildren<StatusEffectQueuePlacement>().VisualType);
        Engine.RunUntil(() => abilityCell() == null, 300);
        Assert.Null(abilityCell());
        Engine.RunUntil(() => !turn.IsPending(), 1200);
        Assert.True(turn.IsResolved());

        var round = combat.CombatTurnManager.ObservableRoundNumber;
        int started = round.Current;
        MatchBoot.WinUntil(context.Container, () => round.Current > started);
        Assert.Equal(started + 1, round.Current);
        Assert.Equal(0f, team.CurrentCombatCharacter.StatBag.DodgeChance.Current);
        Assert.Null(statuses.GetComponentInChildren<StatusEffectQueuePlacement>());
    }
}

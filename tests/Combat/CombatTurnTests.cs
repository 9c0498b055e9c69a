using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using Xunit;
using Zenject;

public class CombatTurnTests : EngineTest
{
    static CombatSystem QuickPlayBattle()
    {
        SceneContext context;
        return QuickPlayBattle(out context);
    }

    static CombatSystem QuickPlayBattle(out SceneContext context, MMMTilePattern pattern = null)
    {
        var bootstrap = BattleScene.Bootstrap();
        context = BattleScene.QuickPlay(bootstrap);
        var combat = context.Container.Resolve<CombatSystem>();
        if (pattern != null)
        {
            context.Container.Resolve<IGridAction>().InitializeGrid(pattern);
        }
        Engine.Step();
        return combat;
    }

    internal class Ability : IBoardEquipment
    {
        public MMMTileData Tile;
        public DamageType Colour { get; set; } = DamageType.Red;
        public int Cost { get; set; } = 10;
        public MMMTileData TileToSpawn { get { return Tile; } }
    }

    [Fact]
    public void TheAITurnAddsAttacksAndAbilityPowerWithinItsCharactersRanges()
    {
        var combat = QuickPlayBattle();
        var team = combat.RightTeamFacade.CombatTeam;
        var ai = (AITurnController)combat.RightTeamFacade.CharacterTurnControl;
        Assert.NotNull(ai.BeginPreparePhase);
        var characterAI = team.CurrentCombatCharacter.CombatCharacterAI;
        var inMayhem = combat.RightTeamFacade.MayhemSystemInformation.GetMayhemState().Current == MayhemSystemState.mayhem;
        var rhythm = team.CurrentCharacterSystem.AttackRhythmSystem;
        var colours = new[] { DamageType.Red, DamageType.Green, DamageType.Blue, DamageType.Purple };
        var tiles = new List<int>();
        var total = 0;
        rhythm.AttackAdded += () =>
        {
            var now = colours.Sum(c => rhythm.GetAmountOfDamage(c));
            tiles.Add(now - total);
            total = now;
        };
        var power = new List<int>();
        var tile = ScriptableObject.CreateInstance<MMMTileData>();
        tile.TileLogic = new GameObject("AbilityLogic");
        var ability = new BoardAbilityInstance.Factory().Create(team.CurrentAbilityPowerSystem, new Ability { Tile = tile }, null, null);
        team.CurrentCombatCharacter.BoardAbilityInstances.Insert(0, ability);
        var gained = 0;
        team.CurrentAbilityPowerSystem.OnTileColorReceivePower += (colour, amount) =>
        {
            power.Add(amount);
            gained += colour == ability.Colour ? amount : 0;
        };
        ability.AddPower(ability.Cost);

        var prepared = ai.PrepareTurnAction();
        Engine.RunUntil(() => !prepared.IsPending(), 3000);

        Assert.True(prepared.IsResolved());
        Assert.InRange(tiles.Count, inMayhem ? characterAI.MayhemMinMatch : characterAI.MinMatch, inMayhem ? characterAI.MayhemMaxMatch : characterAI.MaxMatch);
        Assert.All(tiles, t => Assert.InRange(t, inMayhem ? characterAI.MayhemMinTilePerMatch : characterAI.MinTilePerMatch, inMayhem ? characterAI.MayhemMaxTilePerMatch : characterAI.MaxTilePerMatch));
        Assert.Equal(tiles.Count, rhythm.AttacksInQueue.Current);
        Assert.Equal(tiles, power);
        Assert.Equal(gained, ability.CurrentPower);
    }

    [Fact]
    public void MayhemPointsFillToMayhemWhichSwapsInTheMayhemMatchersAndOutAgain()
    {
        SceneContext context;
        var combat = QuickPlayBattle(out context);
        Engine.Step();
        var mayhem = (MayhemSystem)combat.LeftTeamFacade.MayhemSystemInformation;
        var grid = (GridBehaviour)context.Container.Resolve<IGridAction>().GridManipulation;
        var matchers = Field<List<IMatchLogic>>(grid, "matchers");
        mayhem.ResetPoints();
        Assert.Equal(MayhemSystemState.attack, mayhem.MayhemState.Current);

        mayhem.AddPoints(mayhem.MaxMayhemPoints / 2);
        Assert.Equal(MayhemSystemState.attack, mayhem.MayhemState.Current);
        Assert.DoesNotContain(matchers, m => m is MayhemMatchHorizontal);
        mayhem.AddPoints(mayhem.MaxMayhemPoints);
        Assert.Equal(mayhem.MaxMayhemPoints, mayhem.MayhemPoints.Current);
        Assert.Equal(MayhemSystemState.mayhem, mayhem.MayhemState.Current);
        Assert.Contains(matchers, m => m is MayhemMatchHorizontal);
        Assert.Contains(matchers, m => m is MayhemMatchVertical);

        mayhem.ResetPoints();
        Assert.Equal(MayhemSystemState.attack, mayhem.MayhemState.Current);
        Assert.DoesNotContain(matchers, m => m is MayhemMatchHorizontal || m is MayhemMatchVertical);
    }

    static CharacterSystemLocation LocationOf(CharacterController character)
    {
        var lens = Field<ICombatLocationLens>(character, "locationLens");
        return lens.ObservableLocation.Current.Location;
    }

    [Fact]
    public void SwitchingCharactersMovesThemThroughTheLocationLenses()
    {
        var combat = QuickPlayBattle();
        var team = combat.LeftTeamFacade.CombatTeam;
        var characters = team.GetAllCombatCharacters().ToList();
        Assert.True(characters.Count > 1);
        var first = team.CurrentCharacterSystem;
        Assert.Equal(CharacterSystemLocation.InBattle, LocationOf(first));

        Assert.True(team.TrySwitchCharacter(characters[1], CharacterSwitchReason.Auto));
        var second = team.CurrentCharacterSystem;
        Assert.NotSame(first, second);
        Assert.Equal(CharacterSystemLocation.InBattle, LocationOf(second));
        Assert.Equal(CharacterSystemLocation.OutOfBattle, LocationOf(first));

        var support = first.RequestCharacterLocationLens(CharacterSystemLocation.Support, 1);
        Assert.Equal(CharacterSystemLocation.Support, LocationOf(first));
        support.Finish();
        Assert.Equal(CharacterSystemLocation.OutOfBattle, LocationOf(first));

        Assert.False(team.SwitchCharacterIfCharacterDead());
        second.CombatCharacterInstance.DamageCharacter(second.CombatCharacterInstance.MaxHealth);
        Assert.True(team.SwitchCharacterIfCharacterDead());
        Assert.NotSame(second, team.CurrentCharacterSystem);
        Assert.False(team.CurrentCombatCharacter.IsCharacterDead());
        Assert.Equal(CharacterSystemLocation.InBattle, LocationOf(team.CurrentCharacterSystem));
        Assert.Equal(CharacterSystemLocation.OutOfBattle, LocationOf(second));
    }

    static MMMTilePattern RedRunOneSwapAway()
    {
        var colours = new[] { "Red", "Green", "Purple", "Blue" };
        var pattern = new MMMTilePattern { width = 6, height = 6, tiles = new MMMTileData[36] };
        for (int i = 0; i < 36; i++)
        {
            pattern.tiles[i] = Resources.Load<MMMTileData>("Tiles/Data/" + colours[(i % 6 + 2 * (i / 6)) % 4] + "Tile");
        }
        pattern.tiles[7] = Resources.Load<MMMTileData>("Tiles/Data/RedTile");
        return pattern;
    }

    [Fact]
    public void APlayerMatchAddsAnAttackPowersItsColourAndExtendsTheTimerUntilTimeRunsOut()
    {
        SceneContext context;
        var combat = QuickPlayBattle(out context, RedRunOneSwapAway());
        Engine.Step();
        var team = combat.LeftTeamFacade.CombatTeam;
        var player = (CharacterTurnController)combat.LeftTeamFacade.CharacterTurnControl;
        Assert.NotNull(player.BeginPreparePhase);
        var rhythm = team.CurrentCharacterSystem.AttackRhythmSystem;
        var red = new BoardAbilityInstance.Factory().Create(team.CurrentAbilityPowerSystem, new Ability { Cost = 100 }, null, null);
        var blue = new BoardAbilityInstance.Factory().Create(team.CurrentAbilityPowerSystem, new Ability { Colour = DamageType.Blue, Cost = 100 }, null, null);
        var firstAttack = -1;
        rhythm.AttackAdded += () => firstAttack = firstAttack < 0 ? rhythm.GetAmountOfDamage(DamageType.Red) : firstAttack;
        var timer = (MatchTimer)combat.LeftTeamFacade.MatchTimer;
        var added = 0f;
        timer.OnTimerIncreasedBy += amount => added += amount;

        var prepared = player.PrepareTurnAction();
        Engine.Run(5);
        Assert.Equal(1f, timer.TimeLeftNormalized.Current);
        MatchBoot.Swipe(context.Container, 1, 1, 0, 1);
        Engine.RunUntil(() => firstAttack >= 0, 300);

        Assert.Equal(3, firstAttack);
        Assert.Equal(3, red.CurrentPower);
        Assert.Equal(0, blue.CurrentPower);
        Assert.True(added > 0f);
        Assert.True(prepared.IsPending());
        Engine.RunUntil(() => !prepared.IsPending(), 1200);
        Assert.True(prepared.IsResolved());
        Assert.Equal(0f, timer.TimeLeftNormalized.Current);
    }
}

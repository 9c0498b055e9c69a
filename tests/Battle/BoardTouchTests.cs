using System.Linq;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using Xunit;
using Zenject;

public class BoardTouchTests : EngineTest
{
    [Fact]
    public void ATouchDraggedAcrossTwoCellsOfTheMatchSceneSwapsTheirTilesAndTheMatchesAttackShowsTheEnemysDodge()
    {
        MutableEncounterInstance encounter;
        DiContainer match = MatchBoot.QuickPlay(DataPath, out encounter);
        bool started = false;
        match.Resolve<CombatDirector>().OnBattleStart += () => started = true;
        Assert.True(Engine.RunUntil(() => started, 900));

        // Colour (x + 2y) % 4 without runs; two reds above (1,0) so that moving the red of (0,0) there makes a column of three.
        string[] colours = { "Red", "Green", "Purple", "Blue" };
        MMMTilePattern pattern = new MMMTilePattern { width = 6, height = 6, tiles = new MMMTileData[36] };
        for (int i = 0; i < 36; i++)
        {
            pattern.tiles[i] = Resources.Load<MMMTileData>("Tiles/Data/" + colours[(i % 6 + 2 * (i / 6)) % 4] + "Tile");
        }
        pattern.tiles[7] = pattern.tiles[13] = pattern.tiles[0];
        MMMGridManager board = Object.FindObjectOfType<MMMGridManager>();
        board.PopulateGrid(pattern);
        GridBehaviour grid = (GridBehaviour)board.GridManipulation;
        Tile green = grid.GetCell(1, 0).CellTile;
        CombatSystem combat = match.Resolve<CombatSystem>();
        AttackRhythmSystem rhythm = combat.LeftTeamFacade.CombatTeam.CurrentCharacterSystem.AttackRhythmSystem;
        combat.RightTeamFacade.CombatTeam.CurrentCombatCharacter.StatBag.DodgeChance.RequestModifier(1f);
        int attacks = 0;
        rhythm.AttackAdded += () => attacks++;

        MatchBoot.Swipe(match, 0, 0, 1, 0);

        Assert.Same(green, grid.GetCell(0, 0).CellTile);
        Assert.True(Engine.RunUntil(() => attacks > 0, 300));
        Assert.Equal(1, attacks);
        Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Any(t => t.text == "Dodge!"), 900));
    }

    [Fact]
    public void MayhemTilesSpawnInPlayAndDraggedMatchesOfThemChargeThePlayersMayhem()
    {
        MutableEncounterInstance encounter;
        DiContainer match = MatchBoot.QuickPlay(DataPath, out encounter);
        MMMTileManager tiles = match.Resolve<MMMTileManager>();
        IMayhemSystemInformation mayhem = match.Resolve<CombatSystem>().LeftTeamFacade.MayhemSystemInformation;
        int matched = 0;
        match.Resolve<IGridInfo>().GridEvents.OnMatchHandler += (cells, tileIDMatches) => matched += tileIDMatches.Where(m => m.Key == tiles.MayhemTileID).Sum(m => m.Value.Count());

        MatchBoot.WinUntil(match, () => mayhem.GetMayhemPoints().Current > 0);
        Assert.True(matched >= 3);
        Assert.Equal(Mathf.Min(25f * matched, mayhem.MaxMayhemPoints), mayhem.GetMayhemPoints().Current);
    }
}

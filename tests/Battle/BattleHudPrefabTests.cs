using System.Linq;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

// The battle HUD as SceneMatchGame builds it from Prefabs/UI/BattleHUD, with quick play started through the program.
public class BattleHudPrefabTests : EngineTest
{
    DiContainer Battle(out BattleHUD hud, out TeamFacade player)
    {
        MutableEncounterInstance encounter;
        DiContainer match = MatchBoot.QuickPlay(DataPath, out encounter);
        bool started = false;
        match.Resolve<CombatDirector>().OnBattleStart += () => started = true;
        Engine.RunUntil(() => started, 900);
        Engine.Run(30);
        hud = match.Resolve<BattleHUD>();
        player = match.Resolve<CombatSystem>().LeftTeamFacade;
        return match;
    }

    static Sprite Icon()
    {
        return (Sprite)Placeholders.BlankAsset(typeof(Sprite), "Icon");
    }

    static T Part<T>(BattleHUD hud, string path) where T : Component
    {
        return hud.transform.Find(path).GetComponent<T>();
    }

    [Fact]
    public void QueuedAbilitiesShowTheirIconsBeforeTheAttackComboInTurnOrder()
    {
        BattleHUD hud;
        TeamFacade player;
        DiContainer match = Battle(out hud, out player);
        var red = Icon();
        Set(match.Resolve<ICombatColourIconMapper>(), "RedIcon", red);
        var first = new QueueSegmentVisual { Sprite = Icon() };
        var second = new QueueSegmentVisual { Sprite = Icon() };

        player.CombatAbilityProcessor.EnqueueCombatLogicSequence(null, new GameObject("First"), first);
        player.CombatTeam.CurrentCharacterSystem.AttackRhythmSystem.AddAttack(new Attack(DamageType.Red, 3));
        player.CombatAbilityProcessor.EnqueueCombatLogicSequence(null, new GameObject("Second"), second);
        Engine.Run(10);

        var queue = Part<AbilityQueueVisualizer>(hud, "PlayerSide/AbilityQueue");
        var icons = queue.GetComponentsInChildren<AbilityQueuePlacement>().Select(p => Field<Image>(Field<AbilityQueueVisual>(p, "visual"), "image").sprite).ToList();
        Assert.Equal(new[] { first.Sprite, second.Sprite, red }, icons);
        var visual = Field<AbilityQueueVisual>(queue.GetComponentInChildren<AbilityQueuePlacement>(), "visual");
        Assert.True(Field<Animator>(visual, "animator").GetCurrentAnimatorStateInfo(0).IsName("AbilityQueueVisualIdle"));
        Assert.Empty(Part<AbilityQueueVisualizer>(hud, "EnemySide/AbilityQueue").GetComponentsInChildren<AbilityQueuePlacement>());
    }

    [Fact]
    public void StatusEffectIconsAreClaimedFromThePoolAndReleasedWhenTheirLensEnds()
    {
        BattleHUD hud;
        TeamFacade player;
        Battle(out hud, out player);
        var queue = Part<StatusEffectQueue>(hud, "PlayerSide/StatusEffects");
        var bag = player.CombatTeam.CurrentCombatCharacter.VisualStatusEffectBag;

        var poison = bag.CheckOutStatusLens(StatusEffectVisualType.Poison);
        Engine.Run(10);
        var placement = queue.GetComponentInChildren<StatusEffectQueuePlacement>();
        var visual = Field<StatusEffectQueueVisual>(placement, "visual");
        Assert.Equal(StatusEffectVisualType.Poison, placement.VisualType);
        Assert.Equal("StatusEffectPoison", Field<Image>(visual, "image").sprite.name);
        Assert.True(Field<Animator>(visual, "animator").GetCurrentAnimatorStateInfo(0).IsName("StatusEffectQueueVisualActive"));

        poison.Finish();
        Engine.Run(10);
        Assert.Null(queue.GetComponentInChildren<StatusEffectQueuePlacement>());
        Assert.False(placement.gameObject.activeSelf || visual.gameObject.activeSelf);

        bag.CheckOutStatusLens(StatusEffectVisualType.Daze);
        Engine.Run(10);
        Assert.Same(placement, queue.GetComponentInChildren<StatusEffectQueuePlacement>());
        Assert.Equal(StatusEffectVisualType.Daze, placement.VisualType);
    }

    [Fact]
    public void AbilityBarsOpenOnlyOverTheCurrentCharactersAbilitiesAndFillWithPower()
    {
        BattleHUD hud;
        TeamFacade player;
        Battle(out hud, out player);
        var ability = player.CombatTeam.CurrentCombatCharacter.BoardAbilityInstances[0];
        var bars = Enumerable.Range(0, 4).Select(i => Part<AbilityBarUI>(hud, "PlayerSide/Ability" + i)).ToList();
        var count = player.CombatTeam.CurrentCombatCharacter.BoardAbilityInstances.Count;

        Assert.All(bars, b => Assert.Equal(b.abilityIndex < count, b.Animator.GetCurrentAnimatorStateInfo(0).IsName("AbilityCompActive")));
        Assert.Same(ability.AbilityIcon, bars[0].abilityBar.sprite);
        ability.AddPower(ability.Cost - ability.CurrentPower);
        Engine.RunFor(1f);
        Assert.Equal(1f, bars[0].abilityBar.fillAmount, 3);
    }

    [Fact]
    public void HealthTimerAndMayhemBarsFollowTheirTeamsAndTheHudsLenses()
    {
        BattleHUD hud;
        TeamFacade player;
        DiContainer match = Battle(out hud, out player);
        var enemy = match.Resolve<CombatSystem>().RightTeamFacade.CombatTeam.CurrentCombatCharacter;
        var playerBar = Part<HealthBar>(hud, "PlayerSide/HealthBar");
        var enemyBar = Part<HealthBar>(hud, "EnemySide/HealthBar");
        Assert.Equal(enemy.Representation.LocalizedName.ToUpper(), enemyBar.characterName.text);

        enemy.DamageCharacter(enemy.MaxHealth / 2);
        Engine.RunFor(1f);
        float lost = 1f - enemy.CurrentHealth.Current / (float)enemy.MaxHealth;
        Assert.Equal(lost, enemyBar.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);
        Assert.Equal(0f, enemyBar.Animator.GetCurrentAnimatorStateInfo(1).normalizedTime, 3);
        Assert.Equal(0f, playerBar.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);

        var timer = hud.transform.Find("PlayerSide/Timer/Handle").gameObject;
        var mayhem = Part<MayhemBarUI>(hud, "PlayerSide/MayhemBar");
        Assert.Equal(1f, player.MatchTimer.TimeLeftNormalized.Current);
        Assert.False(timer.GetComponentInChildren<Image>().enabled);
        var pieces = hud.RequestBattleHUDPieceLens(true, true, false, false);
        Assert.False(timer.activeSelf || mayhem.disableHandle.activeSelf);
        pieces.Finish();
        Assert.True(timer.activeSelf && mayhem.disableHandle.activeSelf);
        player.MayhemSystemInformation.AddPoints(player.MayhemSystemInformation.MaxMayhemPoints / 2f - player.MayhemSystemInformation.GetMayhemPoints().Current);
        Engine.RunFor(1f);
        Assert.Equal(0.5f, mayhem.mayhemBar.fillAmount, 3);

        bool ended = false;
        match.Resolve<CombatSystem>().CombatTurnManager.OnTurnEnd += (team, round) => ended = true;
        MatchBoot.Swipe(match, 0, 0, 1, 0);
        Engine.RunUntil(() => ended, 900);
        Engine.RunFor(1f);
        lost = enemyBar.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        Assert.True(lost > 0f);
        Assert.Equal(lost, enemyBar.Animator.GetCurrentAnimatorStateInfo(1).normalizedTime, 3);
    }
}

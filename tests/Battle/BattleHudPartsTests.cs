using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class BattleHudPartsTests : EngineTest
{
    public static GameObjectContext PlayerSide(Context battle)
    {
        var side = new GameObject("PlayerSide", typeof(RectTransform));
        side.transform.SetParent(battle.transform, false);
        var context = side.AddComponent<GameObjectContext>();
        side.AddComponent<MatchCharacterUIInstaller>().teamType = TeamType.Player;
        context.Construct(battle.Container);
        return context;
    }

    public static T Part<T>(GameObjectContext side, Action<T> setUp = null) where T : DALRARA.SwitchBlade.SwitchBladeInitializableBehaviour
    {
        var gameObject = new GameObject(typeof(T).Name, typeof(RectTransform));
        gameObject.transform.SetParent(side.transform, false);
        var component = gameObject.AddComponent<T>();
        Placeholders.Fill(component);
        setUp?.Invoke(component);
        component.Initialize();
        return component;
    }

    [Fact]
    public void TimerAbilityBarAndAttackCounterFollowTheTeam()
    {
        SceneContext context;
        var combat = BattleScene.QuickPlayBattle(out context);
        var facade = combat.LeftTeamFacade;
        var team = facade.CombatTeam;
        var side = PlayerSide(context);
        var tile = ScriptableObject.CreateInstance<MMMTileData>();
        tile.TileLogic = new GameObject("AbilityLogic");
        var ability = new BoardAbilityInstance.Factory().Create(team.CurrentAbilityPowerSystem, new CombatTurnTests.Ability { Tile = tile }, null, Resources.Load<Sprite>("Sprites/AbilityIcon"));
        team.CurrentCombatCharacter.BoardAbilityInstances.Add(ability);

        var timerUI = Part<MatchTimerUI>(side);
        var bar = Part<AbilityBarUI>(side, b =>
        {
            b.abilityIndex = team.CurrentCombatCharacter.BoardAbilityInstances.IndexOf(ability);
            b.Animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/AbilityComp");
        });
        var counter = Part<ChargeUp>(side);

        var timer = (MatchTimer)facade.MatchTimer;
        timer.SetMatchTime(10f);
        Engine.RunFor(2f);
        var left = facade.MatchTimer.TimeLeftNormalized.Current;
        Assert.InRange(left, 0.75f, 0.85f);
        Assert.True(Field<Image>(timerUI, "fuseImage").enabled);
        var timerAnimator = Field<Animator>(timerUI, "timerAnimatior");
        Assert.True(timerAnimator.GetCurrentAnimatorStateInfo(0).IsName("BattleHudTimer"));
        Assert.Equal(1f - left, timerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
        timer.JumpToTime(0f);
        Assert.False(Field<Image>(timerUI, "fuseImage").enabled);

        Assert.True(bar.Animator.GetCurrentAnimatorStateInfo(0).IsName("AbilityCompActive"));
        Assert.NotNull(ability.AbilityIcon);
        Assert.Same(ability.AbilityIcon, bar.abilityBar.sprite);
        ability.AddPower(5);
        Engine.RunFor(0.5f);
        Assert.Equal(0.5f, bar.abilityBar.fillAmount, 3);
        var hidden = context.Container.Resolve<BattleHUD>().RequestBattleHUDPieceLens(false, false, true, false);
        Engine.Step();
        Assert.True(bar.Animator.GetCurrentAnimatorStateInfo(0).IsName("AbilityCompInactive"));
        hidden.Finish();
        Engine.Step();
        Assert.True(bar.Animator.GetCurrentAnimatorStateInfo(0).IsName("AbilityCompActive"));

        combat.StartCombat();
        Engine.Step();
        var rhythm = team.CurrentCharacterSystem.AttackRhythmSystem;
        var text = Field<TMPro.TextMeshProUGUI>(counter, "text");
        var growth = Field<Transform>(counter, "growthTransform");
        rhythm.AddAttack(new Attack(DamageType.Red, 3));
        rhythm.AddAttack(new Attack(DamageType.Blue, 3));
        Assert.Equal("x2", text.text);
        Assert.Equal(1.2f, growth.localScale.x, 3);
        rhythm.ClearAllAttacks();
        Assert.Equal(string.Empty, text.text);
        Assert.Equal(1f, growth.localScale.x, 3);

        typeof(TeamFacade).GetProperty("MatchTimer").SetValue(facade, null);
        Assert.True(Part<MatchTimerUI>(side).IsInitialized);
    }

    [Fact]
    public void SwitchButtonsSwitchTheCurrentCharacter()
    {
        SceneContext context;
        var combat = BattleScene.QuickPlayBattle(out context);
        var team = combat.LeftTeamFacade.CombatTeam;
        var characters = team.GetAllCombatCharacters().ToList();
        Assert.True(characters.Count > 1);

        var round = context.Container.Resolve<CombatPlayerRoundSelectionUI.Factory>().Create();
        round.StartSelection();
        Assert.True(Field<Animator>(round, "animator").GetBool("Active"));
        Press(Field<Button>(round, "switchCharacterButton"));
        Assert.Same(characters[1], team.CurrentCombatCharacter);

        var side = PlayerSide(context);
        var button = side.Container.Instantiate<CombatCharacterSelectionUI.Factory>().Create(side.transform, characters[0]);
        Assert.Same(side.transform, button.transform.parent);
        Press(Field<Button>(button, "button"));
        Assert.Same(characters[0], team.CurrentCombatCharacter);

        var hud = context.Container.Resolve<BattleHUD>();
        hud.RequestBattleHUDPieceLens(false, false, false, true).Finish();
        Assert.True(Field<Animator>(round, "animator").GetBool("Active"));
        characters.Skip(1).ToList().ForEach(c => c.DamageCharacter(c.MaxHealth));
        hud.RequestBattleHUDPieceLens(false, false, false, false);
        Assert.False(Field<Animator>(round, "animator").GetBool("Active"));
    }
}

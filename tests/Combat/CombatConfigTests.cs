using System;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using Xunit;
using Zenject;

public class CombatConfigTests : CombatTest
{
    GameObject spawned;

    class Probe : MonoBehaviour, IActionResponder
    {
        public static Action During;
        public static Exception Failed;

        public void DispatchEvent(ISwitchBladeWrapper provider = null)
        {
            try { During(); } catch (Exception e) { Failed = e; }
            During = null;
        }
    }

    // Combat logic spawned for the player's current character as OnActionSpawnCombatLogic spawns it.
    GameObject Spawn(Action<GameObject> build, CombatEquipmentInstance equipment = null)
    {
        var template = new GameObject("Logic");
        template.SetActive(false);
        build(template);
        var logic = Owner.SpawnCombatLogic(equipment, new QueueSegmentVisual(), template);
        logic.SetActive(true);
        return logic;
    }

    // A combat logic whose sequence switches its Configs child on, runs the probe and switches it off again,
    // run through the player's ability processor as an ability's sequence is.
    void RunSequence(Action<GameObject> configs, Action during)
    {
        spawned = Spawn(go =>
        {
            var held = new GameObject("Configs");
            held.transform.SetParent(go.transform, false);
            held.SetActive(false);
            configs(held);
            go.AddComponent<OnActionChangeCombatLogicActiveness>().Object = held;
            go.AddComponent<Probe>();
            var off = go.AddComponent<OnActionChangeCombatLogicActiveness>();
            off.Object = held;
            off.MakeActive = false;
        });
        Probe.During = during;
        Probe.Failed = null;
        var processor = (CombatAbilityProcessor)combat.LeftTeamFacade.CombatAbilityProcessor;
        processor.EnqueueCombatLogicSequence(Owner, spawned, new QueueSegmentVisual());
        var auto = processor.RequestAutoProcessLens();
        Engine.RunUntil(() => !processor.HasAbilities(), 900);
        auto.Finish();
        if (Probe.Failed != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(Probe.Failed).Throw();
        Assert.Null(Probe.During);
    }

    [Fact]
    public void HudTimeBoardAndPowerConfigsHoldTheirLensesWhileTheLogicRunsAndReleaseAfter()
    {
        Battle();
        combat.StartCombat();
        var hud = context.Container.Resolve<BattleHUD>();
        var dilation = context.Container.Resolve<TimeDilationManager>();
        var timer = combat.CombatTurnManager.ActiveTeamFacade.MatchTimer;
        var stops = Field<System.Collections.IList>(timer, "stopTimerLens");
        var held = stops.Count;
        var tiles = context.Container.Resolve<MMMTileManager>();
        Set(tiles, "mayhemTileChance", 1f);
        var messenger = combat.LeftTeamFacade.CombatTeam.CurrentAbilityPowerSystem;
        var ability = combat.LeftTeamFacade.CombatTeam.CurrentCombatCharacter.BoardAbilityInstances.First();
        var environments = context.Container.Resolve<EnvironmentManager>();
        var environment = environments.CurrentCombatEnvironmentFacade.Current;
        Func<bool> mayhemTileNext = () =>
        {
            var tile = tiles.RequestTile(null);
            var mayhem = tiles.IsMayhemTile(tile);
            tiles.ConsumeTile(tile);
            return mayhem;
        };
        Assert.True(mayhemTileNext());
        Assert.False(hud.ShouldHide.Current);
        DALRARA.SwitchBlade.Dialog.IPendingDialog dialog = null;

        RunSequence(go =>
        {
            Set(Set(go.AddComponent<BattleHUDPieceConfig>(), "hideTimer", true), "hideSwitchButton", true);
            go.AddComponent<CharacterSwitchHighlightConfig>();
            Set(Set(go.AddComponent<CombatTimeDialationConfig>(), "priority", 3), "timeScale", 0.5f);
            go.AddComponent<DisablePowerGain>();
            go.AddComponent<HoldMatchTimerConfig>();
            go.AddComponent<DisableMayhemTileSpawn>();
            go.AddComponent<FocusCameraConfig>();
            Set(go.AddComponent<BlockedDialogueConfig>(), "dialogueKey", "tutorial_alert_01");
            Set(Set(go.AddComponent<CreateEnvironmentConfig>(), "environment", Resources.Load<EnvironmentScriptable>("ScriptableObjects/Environments/MegacityEnvironment")), "priority", 1f);
        }, () =>
        {
            Assert.True(hud.GetTimerHidden() && hud.GetSwitchButtonHidden());
            Assert.False(hud.GetMayhemBarHidden() || hud.GetAbilitiesHidden());
            Assert.Single(hud.HighlightSwitchButton.Lenses);
            Assert.Equal(0.5f, dilation.CurrentTargetTimeScale);
            var power = ability.CurrentPower;
            messenger.PowerUp(ability.Colour, 3);
            Assert.Equal(power, ability.CurrentPower);
            Assert.True(combat.RightTeamFacade.CombatTeam.CurrentAbilityPowerSystem.PowerDisabled);
            Assert.Equal(held + 1, stops.Count);
            Assert.False(mayhemTileNext());
            Assert.NotSame(environment, environments.CurrentCombatEnvironmentFacade.Current);
            Assert.False(environment.gameObject.activeSelf);
            Assert.True(hud.ShouldHide.Current);
            var animate = spawned.GetComponentInChildren<CreateEnvironmentConfig>().RequestAnimateEnvironment(new QueueSegmentInfo(), "Quake");
            animate.StartSegment();
            var animator = Field<Animator>(environments.CurrentCombatEnvironmentFacade.Current.MatchEnvironment, "environmentAnimations");
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Quake"));
            dialog = Field<DALRARA.SwitchBlade.Dialog.IPendingDialog>(spawned.GetComponentInChildren<BlockedDialogueConfig>(), "activeDialogue");
            Assert.True(dialog.HasFinished.IsPending());
        });
        Assert.True(dialog.HasFinished.IsResolved());
        Assert.False(hud.ShouldHide.Current);

        Assert.False(hud.GetTimerHidden() || hud.GetSwitchButtonHidden());
        Assert.Empty(hud.HighlightSwitchButton.Lenses);
        Assert.Equal(1f, dilation.CurrentTargetTimeScale);
        var before = ability.CurrentPower;
        messenger.PowerUp(ability.Colour, 3);
        Assert.Equal(before + 3, ability.CurrentPower);
        Assert.True(mayhemTileNext());
        Assert.Same(environment, environments.CurrentCombatEnvironmentFacade.Current);
        Assert.True(environment.gameObject.activeSelf);
    }

    [Fact]
    public void StatConfigsOverrideStatsMultipliersMinimumHealthAndStatusWhileTheLogicRuns()
    {
        Battle();
        combat.StartCombat();
        var team = combat.LeftTeamFacade.CombatTeam;
        var owner = Owner.CombatCharacterInstance;
        RunSequence(go =>
        {
            var vault = go.transform.parent.gameObject.AddComponent<PointVaultBehaviour>();
            Set(Set(Set(go.AddComponent<OverrideFloatStat>(), "target", StatBagType.OpposingFighter), "statType", FloatStatBehaviour.StatType.DamageTakenDistortion), "valueModifier", 2f);
            var fromVault = go.AddComponent<OverrideFloatStatFromVault>();
            Set(Set(Set(fromVault, "target", StatBagType.CurrentTeam), "statType", FloatStatBehaviour.StatType.DodgeChance), "pointVault", vault);
            Set(Set(fromVault, "baseValue", 0.1f), "pointValueScale", 0.05f);
            Set(Set(go.AddComponent<SetDamageMultiplierForTeam>(), "damageMultiplier", 3f), "TeamType", TeamType.Player);
            Set(Set(go.AddComponent<SetMinimumHealthForTeamConfig>(), "MinimumHealth", 40), "TeamType", TeamType.Player);
            Set(Set(go.AddComponent<StatusEffectVisualConfig>(), "statusEffect", StatusEffectVisualType.Enrage), "effectBagType", StatusEffectBagType.CurrentFighter);
        }, () =>
        {
            Assert.Equal(2f, Enemy.StatBag.DamageTakenDistortion.Current);
            Assert.Equal(0.1f, owner.StatBag.DodgeChance.Current, 5);
            spawned.GetComponent<PointVaultBehaviour>().PointVault.Deposit(DamageType.Red, 4m);
            Assert.Equal(0.3f, owner.StatBag.DodgeChance.Current, 5);
            var health = Enemy.CurrentHealth.Current;
            var result = Owner.DealDamage(DamageType.Red, 5);
            Assert.Equal(Math.Max(0, 30 - result.DamageBlocked), result.DamageDealt);
            Assert.Equal(health - result.DamageDealt, Enemy.CurrentHealth.Current);
            owner.DamageCharacter(owner.MaxHealth);
            Assert.Equal(40, owner.CurrentHealth.Current);
            Assert.Contains(StatusEffectVisualType.Enrage, owner.VisualStatusEffectBag.GetActiveStatus());
        });

        Assert.Equal(1f, Enemy.StatBag.DamageTakenDistortion.Current);
        Assert.Equal(0f, team.StatBag.DodgeChance.Current);
        var after = Owner.DealDamage(DamageType.Red, 50);
        Assert.Equal(Math.Max(0, 50 - after.DamageBlocked), after.DamageDealt);
        Assert.Empty(owner.VisualStatusEffectBag.GetActiveStatus());
        owner.DamageCharacter(owner.MaxHealth);
        Assert.Equal(0, owner.CurrentHealth.Current);
    }

    [Fact]
    public void LockInConfigsHoldTheirTeamsPrepareAndExecuteUntilReleased()
    {
        Battle();
        var ai = (AITurnController)combat.RightTeamFacade.CharacterTurnControl;
        var turn = combat.CombatTurnManager.RunTurn(combat.RightTeamFacade);
        var prepare = Spawn(go => Set(go.AddComponent<LockInPrepareAction>(), "forTeamType", TeamType.AI));
        var execute = Spawn(go => Set(go.AddComponent<LockInExecuteAction>(), "forTeamType", TeamType.AI));
        Spawn(go => Set(go.AddComponent<LockInPrepareAction>(), "forTeamType", TeamType.Player));

        Assert.True(Engine.RunUntil(() => ai.CurrentOrNextAvailablePhase.Type == TurnPhaseType.BeginExecute, 3000));
        Engine.Run(150);
        Assert.Equal(TurnPhaseType.BeginExecute, ai.CurrentOrNextAvailablePhase.Type);
        CombatLogicActivenessUtility.ChangeCombatLogicActiveness(prepare, false);
        Assert.True(Engine.RunUntil(() => ai.CurrentOrNextAvailablePhase.Type == TurnPhaseType.BeginPrepare, 3000));
        Engine.Run(150);
        Assert.True(turn.IsPending());
        CombatLogicActivenessUtility.ChangeCombatLogicActiveness(execute, false);
        Assert.True(Engine.RunUntil(() => !turn.IsPending(), 900));
        Assert.True(turn.IsResolved());
    }

    [Fact]
    public void ATurnPhaseSequencerRunsItsLogicInTheTargetsPhaseAndRoundConditionsCountTheRounds()
    {
        Battle();
        var ai = (AITurnController)combat.RightTeamFacade.CharacterTurnControl;
        var manager = combat.CombatTurnManager;
        Set(manager, "turnControllerIndex", 1);
        var turn = manager.RunTurn();
        var phases = new System.Collections.Generic.List<TurnPhaseType>();
        Probe.During = () => phases.Add(ai.CurrentOrNextAvailablePhase.Type);
        Probe.Failed = null;
        var logic = Spawn(go =>
        {
            var sequencer = go.AddComponent<TurnPhaseSequencer>();
            Set(sequencer, "dispatchMode", PhaseDispatchMode.DispatchOnTargetPhase);
            Set(Set(sequencer, "EnqueueAt", TurnPhaseType.EndPrepare), "DispatchAt", TurnPhaseType.BeginExecute);
            go.AddComponent<Probe>();
            Set(go.AddComponent<RoundPassedCondition>(), "Rounds", 1);
            var conditions = new GameObject("Conditions");
            conditions.transform.SetParent(go.transform, false);
            conditions.SetActive(false);
            Set(conditions.AddComponent<RoundPassedFromVaultCondition>(), "PointVaultBehaviour", go.AddComponent<PointVaultBehaviour>());
            Set(conditions.GetComponent<RoundPassedFromVaultCondition>(), "DamageType", DamageType.Red);
        });
        var vault = logic.GetComponent<PointVaultBehaviour>().PointVault;
        vault.Deposit(DamageType.Red, 2m);
        var conditions = logic.transform.Find("Conditions").gameObject;
        CombatLogicActivenessUtility.ChangeCombatLogicActiveness(conditions, true);
        var rounds = logic.GetComponent<RoundPassedCondition>().ObservableCondition;
        var fromVault = conditions.GetComponent<RoundPassedFromVaultCondition>().ObservableCondition;
        Assert.False(rounds.Current || fromVault.Current);

        Assert.True(Engine.RunUntil(() => !turn.IsPending(), 3000));
        Assert.Equal(new[] { TurnPhaseType.BeginExecute }, phases);
        Assert.Null(Probe.Failed);
        Assert.Equal(2, manager.ObservableRoundNumber.Current);
        Assert.True(rounds.Current);
        Assert.False(fromVault.Current);
        vault.TryWithdraw(1m, DamageType.Red);
        Assert.True(fromVault.Current);
    }

    [Fact]
    public void WeaponConfigsEquipTheWeaponArtWhileEnabledAndShowPiecesByTheWeaponsTier()
    {
        Battle();
        var weapon = Owner.CombatCharacterInstance.Equipment.EquippedWeapons.First();
        var tier = weapon.Progress.StarTier.Current;
        var art = new GameObject("WeaponArt");
        art.SetActive(false);
        Set(Set(art.AddComponent<CombatWeaponArt>(), "weaponAnimator", art.AddComponent<Animator>()), "startState", "Idle");
        var scriptable = ScriptableObject.CreateInstance<CombatWeaponScriptable>();
        Set(scriptable, "combatWeaponPrefab", art);
        var logic = Spawn(go =>
        {
            Set(go.AddComponent<EquipWeaponConfig>(), "combatWeaponScriptable", scriptable);
            foreach (var name in new[] { "Shown", "Hidden" })
            {
                var piece = new GameObject(name);
                piece.transform.SetParent(go.transform, false);
                var byTier = piece.AddComponent<EnableBasedOnWeaponTier>();
                foreach (var t in Enumerable.Range(1, 5))
                {
                    Set(byTier, "tier" + t, (t == tier) == (name == "Shown"));
                }
            }
        }, weapon);

        Assert.True(logic.transform.Find("Shown").gameObject.activeSelf);
        Assert.False(logic.transform.Find("Hidden").gameObject.activeSelf);
        var config = logic.GetComponent<EquipWeaponConfig>();
        var equipped = config.CombatWeapon;
        Assert.NotNull(equipped);
        Assert.NotSame(art, equipped.gameObject);
        var follower = equipped.GetComponent<Spine.Unity.BoneFollower>();
        Assert.Same(Owner.characterSpineAnimation.CharacterSkeletonAnimation, follower.SkeletonRenderer);
        Assert.Equal("WeaponBone", follower.boneName);

        CombatLogicActivenessUtility.ChangeCombatLogicActiveness(logic, false);
        Engine.Step();
        Assert.Null(config.CombatWeapon);
        Assert.True(equipped == null);
    }

    [Fact]
    public void RunCombatSequenceQueuesItsSequenceOnTheAbilityProcessorWhichDealsItsDamage()
    {
        Battle();
        combat.StartCombat();
        var processor = (CombatAbilityProcessor)combat.LeftTeamFacade.CombatAbilityProcessor;
        var logic = Spawn(go =>
        {
            var sequence = new GameObject("Sequence");
            sequence.transform.SetParent(go.transform, false);
            Set(sequence.AddComponent<OnActionDamageCharacter>(), "TeamType", TeamType.AI);
            Set(go.AddComponent<OnActionRunCombatSequence>(), "abilityLogic", sequence);
        });
        var health = Enemy.CurrentHealth.Current;
        Assert.False(processor.HasAbilities());

        logic.GetComponent<OnActionRunCombatSequence>().DispatchEvent();
        Assert.True(processor.HasAbilities());
        Assert.Equal(health, Enemy.CurrentHealth.Current);
        var auto = processor.RequestAutoProcessLens();
        Assert.True(Engine.RunUntil(() => !processor.HasAbilities(), 600));
        auto.Finish();
        Assert.Equal(health - Mathf.CeilToInt(Enemy.MaxHealth * 0.2f), Enemy.CurrentHealth.Current);
    }

    [Fact]
    public void FightersAreLayeredByTheActiveTeamAndTheCurrentFighterAndReuseTheirCachedLogic()
    {
        Battle();
        Func<CharacterController, int> order = c => c.characterSpineAnimation.CharacterSkeletonAnimation.GetComponent<MeshRenderer>().sortingOrder;
        var left = combat.LeftTeamFacade.CombatTeam;
        var right = combat.RightTeamFacade.CombatTeam;
        combat.StartCombat();
        Engine.Step();
        Assert.All(left.GetAllCharacterControllers(), c => Assert.Equal(c == left.CurrentCharacterSystem ? 10 : 11, order(c)));
        Assert.All(right.GetAllCharacterControllers(), c => Assert.Equal(c == right.CurrentCharacterSystem ? 0 : 1, order(c)));
        var first = left.CurrentCharacterSystem;
        Assert.True(left.TrySwitchCharacter(left.GetAllCombatCharacters().First(c => c != first.CombatCharacterInstance), CharacterSwitchReason.Auto));
        Assert.Equal(11, order(first));
        Assert.Equal(10, order(left.CurrentCharacterSystem));

        var jab = new GameObject("Jab");
        var once = (IQueueSegment)first.PerformCommandFromCache(jab, 2);
        var twice = (IQueueSegment)first.PerformCommandFromCache(jab, 2);
        Assert.NotSame(once, twice);
        Assert.Equal(new[] { "Jab", "Jab" }, new[] { once.SegmentName, twice.SegmentName });
        var cache = Context.ContainerFor(first.gameObject).Resolve<CharacterLogicCache>();
        Assert.Single(cache.transform.Cast<Transform>(), t => t.name == "Jab");
    }
}

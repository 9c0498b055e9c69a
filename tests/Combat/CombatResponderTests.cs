using System;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using TMPro;
using UnityEngine;
using Xunit;
using Zenject;

public class CombatResponderTests : CombatTest
{
    // Combat logic spawned for the player's current character as an ability's sequence is.
    GameObject Spawn(Action<GameObject> build, CombatEquipmentInstance equipment = null)
    {
        var template = new GameObject("Logic");
        template.SetActive(false);
        build(template);
        var logic = Owner.SpawnCombatLogic(equipment, null, template);
        logic.SetActive(true);
        return logic;
    }

    [Fact]
    public void DamageRespondersHurtTheEnemyAndTheDamageDealtHealsThroughTheVault()
    {
        Battle();
        var owner = Owner.CombatCharacterInstance;
        owner.DamageCharacter(60);
        var enemyHealth = Enemy.CurrentHealth.Current;
        var logic = Spawn(go =>
        {
            go.AddComponent<PointVaultBehaviour>();
            var scaled = go.AddComponent<OnActionDealScaledDamage>();
            scaled.baseDamageAmount = 10;
            scaled.damageScalingPerLevel = 0.5f;
            scaled.damageType = DamageType.Red;
            go.AddComponent<OnActionHealDamageFromVault>();
            Set(go.AddComponent<OnActionDamageCharacter>(), "TeamType", TeamType.AI);
            var onDamage = new GameObject("OnDamage");
            onDamage.transform.SetParent(go.transform, false);
            scaled.DamageResultDispatcher = onDamage.AddComponent<BaseDispatcher>();
            var deposit = onDamage.AddComponent<OnActionDepositDamageInVault>();
            deposit.PointVault = go.GetComponent<PointVaultBehaviour>();
            deposit.PointVaultOperationType = PointVaultOperationType.Addition;
            deposit.DamageFilter = new PointVaultFilter { RedMultiplier = 0.5f };
        });
        var vault = logic.GetComponent<PointVaultBehaviour>().PointVault;
        logic.GetComponentInChildren<OnActionDepositDamageInVault>().PointVault = logic.GetComponent<PointVaultBehaviour>();
        logic.GetComponent<OnActionHealDamageFromVault>().PointVault = logic.GetComponent<PointVaultBehaviour>();

        logic.GetComponent<OnActionDealScaledDamage>().DispatchEvent();
        var dealt = Mathf.FloorToInt(10 + owner.Progress.Level.Current * 5f);
        Assert.Equal(enemyHealth - dealt, Enemy.CurrentHealth.Current);
        Assert.Equal(dealt * 0.5m, vault.GetObservableCount(DamageType.Red).Current);

        logic.GetComponent<OnActionHealDamageFromVault>().DispatchEvent();
        Assert.Equal(owner.MaxHealth - 60 + (int)Math.Round(dealt * 0.5m), owner.CurrentHealth.Current);
        Assert.Equal(0m, vault.TotalCount.Current);

        enemyHealth = Enemy.CurrentHealth.Current;
        logic.GetComponent<OnActionDamageCharacter>().DispatchEvent();
        Assert.Equal(enemyHealth - Mathf.CeilToInt(Enemy.MaxHealth * 0.2f), Enemy.CurrentHealth.Current);
    }

    [Fact]
    public void VaultDepositsTakeTheCharactersLevelHealthStatTiersAndDamageResults()
    {
        Battle();
        var owner = Owner.CombatCharacterInstance;
        var weapon = owner.Equipment.EquippedWeapons.First();
        var curve = AnimationCurve.Linear(0f, 0f, 10f, 100f);
        var logic = Spawn(go =>
        {
            go.AddComponent<PointVaultBehaviour>();
            go.AddComponent<OnActionDepositLevelInVault>().scale = 2;
            go.AddComponent<OnActionDepositHealthInVault>().scale = 0.5;
            go.AddComponent<OnActionDepositStatInVault>().CharacterStatType = CharacterStatType.BlueStat;
            go.AddComponent<OnActionDepositScaledCharacterTierInVault>().tierToPointCurve = curve;
            go.AddComponent<OnActionDepositScaledWeaponTierInVault>().tierToPointCurve = curve;
            go.AddComponent<OnActionDepositDamageInVault>().ScaleToMaxHP = true;
        }, weapon);
        var vaultBehaviour = logic.GetComponent<PointVaultBehaviour>();
        var vault = vaultBehaviour.PointVault;
        var level = logic.GetComponent<OnActionDepositLevelInVault>();
        var health = logic.GetComponent<OnActionDepositHealthInVault>();
        var stat = logic.GetComponent<OnActionDepositStatInVault>();
        var characterTier = logic.GetComponent<OnActionDepositScaledCharacterTierInVault>();
        var weaponTier = logic.GetComponent<OnActionDepositScaledWeaponTierInVault>();
        var damage = logic.GetComponent<OnActionDepositDamageInVault>();
        level.PointVault = health.PointVault = stat.PointVault = characterTier.PointVault = weaponTier.PointVault = damage.PointVault = vaultBehaviour;
        level.damageType = DamageType.Red;
        health.damageType = DamageType.Green;
        stat.damageType = DamageType.Blue;
        characterTier.damageType = weaponTier.damageType = DamageType.Purple;

        foreach (IActionResponder responder in new IActionResponder[] { level, health, stat, characterTier, weaponTier })
        {
            responder.DispatchEvent();
        }
        Assert.Equal(owner.Progress.Level.Current * 2m, vault.GetObservableCount(DamageType.Red).Current);
        Assert.Equal((decimal)(owner.CurrentHealth.Current * 0.5), vault.GetObservableCount(DamageType.Green).Current);
        Assert.Equal(owner.Stats.GetStat(CharacterStatType.BlueStat).TotalStatValue, vault.GetObservableCount(DamageType.Blue).Current);
        Assert.Equal(10m * (owner.Progress.StarTier.Current + weapon.Progress.StarTier.Current), vault.GetObservableCount(DamageType.Purple).Current);

        vault.WithdrawAll();
        damage.DamageFilter = new PointVaultFilter { GreenMultiplier = 3f };
        damage.DispatchEvent(new BasicActionResponse<CharacterController.DamageResult>(new CharacterController.DamageResult { DamageType = DamageType.Green, DamageDealt = 20, HealthTotal = 120 }));
        damage.DispatchEvent(new BasicActionResponse<int>(7));
        Assert.Equal(0.5m, vault.TotalCount.Current);
    }

    [Fact]
    public void TimerRespondersSetAndExtendTheActiveTeamsMatchTimer()
    {
        Battle();
        combat.StartCombat();
        var timer = (MatchTimer)combat.LeftTeamFacade.MatchTimer;
        Engine.RunUntil(() => timer.TimeLeftNormalized.Current == 1f, 300);
        var time = new CharacterTurnControllerSettings().TimerTime;
        var logic = Spawn(go =>
        {
            go.AddComponent<PointVaultBehaviour>();
            go.AddComponent<OnActionSetMatchTimerTime>();
            go.AddComponent<OnActionIncreaseMatchTimerTime>();
            go.AddComponent<OnActionIncreaseMatchTimerTimeFromVault>();
        });
        var vault = logic.GetComponent<PointVaultBehaviour>();
        vault.PointVault.Deposit(DamageType.Red, 4m);
        var fromVault = Set(logic.GetComponent<OnActionIncreaseMatchTimerTimeFromVault>(), "pointVault", vault);
        Set(fromVault, "baseValue", 0.1f);
        Set(fromVault, "pointValueScale", 0.05f);

        Set(logic.GetComponent<OnActionSetMatchTimerTime>(), "timeToJumpTo", time / 4).DispatchEvent();
        Assert.Equal(0.25f, timer.TimeLeftNormalized.Current, 4);
        Set(logic.GetComponent<OnActionIncreaseMatchTimerTime>(), "increaseByNormalizedTime", 0.25f).DispatchEvent();
        Assert.Equal(0.5f, timer.TimeLeftNormalized.Current, 4);
        fromVault.DispatchEvent();
        Assert.Equal(0.8f, timer.TimeLeftNormalized.Current, 4);
        fromVault.DispatchEvent();
        Assert.Equal(1f, timer.TimeLeftNormalized.Current, 4);
    }

    [Fact]
    public void MayhemRespondersChargeTheTeamsMayhemAndFillItsAttacks()
    {
        Battle();
        combat.StartCombat();
        var side = new GameObject("PlayerSide");
        side.transform.SetParent(context.transform, false);
        var sideContext = side.AddComponent<GameObjectContext>();
        side.AddComponent<MatchCharacterUIInstaller>().teamType = TeamType.Player;
        sideContext.Construct(context.Container);
        var charge = sideContext.Container.InstantiateComponentOnNewGameObject<ChargeMayhemPoints>();
        var mayhem = (MayhemSystem)combat.LeftTeamFacade.MayhemSystemInformation;
        mayhem.ResetPoints();
        charge.DispatchEvent();
        charge.DispatchEvent();
        Assert.Equal(50f, mayhem.GetMayhemPoints().Current);

        var rhythm = Owner.AttackRhythmSystem;
        rhythm.Initialize();
        rhythm.AddAttack(new Attack(DamageType.Red, 3));
        Spawn(go => go.AddComponent<OnActionMaximizeCombo>()).GetComponent<OnActionMaximizeCombo>().DispatchEvent();
        var max = Owner.CombatCharacterInstance.Stats.GetStat(CharacterStatType.MaxAttackStat).TotalStatValue;
        Assert.True(max > 1);
        Assert.Equal(max, rhythm.AttacksInQueue.Current);
        Assert.Equal(3, rhythm.GetAmountOfDamage(DamageType.Red));
        Assert.InRange(rhythm.GetAmountOfDamage(DamageType.Purple), 3 * (max - 1), 5 * (max - 1));
    }

    class AnimatedLogic : MonoBehaviour, IActivatableCombatLogic
    {
        public bool Active = true;
        public Deferred Animating = new Deferred();
        public void UpdateTargetActiveness(bool makeActive) { Active = makeActive; }
        public IPromise IsAnimatingOrNull { get { return Animating; } }
    }

    [Fact]
    public void ActivenessRespondersWaitForAnimatedLogicAndToggleTheRest()
    {
        var target = new GameObject("Target");
        var plain = target.AddComponent<PointVaultIsEmptyCondition>();
        var animated = target.AddComponent<AnimatedLogic>();
        var responder = new GameObject("Responder").AddComponent<OnActionChangeCombatLogicActiveness>();
        responder.Object = target;
        responder.MakeActive = false;

        var segment = responder.RequestQueueSegment();
        segment.StartSegment();
        Assert.False(animated.Active);
        Assert.False(plain.enabled);
        Assert.True(animated.enabled);
        Assert.True(segment.SegmentFinished.IsPending());
        animated.Animating.Resolve();
        Assert.True(segment.SegmentFinished.IsResolved());

        responder.MakeActive = true;
        responder.DispatchEvent();
        Assert.True(plain.enabled);
        Assert.True(animated.Active);
        target.SetActive(false);
        responder.DispatchEvent();
        Assert.True(target.activeSelf);
    }

    [Fact]
    public void StatusEffectsShowOverTheTargetedFighters()
    {
        Battle();
        var opponent = combat.RightTeamFacade.CombatTeam.CurrentCharacterSystem;
        Func<CharacterController, string[]> shown = c => c.healthNumberManager.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();
        var status = Spawn(go => go.AddComponent<OnActionDisplayStatusEffect>()).GetComponent<OnActionDisplayStatusEffect>();
        Set(status, "statusLocalizedId", "nav_home");
        var text = context.Container.Resolve<MMMLocalizationHelper>().GetLocalizedString("nav_home", "content");

        Set(status, "target", StatBagType.OpposingFighter).DispatchEvent();
        Assert.Equal(new[] { text }, shown(opponent));
        Assert.Empty(shown(Owner));
        Set(status, "target", StatBagType.EntireEncounter).DispatchEvent();
        Assert.Equal(2, shown(opponent).Length);
        Assert.Single(shown(Owner));
        Set(status, "target", StatBagType.CurrentTeam).DispatchEvent();
        new DisplayStatusEffectSegment("nav_home", Owner, new QueueSegmentInfo()).StartSegment();
        Assert.Equal(new[] { text, text, text }, shown(Owner));
    }
}

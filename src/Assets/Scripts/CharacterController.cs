/*
 * Drives one combatant on the battlefield. Each frame it moves the Spine visual toward the slot
 * chosen by the highest-priority location lens, tints and fades it by how far it has left the
 * out-of-battle spot, and turns it to face the targeted enemy. Damage goes out through DealDamage,
 * which scales it by the multiplier lenses and the attacker's stats, and into the target's
 * TakeDamage, which applies defence, shows a floating number and raises OnCharacterTakesDamage.
 * Other systems adjust the character by requesting lenses, and each lens unregisters itself
 * through its Always callback. Initialized must run before location lenses or Update are used,
 * because it creates locationLens.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class CharacterController : SwitchBladeInitializableBehaviour, ICharacterSystemInfo
{
    [SwitchBladeInject] CombatLocationSystem locationSystem;
    [SwitchBladeInject] Direction direction;
    [SwitchBladeInject] MatchCameraProvider matchCameraProvider;
    [SwitchBladeInject] EnvironmentManager environmentManager;
    public Transform characterSpineScalar;
    public CharacterSpineAnimation characterSpineAnimation;
    public ClashUIHealthNumberManager healthNumberManager;
    [SwitchBladeInject] DefenceSystem defenceSystem;
    [SwitchBladeInject("character")] QueueSystem queueSystem;
    [SwitchBladeInject] IInstantiator instantiator;
    [SwitchBladeInject] CharacterLogicCache characterLogicCache;
    [SwitchBladeInject] CharacterSpeedSystem characterSpeedSystem;
    [SwitchBladeInject] MayhemSystem mayhemSystem;
    [SwitchBladeInject] SpineGhostController spineGhostController;
    [SwitchBladeInject] GameConstantsScriptable gameConstants;
    [SwitchBladeInject] DiContainer diContainer;

    /// <summary>
    /// Location of the winning CharacterLocationLens, written by CalculateTargetLocation and passed
    /// on to locationLens.
    /// </summary>
    CharacterSystemLocation characterLocation;
    CombatCharacterInstance combatCharacterInstance;
    SpineColourLens spineFadeLens;
    /// <summary>
    /// Lens into CombatLocationSystem. Update and UpdateCharacterLocation move toward its
    /// ObservableLocation, not toward characterLocation directly.
    /// </summary>
    ICombatLocationLens locationLens;

    /// <summary>
    /// Both events start with empty handlers, so they can be raised without a null check.
    /// </summary>
    public event CharacterTakesDamage OnCharacterTakesDamage = (DamageResult a) => { };
    public event CharacterReceivesHealing OnCharacterReceivesHealing = (int a) => { };

    /// <summary>
    /// Active damage multipliers. DealDamage adds them together rather than multiplying them.
    /// </summary>
    List<DamageMultiplierLens> damageMultipliers = new List<DamageMultiplierLens>();
    /// <summary>
    /// Kept sorted by Speed, highest first, so Update always reads the fastest active lens at index
    /// 0.
    /// </summary>
    List<CharacterTransitionSpeedLens> CharacterTransitionSpeedLenses = new List<CharacterTransitionSpeedLens>();
    List<CharacterLocationLens> characterLocationLenses = new List<CharacterLocationLens>();
    /// <summary>
    /// Share of the way from out-of-battle to in-battle at which the visual starts to become
    /// opaque. Below it the alpha clamps to 0.
    /// </summary>
    float fadeCutoffPoint = 0.5f;
    GhostControllerLens ghostingLens = new GhostControllerLens(false, 0);

    /// <summary>
    /// True once the visual is within 0.01 units of its target. It is reset to false whenever the
    /// target location changes.
    /// </summary>
    ObservableStruct<bool> isInPosition = new ObservableStruct<bool>();
    [SwitchBladeInject] public ICharacterControllerTargeter characterSystemTargeter { get; private set; }
    [SwitchBladeInject] public AttackRhythmSystem AttackRhythmSystem { get; private set; }

    public IObservableValue<bool> IsInTargetPosition
    {
        get { return isInPosition; }
    }

    public QueueSystem QueueSystem
    {
        get { return queueSystem; }
    }
    public Direction Direction
    {
        get { return direction; }
        set { direction = value; }
    }

    protected override void Initialized()
    {
        base.Initialized();
        spineFadeLens = characterSpineAnimation.RequestSpineColorLens(new Color(1, 1, 1, 1), 1);
        mayhemSystem.GetMayhemState().OnValueChanged += UpdateGhostingLens;
        ghostingLens = spineGhostController.RequestGhostingLens(false, 0);
        // locationLens starts at OutOfBattle with priority 0. It must exist before
        // UpdateCharacterLocation below reads it.
        locationLens = locationSystem.RequestLens(CharacterSystemLocation.OutOfBattle, 0);
        // Any location change marks the character as out of position until Update sees it arrive.
        locationLens.ObservableLocation.OnValueChanged += () => isInPosition.UpdateValue(false);
        // Snaps the visual into place now, and again whenever the combat environment changes.
        environmentManager.CurrentCombatEnvironmentFacade.OnValueChanged += UpdateCharacterLocation;
        UpdateCharacterLocation();
    }

    /// <summary>
    /// Teleports the visual straight to its target slot, without the gradual travel done in Update.
    /// Does nothing when the environment has no location data for this side.
    /// </summary>
    void UpdateCharacterLocation()
    {
        var locationData = environmentManager.RequestEnvironmentCharacterLocationData(direction);
        if (locationData != null)
        {
            characterSpineAnimation.transform.position = environmentManager.RequestEnvironmentCharacterLocationData(direction).OutOfBattleLocation.position;
            var inBattle = environmentManager.RequestEnvironmentCharacterLocationData(direction).InBattleLocation;
            var outOfBattle = environmentManager.RequestEnvironmentCharacterLocationData(direction).OutOfBattleLocation;
            var support = environmentManager.RequestEnvironmentCharacterLocationData(direction).SupportLocation;
            Vector3 targetLocation;
            switch (locationLens.ObservableLocation.Current.Location)
            {
                case CharacterSystemLocation.InBattle:
                    targetLocation = inBattle.position;
                    break;
                case CharacterSystemLocation.OutOfBattle:
                    targetLocation = outOfBattle.position;
                    break;
                // Any other location is a support slot, placed beyond the support point along the
                // in-battle-to-support line. Index 0 gives log2(1) = 0, which is the support point
                // itself. Index 1 adds one full in-battle-to-support step, and index 3 adds two.
                default:
                    Vector3 startPosition;
                    Vector3 endPosition;
                    var locationIndex = locationLens.ObservableLocation.Current.LocationIndex;
                    startPosition = inBattle.position;
                    endPosition = support.position;
                    var direction = endPosition - startPosition;
                    targetLocation = support.position + direction * Mathf.Log(locationIndex + 1, 2);
                    break;
            }
            characterSpineAnimation.transform.position = targetLocation;
        }
    }

    void UpdateGhostingLens()
    {
        if (mayhemSystem.GetMayhemState().Current == MayhemState.RestingState)
            ghostingLens.Enable = true;
        else ghostingLens.Enable = false;
    }

    /// <summary>
    /// Per-frame movement, tint, ghosting and facing. All of it is skipped while the environment
    /// has no location data.
    /// </summary>
    public void Update()
    {
        var locationData = environmentManager.RequestEnvironmentCharacterLocationData(direction);
        if (locationData == null)
            return;
        var inBattle = locationData.InBattleLocation;
        var outOfBattle = locationData.OutOfBattleLocation;
        var support = locationData.SupportLocation;
        var inBattleToOutOfBattle = Vector3.Distance(inBattle.position, outOfBattle.position);
        var supportToOutOfBattle = Vector3.Distance(outOfBattle.position, support.position);
        var summedDistance = inBattleToOutOfBattle + supportToOutOfBattle;
        Vector3 targetLocation;
        switch (locationLens.ObservableLocation.Current.Location)
        {
            case CharacterSystemLocation.InBattle:
                targetLocation = inBattle.position;
                break;
            case CharacterSystemLocation.OutOfBattle:
                targetLocation = outOfBattle.position;
                break;
            // Same support-slot placement as in UpdateCharacterLocation.
            default:
                Vector3 startPosition;
                Vector3 endPosition;
                var locationIndex = locationLens.ObservableLocation.Current.LocationIndex;
                startPosition = inBattle.position;
                endPosition = support.position;
                var direction = endPosition - startPosition;
                targetLocation = support.position + direction * Mathf.Log(locationIndex + 1, 2);
                break;
        }

        // Index 0 is the fastest lens because the list is kept sorted in descending order. With no
        // lens the speed is 1.
        var speed = CharacterTransitionSpeedLenses.Count > 0 ? CharacterTransitionSpeedLenses[0].Speed : 1;
        // Step length for this frame. At speed 1, the summed in-battle and support distances are
        // covered in one second. For example, a summed distance of 10 at deltaTime 0.02 gives a
        // step of 0.2 units.
        var travelTimeNeeded = summedDistance * Time.deltaTime * speed;
        characterSpineAnimation.transform.position = Vector3.MoveTowards(characterSpineAnimation.transform.position, targetLocation, travelTimeNeeded);
        isInPosition.UpdateValue(Vector3.Distance(characterSpineAnimation.transform.position, targetLocation) < 0.01f);

        // Progress is measured from the out-of-battle point as a fraction of the in-battle
        // distance, so 0 means out of battle and 1 means in battle.
        var outOfBattleToCurrent = Vector3.Distance(characterSpineAnimation.transform.position, outOfBattle.position);
        var percentageComplete = outOfBattleToCurrent / inBattleToOutOfBattle;
        // Whiteness starts only at the halfway point: the band from 0.5 to 1 is remapped onto 0 to
        // 1 and then clamped.
        var whiteAmount = percentageComplete.Remap(0.5f, 1f, 0f, 1f);
        if (whiteAmount < 0)
            whiteAmount = 0;
        if (whiteAmount > 1)
            whiteAmount = 1;
        var fade = percentageComplete.Remap(fadeCutoffPoint, 1f, 0f, 1f);
        if (fade < 0)
            fade = 0;
        if (fade > 1)
            fade = 1;
        // Ghosting follows the mayhem state only while the character is at least partly visible.
        // Otherwise it is forced off.
        if (fade > 0)
            UpdateGhostingLens();
        else ghostingLens.Enable = false;
        spineFadeLens.SpineColour.UpdateValue(new Color(whiteAmount, whiteAmount, whiteAmount, fade));
        // Faces the current enemy's visual, then turns -90 degrees about Y. This needs the
        // targeter to have its teams configured.
        characterSpineAnimation.transform.LookAt(characterSystemTargeter.Target.characterSpineAnimation.transform);
        characterSpineAnimation.transform.Rotate(new Vector3(0, -90, 0));
    }

    /// <summary>
    /// Moves the scale subscription from the old instance to the new one, so only the current
    /// character's CharacterScale drives characterSpineScalar. The argument must not be null.
    /// </summary>
    public void ChangeCombatCharacterInstance(CombatCharacterInstance combatCharacterInstance)
    {
        if (this.combatCharacterInstance != null)
        {
            this.combatCharacterInstance.StatBag.CharacterScale.OnValueChanged -= UpdateSpineScalar;
        }
        this.combatCharacterInstance = combatCharacterInstance;
        this.combatCharacterInstance.StatBag.CharacterScale.OnValueChanged += UpdateSpineScalar;
        ChangeSpineAnimation(combatCharacterInstance.Representation.CharacterBase);
    }

    void ChangeSpineAnimation(ICharacterBase characterBase)
    {
        // Loads the skeleton by resource path and applies the base's combat scale equally on all
        // three axes.
        var skeletonDataAsset = Resources.Load<Spine.Unity.SkeletonDataAsset>(characterBase.SpineResourcePath);
        characterSpineAnimation.ChangeSkeletonDataAsset(skeletonDataAsset);
        characterSpineAnimation.transform.localScale = new Vector3(characterBase.SpineScaleCombat, characterBase.SpineScaleCombat, characterBase.SpineScaleCombat);
    }

    public void EquipWeapon(CombatWeaponArt weaponArtData)
    {
        characterSpineAnimation.EquipWeapon(weaponArtData);
    }

    /// <summary>
    /// Sums all active multiplier lenses (1 when there are none), multiplies by the attacker's
    /// DamageDealtDistortion, and passes the result to the target's TakeDamage. For example, lenses
    /// of 1.5 and 0.5 with a distortion of 1.2 give 2 × 1.2 = 2.4.
    /// </summary>
    public DamageResult DealDamage(DamageType damageType, int damage)
    {
        var damageMultiplier = damageMultipliers.Count > 0 ? damageMultipliers.Sum(x => x.Multiplier) : 1;
        var personalDamageMultiplier = combatCharacterInstance.StatBag.DamageDealtDistortion.Current;
        var multiplier = damageMultiplier * personalDamageMultiplier;
        var damageResult = characterSystemTargeter.Target.TakeDamage(damageType, damage, multiplier);
        return damageResult;
    }

    /// <summary>
    /// Worked case: baseDamage 10, baseMultiplier 2 and DamageTakenDistortion 1.5 give a multiplier
    /// of 3 and a totalDamage of 30. A block of 8 then leaves 22 dealt, and the dealt damage is
    /// never below 0.
    /// </summary>
    public DamageResult TakeDamage(DamageType damageType, int baseDamage, float baseMultiplier = 1)
    {
        var damageMultiplier = combatCharacterInstance.StatBag.DamageTakenDistortion.Current;
        var multiplier = baseMultiplier * damageMultiplier;
        var totalDamage = Mathf.FloorToInt(baseDamage * multiplier);
        var defenceSystemBlock = defenceSystem.DefenceForDamageType(damageType);
        var subtractedDamage = totalDamage - defenceSystemBlock;
        int damageToDisplay = Math.Max(0, subtractedDamage);
        // The defence bank is charged with the full pre-block total, not with the damage that got
        // through.
        defenceSystem.RemoveFromBank(damageType, totalDamage);
        // Health numbers drift toward the side opposite this character's Direction.
        Direction healthNumberDirection = direction == Direction.Left ? Direction.Right : Direction.Left;
        // The displayed multiplier is damage dealt over base damage, which is 22 / 10 = 2.2 in the
        // case above. A base of 0 falls back to the raw multiplier, which avoids dividing by zero.
        var visualMultiplier = baseDamage > 0 ? Mathf.Abs((float)damageToDisplay / baseDamage) : multiplier;
        healthNumberManager.CreateHealthNumber(-damageToDisplay, visualMultiplier,
            characterSpineAnimation.transform.position, 0.5f, gameConstants.ColourTable.GetDamageColour(damageType), healthNumberDirection);
        combatCharacterInstance.DamageCharacter(damageToDisplay);
        // DamageBlocked reports the full defence value, even when it was larger than the damage.
        DamageResult result = new DamageResult
        {
            DamageType = damageType,
            DamageDealt = damageToDisplay,
            DamageBlocked = defenceSystemBlock,
            HealthRemaining = combatCharacterInstance.CurrentHealth.Current,
            HealthTotal = combatCharacterInstance.MaxHealth
        };
        OnCharacterTakesDamage(result);
        return result;
    }

    /// <summary>
    /// Shows the amount as a white positive number with multiplier 1, applies the heal, then raises
    /// OnCharacterReceivesHealing.
    /// </summary>
    public void Heal(int amount)
    {
        Direction healthNumberDirection = direction == Direction.Left ? Direction.Right : Direction.Left;
        healthNumberManager.CreateHealthNumber(amount, 1f, characterSpineAnimation.transform.position, 0.5f, Color.white, healthNumberDirection);
        combatCharacterInstance.HealCharacter(amount);
        OnCharacterReceivesHealing(amount);
    }

    /// <summary>
    /// A sub-container keeps the visuals and equipment bindings local to this one instantiation.
    /// The prefab's injected components receive them, and the shared container is left unchanged.
    /// </summary>
    public GameObject SpawnCombatLogic(CombatEquipmentInstance combatEquipmentInstance, QueueSegmentVisual visuals, GameObject go)
    {
        var diContainer = this.diContainer.CreateSubContainer();
        diContainer.Bind<QueueSegmentVisual>().FromInstance(visuals);
        diContainer.Bind<CombatEquipmentInstance>().FromInstance(combatEquipmentInstance);
        var instantiatedGameObject = diContainer.InstantiatePrefab(go);
        instantiatedGameObject.InitializeChildren(true);
        return instantiatedGameObject;
    }

    /// <summary>
    /// The cache reuses one logic object per prefab. The new segment is queued and also returned,
    /// so the caller can track its lifetime.
    /// </summary>
    public IQueueSegmentLifetime PerformCommandFromCache(GameObject gameObject, int priority = 0)
    {
        var queueSegment = characterLogicCache.ProcessLogic(gameObject, priority);
        queueSystem.AddQueueSegment(queueSegment, false);
        return queueSegment;
    }

    public void PerformCommand(IQueueSegment queueSegment)
    {
        queueSystem.AddQueueSegment(queueSegment, false);
    }

    public CharacterSpeedLens ChangeSpeed(float speedDelta)
    {
        return characterSpeedSystem.RequestSpeedChangeLens(speedDelta);
    }

    /// <summary>
    /// The lens counts toward DealDamage until its Always callback runs, which removes it from the
    /// list.
    /// </summary>
    public DamageMultiplierLens RequestDamageMultiplierLens(float multiplier)
    {
        var damageMultiplierLens = new DamageMultiplierLens();
        damageMultiplierLens.Multiplier = multiplier;
        damageMultipliers.Add(damageMultiplierLens);
        damageMultiplierLens.Always(() =>
        {
            damageMultipliers.Remove(damageMultiplierLens);
        });

        return damageMultiplierLens;
    }

    public class DamageMultiplierLens : Lens
    {
        public float Multiplier;
    }

    public CharacterTransitionSpeedLens RequestCharacterTransitionSpeedLens(float speed)
    {
        var CharacterTransitionSpeedLens = new CharacterTransitionSpeedLens(speed);
        CharacterTransitionSpeedLenses.Add(CharacterTransitionSpeedLens);
        // The list is sorted only when a lens is added. Changing Speed on an existing lens does
        // not reorder it.
        CharacterTransitionSpeedLenses.Sort((lens1, lens2) => lens2.Speed.CompareTo(lens1.Speed));
        CharacterTransitionSpeedLens.Always(() =>
        {
            CharacterTransitionSpeedLenses.Remove(CharacterTransitionSpeedLens);
        });
        return CharacterTransitionSpeedLens;
    }

    /// <summary>
    /// Initialize is called first, so that locationLens (created in Initialized) exists before
    /// CalculateTargetLocation writes to it. The winner is recomputed when this lens's location or
    /// priority changes, and once more when the lens is removed.
    /// </summary>
    public CharacterLocationLens RequestCharacterLocationLens(CharacterSystemLocation location, int priority)
    {
        Initialize();
        var lens = new CharacterLocationLens(location, priority);
        characterLocationLenses.Add(lens);
        lens.ObservableLocation.OnValueChanged += CalculateTargetLocation;
        lens.ObservablePriority.OnValueChanged += CalculateTargetLocation;
        lens.Always(() =>
        {
            characterLocationLenses.Remove(lens);
            lens.ObservableLocation.OnValueChanged -= CalculateTargetLocation;
            lens.ObservablePriority.OnValueChanged -= CalculateTargetLocation;
            CalculateTargetLocation();
        });
        CalculateTargetLocation();
        return lens;
    }

    /// <summary>
    /// The highest priority wins. With no lenses, the character goes back to OutOfBattle at
    /// priority 0. List.Sort is not stable, so among equal priorities the winner is not fixed.
    /// </summary>
    void CalculateTargetLocation()
    {
        int priority;
        if (characterLocationLenses.Count > 0)
        {
            characterLocationLenses.Sort((lens1, lens2) => lens2.Priority.CompareTo(lens1.Priority));
            characterLocation = characterLocationLenses[0].Location;
            priority = characterLocationLenses[0].Priority;
        }
        else
        {
            characterLocation = CharacterSystemLocation.OutOfBattle;
            priority = 0;
        }
        locationLens.UpdateTargetLocation(characterLocation, priority);
    }

    public bool TryPurchaseAbilityTile(out BoardAbilityInstance.BoardEquipmentInfo boardEquipmentInfo)
    {
        return combatCharacterInstance.TryPurchaseAbilityTile(out boardEquipmentInfo);
    }

    /// <summary>
    /// Applies the current CharacterScale to characterSpineScalar. This is separate from the
    /// skeleton's own combat scale on characterSpineAnimation.
    /// </summary>
    void UpdateSpineScalar()
    {
        var scale = combatCharacterInstance.StatBag.CharacterScale.Current;
        characterSpineScalar.localScale = new Vector3(scale, scale, scale);
    }

    public CombatCharacterInstance CombatCharacterInstance { get { return combatCharacterInstance; } }

    /// <summary>
    /// Sets Direction before calling ChangeCombatCharacterInstance, and names the GameObject after
    /// the character base's ID.
    /// </summary>
    public class Factory : Zenject.IFactory<CombatCharacterInstance, Direction, IInstantiator, CharacterController>
    {
        public CharacterController Create(CombatCharacterInstance characterSystemInstance, Direction dir, IInstantiator instantiator)
        {
            var gameObject = instantiator.InstantiatePrefabForComponent<CharacterController>(Resources.Load("Prefabs/CombatSystem/CharacterSystem"));
            gameObject.gameObject.name = characterSystemInstance.Representation.CharacterBase.BaseID;
            gameObject.direction = dir;
            gameObject.ChangeCombatCharacterInstance(characterSystemInstance);
            return gameObject;
        }
    }

    public delegate void CharacterTakesDamage(DamageResult result);

    /// <summary>
    /// Record of one hit: the damage dealt after defence, the defence value, and the health
    /// remaining and maximum health after the hit.
    /// </summary>
    public struct DamageResult
    {
        public DamageType DamageType;
        public int DamageDealt;
        public int DamageBlocked;
        public int HealthRemaining;
        public int HealthTotal;
    }

    public delegate void CharacterReceivesHealing(int health);
}

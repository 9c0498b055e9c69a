/*
 * Builds and runs one combat team. SetupTeam turns each non-null encounter character into a combat
 * instance and a controller placed under CharacterLocation, keeps them in an ordered list, and
 * makes the first one active. SetCurrentCharacter moves the chosen member in battle and the rest
 * out through their location lenses, updates the observables and raises OnCharacterSwitch. Team
 * health is recomputed from every member's current health whenever one changes. Automatic
 * switching after a death can be held back by outstanding lenses. Ability use wraps queue segments
 * that move the acting character to the support position until the segment finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.Pokedex;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Members;
using DALRARA.SwitchBlade.Util.Promise;
using Zenject;
using UnityEngine;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.AnalyticsService;

/// <summary>
/// Manages Character Systems (swapping characters, update team levels, etc)
/// Gets the current combat character instance and gives it to character system.
/// </summary>
public class CombatTeam : SwitchBladeInitializableBehaviour, ICombatTeam
{
    [SwitchBladeInject]
    CharacterController.Factory characterSystemFactory;

    [SwitchBladeInject]
    Direction direction;

    [SwitchBladeInject]
    IInstantiator instantiator;

    [SwitchBladeInject]
    QueueSegmentHelper queueSegmentHelper;

    [SwitchBladeInject]
    CombatSystem combatSystem;

    [SwitchBladeInject]
    TeamType teamType;

    [SwitchBladeInject]
    CombatCharacterInstance.Factory combatCharacterFactory;

    /// <summary>
    /// Amount missing from the team's combined max health, kept at zero or above; UpdateHealth
    /// rewrites it.
    /// </summary>
    int damageTaken;

    public Transform CharacterLocation;

    QueueSystem queueSystem;

    public float Difficulty { get; private set; }

    public event Action OnCombatTeamChanged = () => { };

    public event CharacterDeadDelegate OnCharacterDead = (deadCharacter) => { };
    public event CharacterSwitchDelegate OnCharacterSwitch = (characterSwitchedFrom, characterSwitchTo, reason) => { };
    public event AbilityUsedDelegate OnCharacterAbilityUse = (usingCharacter) => { };

    public delegate void CharacterDeadDelegate(CharacterController deadCharacter);
    public delegate void CharacterSwitchDelegate(CharacterController characterSwitchedFrom, CharacterController characterSwitchTo, CharacterSwitchReason reason);
    public delegate void AbilityUsedDelegate(CharacterController usingCharacter);

    /// <summary>
    /// Starts at -1, so CurrentCombatCharacter and CurrentCharacterSystem throw on list index -1
    /// until SetupTeam has selected a member.
    /// </summary>
    private ObservableStruct<int> currentParticipantIndex = new ObservableStruct<int>(-1);
    private ObservableClass<CombatCharacterInstance> observableCurrentCombatCharacterInstance = new ObservableClass<CombatCharacterInstance>();

    private List<CharacterSystemData> characterSystemDatas = new List<CharacterSystemData>();

    /// <summary>
    /// Creates the team's stat and visual status effect bags, each built from the combat system's
    /// matching bag.
    /// </summary>
    protected override void Initialized()
    {
        Initialize();
        queueSystem = new QueueSystem();

        teamStatBag = new StatBag(combatSystem.StatBag);
        teamVisualStatusEffectBag = new VisualStatusEffectBag(combatSystem.GlobalVisualStatusEffectBag);
    }

    public StatBag StatBag
    {
        get
        {
            // Initialize() runs before the field is returned; the field itself is assigned in
            // Initialized.
            Initialize();
            return teamStatBag;
        }
    }
    StatBag teamStatBag;

    public VisualStatusEffectBag VisualStatusEffectBag
    {
        get
        {
            Initialize();
            return teamVisualStatusEffectBag;
        }
    }
    VisualStatusEffectBag teamVisualStatusEffectBag;

    /// <summary>
    /// Example: members with max 100 and 50 and current 80 and 50 give TotalMaxHealth 150 and
    /// damageTaken 20, so 130 is published. If the currents add up to more than the max, the clamp
    /// keeps the published value at TotalMaxHealth.
    /// </summary>
    private void UpdateHealth()
    {
        damageTaken = TotalMaxHealth - characterSystemDatas.Sum(x => x.combatCharacterInstance.CurrentHealth.Current);
        if (damageTaken < 0)
        {
            damageTaken = 0;
        }

        observableCurrentHealth.UpdateValue(TotalMaxHealth - damageTaken);
    }

    /// <summary>
    /// Returns true only when every member is dead, and also when the team has no members.
    /// </summary>
    public bool IsTeamDead()
    {
        foreach (CharacterSystemData characterSystemData in characterSystemDatas)
        {
            if (!characterSystemData.combatCharacterInstance.IsCharacterDead())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Null slots are skipped, so list positions can differ from positions in team.Characters. Each
    /// call appends to the existing list, and every member starts out of battle with priority 0 and
    /// transition speed 3.
    /// </summary>
    public void SetupTeam(EncounterTeam team)
    {
        Difficulty = team.Difficulty;

        for (int i = 0; i < team.Characters.Count; i++)
        {
            if (team.Characters[i] != null)
            {
                CombatCharacterInstance characterInstance = combatCharacterFactory.Create(team.Characters[i]);
                // Keeps team health in step with every change to any member's health.
                characterInstance.CurrentHealth.OnValueChanged += UpdateHealth;

                CharacterController characterController = characterSystemFactory.Create(characterInstance, direction, instantiator);
                characterController.transform.SetParent(CharacterLocation);
                characterController.transform.localPosition = new Vector3(0, 0,0);

                CharacterSystemData characterSystemData = new CharacterSystemData();
                characterSystemData.combatCharacterInstance = characterInstance;
                characterSystemData.characterSystem = characterController;
                characterSystemData.characterLocationLens = characterController.RequestCharacterLocationLens(CharacterSystemLocation.OutOfBattle, 0);
                characterSystemData.characterTransitionSpeedLens = characterController.RequestCharacterTransitionSpeedLens(3);

                characterSystemDatas.Add(characterSystemData);
            }
        }

        // With no members added this returns false and the index stays -1, while UpdateHealth
        // below publishes 0.
        SetCurrentCharacter(0, CharacterSwitchReason.Auto);

        UpdateHealth();
        OnCombatTeamChanged();
    }

    //Handles current character instance change
    private bool SetCurrentCharacter(int index, CharacterSwitchReason reason)
    {
        if (index >= characterSystemDatas.Count)
        {
            return false;
        }

        CharacterController previousCharacterSystem = null;
        // On the first selection no instance has been observed yet, so the previous controller is
        // reported as null.
        if (observableCurrentCombatCharacterInstance.Current != null)
        {
            previousCharacterSystem = CurrentCharacterSystem;
        }
        currentParticipantIndex.UpdateValue(index);

        // Every member's lens is rewritten, not only the old and new ones, so exactly one member
        // is InBattle afterwards.
        for (int i = 0; i < characterSystemDatas.Count; i++)
        {
            CharacterSystemData currentCharData = characterSystemDatas[i];

            if (i != index)
            {
                currentCharData.characterLocationLens.Location = CharacterSystemLocation.OutOfBattle;
                currentCharData.characterLocationLens.Priority = 0;
            }
            else
            {
                currentCharData.characterLocationLens.Location = CharacterSystemLocation.InBattle;
                currentCharData.characterLocationLens.Priority = 2;
            }
        }

        observableCurrentCombatCharacterInstance.UpdateValue(CurrentCombatCharacter);

        CharacterController newCharacterSystem = CurrentCharacterSystem;
        OnCharacterSwitch(previousCharacterSystem, newCharacterSystem, reason);

        return true;
    }

    //Handles current participant change
    private bool SetCurrentCharacter(CombatCharacterInstance characterInstance, CharacterSwitchReason reason)
    {
        int index = characterSystemDatas.FindIndex(x => x.combatCharacterInstance == characterInstance);
        if (index == -1)
        {
            Snitch.Log("Team does not contain current character");
            return false;
        }
        SetCurrentCharacter(index, reason);
        return true;
    }

    //Can be prevented because not every switch should happen immediately 
    //(ie. a damage packet is being resolved, another character shouldn't be switched in until all it animation has finished)
    List<Lens> preventAutoCharacterSwitch = new List<Lens>();
    /// <summary>
    /// Each lens holds the lock while it is outstanding. When a lens finishes, it is removed, and
    /// once none remain the dead-character check runs, catching a death that happened while
    /// switching was held back. SwitchCharacterIfCharacterDead does not check the lock itself, so
    /// the lock only affects this release path.
    /// </summary>
    public Lens RequestPreventAutoCharacterSwitchLens()
    {
        Lens lens = new Lens();
        preventAutoCharacterSwitch.Add(lens);

        lens.Always(() =>
        {
            preventAutoCharacterSwitch.Remove(lens);
            if (!AutoCharacterSwitchLocked)
            {
                SwitchCharacterIfCharacterDead();
            }
        });

        return lens;
    }

    private bool AutoCharacterSwitchLocked
    {
        get
        {
            return preventAutoCharacterSwitch.Count > 0;
        }
    }

    /// <summary>
    /// OnCharacterDead fires before the switch is attempted. The method returns false when the
    /// current member is alive or when no living teammate exists.
    /// </summary>
    public bool SwitchCharacterIfCharacterDead()
    {
        if (CurrentCombatCharacter.IsCharacterDead())
        {
            OnCharacterDead(CurrentCharacterSystem);
            return TrySwitchCharacter(CharacterSwitchReason.Death);
        }
        return false;
    }

    public bool TrySwitchCharacter(CombatCharacterInstance characterInstance, CharacterSwitchReason reason)
    {
        if (!SetCurrentCharacter(characterInstance, reason))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Steps forward from the current index and wraps around. Example: with three members, current
    /// 1, member 2 dead and member 0 alive, it checks 2 and then 0, and selects 0. The current
    /// member is checked last, so if it is the only one alive it is selected again; if everyone is
    /// dead it returns false.
    /// </summary>
    public bool TrySwitchCharacter(CharacterSwitchReason reason)
    {
        int nextParticipantIndex = currentParticipantIndex.Current;

        do
        {
            nextParticipantIndex++;

            if (nextParticipantIndex >= characterSystemDatas.Count)
            {
                nextParticipantIndex = 0;
            }

            if (!characterSystemDatas[nextParticipantIndex].combatCharacterInstance.IsCharacterDead())
            {
                return SetCurrentCharacter(nextParticipantIndex, reason);
            }

        } while (nextParticipantIndex != currentParticipantIndex.Current);

        return false;
    }

    /// <summary>
    /// Delegates the purchase to the active controller. On success the out value holds the owner,
    /// the equipment instance and the tile to spawn; on failure it is null.
    /// </summary>
    public bool TryPurchaseAbilityTile(out MMMTileCreationMeta tileCreationMeta)
    {
        MMMTileCreationMeta metaData = new MMMTileCreationMeta();
        metaData.Owner = CurrentCharacterSystem;

        BoardAbilityInstance.BoardEquipmentInfo boardEquipmentInfo;
        if (CurrentCharacterSystem.TryPurchaseAbilityTile(out boardEquipmentInfo))
        {

            metaData.Owner = CurrentCharacterSystem;
            metaData.CombatEquipmentInstance = boardEquipmentInfo.combatEquipmentInstance;
            metaData.TileData = boardEquipmentInfo.tileToSpawn;
            tileCreationMeta = metaData;
            Snitch.Log("Purchased Tile: " + tileCreationMeta.Owner.name + " Tile: " + tileCreationMeta.TileData);
            return true;
        }
        tileCreationMeta = null;
        return false;
    }

    //Handles progression of combat (shifting characters, handling abilities, level up, etc)
    public IPromise ActivateCombatSequence(CombatSequenceConfig instance)
    {
        IQueueSegment combatSequenceSegment = GenerateCombatSequenceSegment(instance);

        // A null segment means no living source character exists, so an already-resolved promise
        // is returned and callers can chain on the result either way.
        if(combatSequenceSegment != null)
        {
            // The command runs on the controller given in the config, not on the fallback chosen
            // in GenerateCombatSequenceSegment.
            instance.characterSystem.PerformCommand(combatSequenceSegment);
            OnCharacterAbilityUse(instance.characterSystem);
            return combatSequenceSegment.SegmentFinished;
        }

        return new Deferred().Resolve();
    }

    /// <summary>
    /// Returns null when neither the config's controller nor the current one is available, or when
    /// the chosen one is dead.
    /// </summary>
    public IQueueSegment GenerateCombatSequenceSegment(CombatSequenceConfig instance)
    {
        //Default system as instance.characterSystem and if it can't work, go with CurrentCharacterSystem
        CharacterController sourceCharacter = instance.characterSystem;
        if (sourceCharacter == null)
        {
            sourceCharacter = CurrentCharacterSystem;
        }

        if (sourceCharacter != null && !sourceCharacter.CombatCharacterInstance.IsCharacterDead())
        {
            // These stay null until the queued action segment runs, which is why the cleanup below
            // checks them before finishing.
            CharacterLocationLens characterSupportLocationLens = null;
            CharacterTransitionSpeedLens characterSupportTransitionSpeed = null;

            //This segment handles setting the sourceCharacter to the support position (for certain ability animations)
            //After the ability has been resolved, the character should reset to its previous position.
            ActionSegment characterSupportLocationLensSegment = new ActionSegment(() =>
            {
                characterSupportLocationLens = sourceCharacter.RequestCharacterLocationLens(CharacterSystemLocation.Support, 1);
                characterSupportTransitionSpeed = sourceCharacter.RequestCharacterTransitionSpeedLens(5);
            });


            IQueueSegment combatSequenceQueueSegment;
            // Concurrent configs produce a ConcurrentQueueSegments, others a QueueSystemSegment.
            // Both are placed at BEHIND_HIGH and get the config's visual.
            if (instance.concurrent)
            {
                ConcurrentQueueSegments combatSequenceQueueSegmentCasted = queueSegmentHelper.CreateConcurrentQueueSegmentsFromGameObject(instance.logic, QueuePosition.BEHIND_HIGH, characterSupportLocationLensSegment);
                combatSequenceQueueSegmentCasted.SetVisual(instance.visuals.QueueSegmentVisual);
                combatSequenceQueueSegment = combatSequenceQueueSegmentCasted;
            }
            else
            {
                QueueSystemSegment combatSequenceQueueSegmentCasted = queueSegmentHelper.CreateQueueSegmentFromGameObject(instance.logic, QueuePosition.BEHIND_HIGH, characterSupportLocationLensSegment);
                combatSequenceQueueSegmentCasted.SetVisual(instance.visuals.QueueSegmentVisual);
                combatSequenceQueueSegment = combatSequenceQueueSegmentCasted;
            }

            //When the combatSequence is finished, reset the sourceCharacter to its previous position
            combatSequenceQueueSegment.SegmentFinished.Always(() =>
            {
                if (characterSupportLocationLens != null)
                {
                    characterSupportLocationLens.Finish();
                }

                if(characterSupportTransitionSpeed != null)
                {
                    characterSupportTransitionSpeed.Finish();
                }
            });

            return combatSequenceQueueSegment;
        }
        return null;
    }

    /// <summary>
    /// One record per member. Its location lens is owned for the team's lifetime and toggled
    /// between InBattle and OutOfBattle by SetCurrentCharacter.
    /// </summary>
    private class CharacterSystemData
    {
        public CharacterController characterSystem;
        public CombatCharacterInstance combatCharacterInstance;
        public CharacterLocationLens characterLocationLens;
        public CharacterTransitionSpeedLens characterTransitionSpeedLens;
    }

    public CombatCharacterInstance CurrentCombatCharacter
    {
        get
        {
            return characterSystemDatas[currentParticipantIndex.Current].combatCharacterInstance;
        }
    }

    public int TotalMaxHealth
    {
        get
        {
            // Recomputed on every read from the members' max health.
            return characterSystemDatas.Sum(x => x.combatCharacterInstance.MaxHealth);
        }
    }

    public IObservableValue<int> ObservableCurrentHealth
    {
        get
        {
            return observableCurrentHealth;
        }
    }
    ObservableStruct<int> observableCurrentHealth = new ObservableStruct<int>();

    public CharacterController CurrentCharacterSystem
    {
        get
        {
            return characterSystemDatas[currentParticipantIndex.Current].characterSystem;
        }
    }

    public CombatAbilityPowerMessenger CurrentAbilityPowerSystem
    {
        get
        {
            return CurrentCombatCharacter.combatAbilityPowerMessenger;
        }
    }

    public IObservableValue<CombatCharacterInstance> ObservableCurrentCombatCharacterInstance
    {
        get
        {
            return observableCurrentCombatCharacterInstance;
        }
    }

    /// <summary>
    /// Deferred LINQ over the live list, so enumerating it later reflects members added afterwards.
    /// </summary>
    public IEnumerable<CharacterController> GetAllCharacterControllers()
    {
        return characterSystemDatas.Select(x => x.characterSystem);
    }

    public IEnumerable<CombatCharacterInstance> GetAllCombatCharacters()
    {
        return characterSystemDatas.Select(x => x.combatCharacterInstance);
    }

    public TeamType TeamType
    {
        get
        {
            return teamType;
        }
    }
}

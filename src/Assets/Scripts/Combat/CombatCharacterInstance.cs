using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

public class CombatCharacterInstance
{
    private ObservableStruct<int> currentHealth = new ObservableStruct<int>(0);
    private LensManager<MutableLens<int>, int> lowestHealthLenses = new LensManager<MutableLens<int>, int>(0);
    private List<BoardAbilityInstance> boardAbilityInstances = new List<BoardAbilityInstance>();

    public CombatAbilityPowerMessenger combatAbilityPowerMessenger;

    public string InstanceID { get; private set; }
    public ICharacterRepresentation Representation { get; private set; }
    public ICharacterProgress Progress { get; private set; }
    public CharacterStats Stats { get; private set; }
    public StatBag StatBag { get; private set; }
    public VisualStatusEffectBag VisualStatusEffectBag { get; private set; }
    public ICombatCharacterAI CombatCharacterAI { get; private set; }
    public CombatEquipment Equipment { get; private set; }
    public List<BoardAbilityInstance> BoardAbilityInstances { get { return boardAbilityInstances; } }

    public int MaxHealth
    {
        get { return Stats.GetStat(CharacterStatType.HealthStat).TotalStatValue; }
    }

    public IObservableValue<int> CurrentHealth
    {
        get { return currentHealth; }
    }

    public bool IsCharacterDead()
    {
        return currentHealth.Current <= 0;
    }

    private int LowestHealth
    {
        get
        {
            int lowest = 0;
            foreach (var lens in lowestHealthLenses.Lenses)
            {
                lowest = Mathf.Max(lowest, ((MutableLens<int>)lens).Data);
            }
            return Mathf.Min(lowest, MaxHealth);
        }
    }

    public void DamageCharacter(int amount)
    {
        int health = currentHealth.Current - amount;
        int lowest = LowestHealth;
        if (amount > 0 && health < lowest)
        {
            health = Mathf.Min(currentHealth.Current, lowest);
        }
        currentHealth.UpdateValue(Mathf.Max(0, health));
    }

    public void HealCharacter(int amount)
    {
        currentHealth.UpdateValue(Mathf.Clamp(currentHealth.Current + amount, 0, MaxHealth));
    }

    public MutableLens<int> RequestLowestHealthLens(int lowestHealth)
    {
        var lens = lowestHealthLenses.CreateLens();
        lens.SetData(lowestHealth);
        return lens;
    }

    public bool TryPurchaseAbilityTile(out BoardAbilityInstance.BoardEquipmentInfo boardEquipmentInfo)
    {
        foreach (var ability in boardAbilityInstances)
        {
            if (ability.TryBuyTORRADORTileData(out boardEquipmentInfo))
            {
                return true;
            }
        }
        boardEquipmentInfo = null;
        return false;
    }

    public class Factory
    {
        [SwitchBladeInject] private CharacterStats.Factory characterStatsFactory;
        [SwitchBladeInject] private CombatEquipment.Factory combatEquipmentFactory;
        [SwitchBladeInject] private BoardAbilityInstance.Factory boardAbilityFactory;
        [SwitchBladeInject] private Zenject.IInstantiator instantiator;
        [SwitchBladeInject] private ICombatTeam combatTeam;

        public CombatCharacterInstance Create(CombatCharacterInstanceRecipe recipe)
        {
            var characterRecipe = recipe.CharacterRecipe;
            var instance = new CombatCharacterInstance();
            instance.InstanceID = characterRecipe.InstanceID;
            instance.Representation = characterRecipe.Representation;
            instance.Progress = characterRecipe.Progress ?? new CharacterProgress();
            instance.CombatCharacterAI = recipe.CombatAI;
            instance.Stats = characterStatsFactory.Create(instance.Representation.CharacterBase, instance.Progress.StarTier.Current, instance.Progress.Level.Current);
            instance.StatBag = new StatBag(combatTeam.StatBag);
            instance.VisualStatusEffectBag = new VisualStatusEffectBag(combatTeam.VisualStatusEffectBag);
            instance.combatAbilityPowerMessenger = instantiator.Instantiate<CombatAbilityPowerMessenger>();
            instance.Equipment = combatEquipmentFactory.Create(characterRecipe.Equipment);
            foreach (var equipmentInstance in instance.Equipment.EquippedWeapons)
            {
                var equipment = equipmentInstance.Representation != null ? equipmentInstance.Representation.WeaponBase.Equipment : null;
                if (equipment == null)
                {
                    continue;
                }
                foreach (var boardEquipment in equipment.GetBoardEquipments())
                {
                    instance.boardAbilityInstances.Add(boardAbilityFactory.Create(instance.combatAbilityPowerMessenger, boardEquipment, equipmentInstance, null));
                }
            }
            instance.currentHealth.UpdateValue(instance.MaxHealth);
            return instance;
        }
    }
}

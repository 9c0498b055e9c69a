/*
 * Tracks how much power a board ability has built up toward its cost, and lets that power be spent
 * for the tile the ability spawns. The nested Factory builds an instance and subscribes a local
 * handler to the messenger's tile-colour event, so only power from tiles of the ability's own
 * colour is added. Power is stored in an observable value, so subscribers see each change. A
 * successful purchase subtracts the cost and returns the tile together with the owning equipment.
 */
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public class BoardAbilityInstance
{
    CombatEquipmentInstance combatEquipmentInstance;

    public Sprite AbilityIcon;

    public DamageType Colour { get; private set; }
    public int Cost { get; private set; }
    public MMMTileData TileToSpawn { get; private set; }

    public int CurrentPower 
    {
        // Power is stored only in the observable, so every assignment, including the += and -=
        // below, goes through UpdateValue.
        get => observablePower.Current;
        private set
        {
            observablePower.UpdateValue(value);
        }
    }

    private ObservableStruct<int> observablePower = new ObservableStruct<int>(0);
    public IObservableValue<int> ObservablePower => observablePower;

    public BoardAbilityInstance(IBoardEquipment boardAbility, CombatEquipmentInstance combatEquipmentInstance, Sprite icon)
    {
        this.combatEquipmentInstance = combatEquipmentInstance;
        this.Colour = boardAbility.Colour;
        this.Cost = boardAbility.Cost;
        this.TileToSpawn = boardAbility.TileToSpawn;

        this.CurrentPower = 0;

        AbilityIcon = icon;
    }

    public void AddPower(int Power)
    {
        // There is no upper or lower bound; for example, power 3 plus AddPower(2) gives 5, and a
        // negative argument lowers the power.
        CurrentPower += Power;
    }

    public bool TryBuyTORRADORTileData(out BoardEquipmentInfo boardEquipmentInfo)
    {
        // The info is built before the check but only handed out when the purchase succeeds.
        BoardEquipmentInfo info = new BoardEquipmentInfo();
        info.combatEquipmentInstance = combatEquipmentInstance;
        info.tileToSpawn = TileToSpawn;

        // Worked example with Cost 5: power 7 succeeds and leaves 2, power 5 succeeds and leaves
        // 0, and power 4 returns false with a null output and the power unchanged.
        if (CurrentPower >= Cost)
        {
            boardEquipmentInfo = info;
            CurrentPower -= Cost;

            return true;
        }
        else
        {
            boardEquipmentInfo = null;
            return false;
        }
    }

    public class BoardEquipmentInfo
    {
        public MMMTileData tileToSpawn;
        public CombatEquipmentInstance combatEquipmentInstance;
    }

    public class Factory
    {
        public BoardAbilityInstance Create(
            CombatAbilityPowerMessenger combatAbilityPowerMessenger,
            IBoardEquipment boardEquipment,
            CombatEquipmentInstance combatEquipmentInstance,
            Sprite icon)
        {
            var instance = new BoardAbilityInstance(boardEquipment, combatEquipmentInstance, icon);

            // The local function captures this particular instance, so each created ability gets
            // its own handler.
            void OnReceivePowerFromTile(DamageType tileColor, int power)
            {
                if (instance.Colour == tileColor)
                {
                    instance.AddPower(power);
                }
            }

            var delegatePowerInfo = new CombatAbilityPowerMessenger.TileColorReceivePower(OnReceivePowerFromTile);

            // The messenger now holds the handler, and through it a reference to the instance.
            combatAbilityPowerMessenger.OnTileColorReceivePower += delegatePowerInfo;

            return instance;
        }
    }
}

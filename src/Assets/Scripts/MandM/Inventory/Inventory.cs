using System;
using System.Collections.Generic;
using System.Linq;
using SwitchBlade.Core.Data;
using UnityEngine;

public class Inventory
{
    private readonly InventorySaveManager saveManager;
    private readonly RenroRiaScriptableDatabase database;
    private readonly GameConstantsScriptable constants;
    private readonly StartingProfileScriptable startingProfile;
    private readonly MMMLocalizationHelper localization;

    private readonly Dictionary<CurrencyType, int> wallet = new Dictionary<CurrencyType, int>();
    private readonly List<InventoryCharacterInstance> characters = new List<InventoryCharacterInstance>();
    private readonly List<InventoryWeaponInstance> weapons = new List<InventoryWeaponInstance>();
    private readonly List<InventoryCrystalInstance> crystals = new List<InventoryCrystalInstance>();
    private readonly List<Slot> characterLoadout = new List<Slot>();
    private readonly Slot crystalSlot = new Slot(0);

    public event WalletChangedDelegate WalletChanged = delegate { };

    public Inventory(InventorySaveManager saveManager, RenroRiaScriptableDatabase database, GameConstantsScriptable constants, StartingProfileScriptable startingProfile, MMMLocalizationHelper localization)
    {
        this.saveManager = saveManager;
        this.database = database;
        this.constants = constants;
        this.startingProfile = startingProfile;
        this.localization = localization;

        for (int i = 0; i < constants.CharacterLoadoutSize; i++)
        {
            characterLoadout.Add(new Slot(i));
        }

        IMutableDataContainer data;
        if (saveManager.TryRead(out data))
        {
            Load(data);
        }
        else
        {
            ApplyStartingProfile();
        }
    }

    public int GetCurrency(CurrencyType type)
    {
        int amount;
        return wallet.TryGetValue(type, out amount) ? amount : 0;
    }

    public bool DepositCurrency(EconTransaction transaction, CurrencyType type, int amount)
    {
        if (amount < 0)
        {
            return false;
        }
        wallet[type] = GetCurrency(type) + amount;
        if (transaction != null)
        {
            AddCurrencyToItems(transaction.ItemsReceived, type, amount);
        }
        WalletChanged();
        WriteToSaveFile();
        return true;
    }

    public bool WithdrawCurrency(EconTransaction transaction, CurrencyType type, int amount)
    {
        if (amount < 0 || amount > GetCurrency(type))
        {
            return false;
        }
        wallet[type] = GetCurrency(type) - amount;
        if (transaction != null)
        {
            AddCurrencyToItems(transaction.ItemsSpent, type, amount);
        }
        WalletChanged();
        WriteToSaveFile();
        return true;
    }

    private static void AddCurrencyToItems(EconTransaction.EconItems items, CurrencyType type, int amount)
    {
        if (type == CurrencyType.PremiumCurrency)
        {
            items.AddPremiumCurrency(amount);
        }
        else
        {
            items.AddStandardCurrency(amount);
        }
    }

    public string AddCharacter(EconTransaction transaction, ICharacterBase characterBase, int level, int starTier)
    {
        if (characterBase == null || IsCharacterInventoryFull())
        {
            return null;
        }
        level = Mathf.Clamp(level, 1, constants.MaxCharacterLevel);
        var character = new InventoryCharacterInstance(NewInstanceID(), characterBase, starTier, level, 0, true, localization);
        characters.Add(character);

        foreach (IWeaponSlot slot in character.EquippedWeapons)
        {
            IWeaponTemplate template = characterBase.WeaponSlotInformation[slot.SlotIndex].WeaponTemplate;
            if (template != null && template.weaponBase != null)
            {
                string weaponID = AddWeapon(null, template.weaponBase, template.Level, template.StarTier, false, true);
                EquipWeapon(character.InstanceID, slot.SlotIndex, weaponID);
            }
        }

        if (transaction != null)
        {
            transaction.ItemsReceived.AddCharacter(characterBase.BaseID, character.InstanceID, starTier, level);
        }
        WriteToSaveFile();
        return character.InstanceID;
    }

    public IInventoryCharacterInstance GetCharacter(string instanceID)
    {
        return FindCharacter(instanceID);
    }

    public IList<IInventoryCharacterInstance> GetAllCharacters()
    {
        return characters.Cast<IInventoryCharacterInstance>().ToList();
    }

    public int GetNumOwnedCharacters()
    {
        return characters.Count;
    }

    public bool DeleteCharacter(string instanceID)
    {
        var character = FindCharacter(instanceID);
        if (character == null)
        {
            return false;
        }
        foreach (var slot in characterLoadout.Where((s) => s.SlottedItem == instanceID))
        {
            slot.Set(string.Empty);
        }
        foreach (var weapon in weapons.Where((w) => w.Owner == instanceID))
        {
            weapon.Owner = string.Empty;
        }
        characters.Remove(character);
        WriteToSaveFile();
        return true;
    }

    public bool IsCharacterInventoryFull()
    {
        return characters.Count >= constants.CollectionCountLimit;
    }

    public void FlagCharacterAsOld(string instanceID)
    {
        var character = FindCharacter(instanceID);
        if (character != null && character.IsNew.Current)
        {
            character.IsNew.UpdateValue(false);
            WriteToSaveFile();
        }
    }

    public int GetNewCharacterCount()
    {
        return characters.Count((c) => c.IsNew.Current);
    }

    public IInventoryCharacterInstance LevelCharacter(EconTransaction transaction, string instanceID, int level)
    {
        var character = FindCharacter(instanceID);
        if (character == null)
        {
            return null;
        }
        character.Level.UpdateValue(Mathf.Clamp(level, 1, constants.MaxCharacterLevel));
        character.XP.UpdateValue(0);
        if (transaction != null)
        {
            transaction.ItemsReceived.AddCharacterLevelUp(character.CharacterBase.BaseID, instanceID, character.StarTier.Current, character.Level.Current);
        }
        WriteToSaveFile();
        return character;
    }

    public int GiveCharacterXP(EconTransaction transaction, string instanceID, int xp)
    {
        var character = FindCharacter(instanceID);
        if (character == null || xp <= 0)
        {
            return 0;
        }
        int level = character.Level.Current;
        int currentXP = character.XP.Current;
        int given = 0;
        while (given < xp && level < constants.MaxCharacterLevel)
        {
            int needed = constants.CharacterXpNeededToLevel(level) - currentXP;
            int step = Mathf.Min(needed, xp - given);
            given += step;
            currentXP += step;
            if (currentXP >= constants.CharacterXpNeededToLevel(level))
            {
                currentXP = 0;
                level++;
            }
        }
        character.Level.UpdateValue(level);
        character.XP.UpdateValue(currentXP);
        if (transaction != null)
        {
            transaction.ItemsReceived.AddCharacterXP(character.CharacterBase.BaseID, instanceID, character.StarTier.Current, level, given);
        }
        WriteToSaveFile();
        return given;
    }

    public void PopulateWithHighestLevelCharacters(IInventoryCharacterInstance[] result)
    {
        var ordered = characters.OrderByDescending((c) => c.Level.Current).ThenByDescending((c) => c.StarTier.Current).ToList();
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = i < ordered.Count ? ordered[i] : null;
        }
    }

    public IList<Slot> GetCharacterLoadOut()
    {
        return characterLoadout;
    }

    public void EquipCharacter(int slotIndex, string instanceID)
    {
        if (slotIndex < 0 || slotIndex >= characterLoadout.Count || (!string.IsNullOrEmpty(instanceID) && FindCharacter(instanceID) == null))
        {
            return;
        }
        foreach (var slot in characterLoadout.Where((s) => s.SlotIndex != slotIndex && !string.IsNullOrEmpty(instanceID) && s.SlottedItem == instanceID))
        {
            slot.Set(characterLoadout[slotIndex].SlottedItem);
        }
        characterLoadout[slotIndex].Set(instanceID ?? string.Empty);
        WriteToSaveFile();
    }

    public bool IsCharacterEquipped(string instanceID)
    {
        return !string.IsNullOrEmpty(instanceID) && characterLoadout.Any((s) => s.SlottedItem == instanceID);
    }

    public bool AnyCharacterEquipped()
    {
        return GetNumEquippedCharacters() > 0;
    }

    public int GetNumEquippedCharacters()
    {
        return GetEquippedCharacterInstanceIds().Length;
    }

    public string[] GetEquippedCharacterInstanceIds()
    {
        return characterLoadout.Where((s) => FindCharacter(s.SlottedItem) != null).Select((s) => s.SlottedItem).ToArray();
    }

    public IList<IInventoryCharacterInstance> GetEquippedCharacters()
    {
        return GetEquippedCharacterInstanceIds().Select((id) => (IInventoryCharacterInstance)FindCharacter(id)).ToList();
    }

    public string AddWeapon(EconTransaction transaction, IWeaponBase weaponBase, int level, int starTier, bool isNew, bool ignoreInventoryLimit)
    {
        if (weaponBase == null || (!ignoreInventoryLimit && IsWeaponInventoryFull()))
        {
            return null;
        }
        var weapon = new InventoryWeaponInstance(NewInstanceID(), weaponBase, starTier, level, isNew, string.Empty, localization);
        weapons.Add(weapon);
        if (transaction != null)
        {
            transaction.ItemsReceived.AddWeapon(weaponBase.BaseID, weapon.InstanceID, starTier, level);
        }
        WriteToSaveFile();
        return weapon.InstanceID;
    }

    public IInventoryWeaponInstance GetWeapon(string instanceID)
    {
        return FindWeapon(instanceID);
    }

    public IList<IInventoryWeaponInstance> GetAllWeapons()
    {
        return weapons.Cast<IInventoryWeaponInstance>().ToList();
    }

    public bool DeleteWeapon(string instanceID)
    {
        var weapon = FindWeapon(instanceID);
        if (weapon == null)
        {
            return false;
        }
        foreach (var slot in AllWeaponSlots().Where((s) => s.SlottedItem == instanceID))
        {
            slot.Set(string.Empty);
        }
        weapons.Remove(weapon);
        WriteToSaveFile();
        return true;
    }

    public bool IsWeaponInventoryFull()
    {
        return weapons.Count >= constants.WeaponCountLimit;
    }

    public bool IsWeaponEquipped(string instanceID)
    {
        return !string.IsNullOrEmpty(instanceID) && AllWeaponSlots().Any((s) => s.SlottedItem == instanceID);
    }

    public void FlagWeaponAsOld(string instanceID)
    {
        var weapon = FindWeapon(instanceID);
        if (weapon != null && weapon.IsNew.Current)
        {
            weapon.IsNew.UpdateValue(false);
            WriteToSaveFile();
        }
    }

    public int GetNewWeaponCount()
    {
        return weapons.Count((w) => w.IsNew.Current);
    }

    public IInventoryWeaponInstance UpdateWeapon(EconTransaction transaction, string instanceID, int level, int starTier)
    {
        var weapon = FindWeapon(instanceID);
        if (weapon == null)
        {
            return null;
        }
        weapon.Level.UpdateValue(level);
        weapon.StarTier.UpdateValue(starTier);
        if (transaction != null)
        {
            transaction.ItemsReceived.AddWeaponLevelUp(weapon.WeaponBase.BaseID, instanceID, starTier, level);
        }
        WriteToSaveFile();
        return weapon;
    }

    public bool EquipWeapon(string characterInstanceID, int slotIndex, string weaponInstanceID)
    {
        var character = FindCharacter(characterInstanceID);
        var weapon = FindWeapon(weaponInstanceID);
        if (character == null || weapon == null || slotIndex < 0 || slotIndex >= character.EquippedWeapons.Count)
        {
            return false;
        }
        var slot = (WeaponSlot)character.EquippedWeapons[slotIndex];
        if (slot.WeaponType != WeaponType.any && slot.WeaponType != weapon.WeaponBase.WeaponType)
        {
            return false;
        }
        foreach (var other in AllWeaponSlots().Where((s) => s.SlottedItem == weaponInstanceID))
        {
            other.Set(string.Empty);
        }
        var previous = FindWeapon(slot.SlottedItem);
        if (previous != null)
        {
            previous.Owner = string.Empty;
        }
        slot.Set(weaponInstanceID);
        weapon.Owner = characterInstanceID;
        WriteToSaveFile();
        return true;
    }

    public string AddCrystal(EconTransaction transaction, ICrystalBase crystalBase, bool isReadyToOpen)
    {
        if (crystalBase == null || IsCrystalInventoryFull())
        {
            return null;
        }
        var crystal = new InventoryCrystalInstance(NewInstanceID(), crystalBase, isReadyToOpen ? 0.0 : -1.0, true);
        crystals.Add(crystal);
        if (transaction != null)
        {
            transaction.ItemsReceived.AddCrystal(crystalBase.BaseID, crystal.InstanceID);
        }
        WriteToSaveFile();
        return crystal.InstanceID;
    }

    public ICrystalInstance GetCrystal(string instanceID)
    {
        return FindCrystal(instanceID);
    }

    public IList<ICrystalInstance> GetAllCrystals()
    {
        return crystals.Cast<ICrystalInstance>().ToList();
    }

    public bool DeleteCrystal(string instanceID)
    {
        var crystal = FindCrystal(instanceID);
        if (crystal == null)
        {
            return false;
        }
        if (crystalSlot.SlottedItem == instanceID)
        {
            crystalSlot.Set(string.Empty);
        }
        crystals.Remove(crystal);
        WriteToSaveFile();
        return true;
    }

    public Slot GetCrystalLoadOut()
    {
        return crystalSlot;
    }

    public bool IsCrystalInventoryFull()
    {
        return crystals.Count >= constants.CrystalCountLimit;
    }

    public bool IsCrystalEquipped(string instanceID)
    {
        return !string.IsNullOrEmpty(instanceID) && crystalSlot.SlottedItem == instanceID;
    }

    public int GetNewCrystalCount()
    {
        return crystals.Count((c) => c.IsNew);
    }

    public bool StartCrystalUnlock(string instanceID, DateTime utcStartDateTime)
    {
        var crystal = FindCrystal(instanceID);
        if (crystal == null || crystalSlot.SlottedItem != instanceID)
        {
            return false;
        }
        crystal.StartUnlock(utcStartDateTime);
        WriteToSaveFile();
        return true;
    }

    public bool IsExistingInstance(string instanceID)
    {
        return FindCharacter(instanceID) != null || FindWeapon(instanceID) != null || FindCrystal(instanceID) != null;
    }

    public void DebugForceClean()
    {
        ApplyStartingProfile();
    }

    public void WriteToSaveFile()
    {
        var data = new MutableDataContainer();
        var walletData = new MutableDataContainer();
        foreach (var entry in wallet)
        {
            walletData.SetValue(entry.Key.ToString(), entry.Value);
        }
        data.SetValue("wallet", walletData);

        data.SetValue("characters", characters.Select((c) =>
        {
            IMutableDataContainer item = ItemData(c.InstanceID, c.CharacterBase.BaseID, c.StarTier.Current, c.Level.Current, c.IsNew.Current);
            item.SetValue("xp", c.XP.Current);
            item.SetValue("weapons", c.EquippedWeapons.Select((s) => s.SlottedItem).ToList());
            return item;
        }).ToList());

        data.SetValue("weapons", weapons.Select((w) =>
        {
            IMutableDataContainer item = ItemData(w.InstanceID, w.WeaponBase.BaseID, w.StarTier.Current, w.Level.Current, w.IsNew.Current);
            item.SetValue("owner", w.Owner);
            return item;
        }).ToList());

        data.SetValue("crystals", crystals.Select((c) =>
        {
            IMutableDataContainer item = ItemData(c.InstanceID, c.CrystalBase.BaseID, 0, 0, c.IsNew);
            item.SetValue("start", c.EpochUTCStartTime);
            return item;
        }).ToList());

        data.SetValue("characterLoadout", characterLoadout.Select((s) => s.SlottedItem).ToList());
        data.SetValue("crystalSlot", crystalSlot.SlottedItem);
        saveManager.Write(data);
    }

    private static IMutableDataContainer ItemData(string instanceID, string baseID, int starTier, int level, bool isNew)
    {
        var item = new MutableDataContainer();
        item.SetValue("id", instanceID);
        item.SetValue("base", baseID);
        item.SetValue("tier", starTier);
        item.SetValue("level", level);
        item.SetValue("new", isNew);
        return item;
    }

    private void Load(IMutableDataContainer data)
    {
        IMutableDataContainer walletData = data.GetMutableDataContainerValue("wallet", new MutableDataContainer());
        foreach (CurrencyType type in Enum.GetValues(typeof(CurrencyType)))
        {
            wallet[type] = walletData.GetIntValue(type.ToString(), 0);
        }

        foreach (var item in data.GetMutableDataContainerListValue("weapons", new List<IMutableDataContainer>()))
        {
            var weaponBase = database.GetWeaponBase(item.GetStringValue("base"));
            if (weaponBase != null)
            {
                weapons.Add(new InventoryWeaponInstance(item.GetStringValue("id"), weaponBase, item.GetIntValue("tier", 1), item.GetIntValue("level", 1), item.GetBoolValue("new"), item.GetStringValue("owner"), localization));
            }
        }

        foreach (var item in data.GetMutableDataContainerListValue("characters", new List<IMutableDataContainer>()))
        {
            var characterBase = database.GetCharacterBase(item.GetStringValue("base"));
            if (characterBase == null)
            {
                continue;
            }
            var character = new InventoryCharacterInstance(item.GetStringValue("id"), characterBase, item.GetIntValue("tier", 1), item.GetIntValue("level", 1), item.GetIntValue("xp"), item.GetBoolValue("new"), localization);
            IList<string> slotted = item.GetStringListValue("weapons", new List<string>());
            for (int i = 0; i < slotted.Count && i < character.EquippedWeapons.Count; i++)
            {
                if (FindWeapon(slotted[i]) != null)
                {
                    ((WeaponSlot)character.EquippedWeapons[i]).Set(slotted[i]);
                }
            }
            characters.Add(character);
        }

        foreach (var item in data.GetMutableDataContainerListValue("crystals", new List<IMutableDataContainer>()))
        {
            var crystalBase = database.GetCrystalBase(item.GetStringValue("base"));
            if (crystalBase != null)
            {
                crystals.Add(new InventoryCrystalInstance(item.GetStringValue("id"), crystalBase, item.GetDoubleValue("start", -1.0), item.GetBoolValue("new")));
            }
        }

        IList<string> loadout = data.GetStringListValue("characterLoadout", new List<string>());
        for (int i = 0; i < loadout.Count && i < characterLoadout.Count; i++)
        {
            characterLoadout[i].Set(FindCharacter(loadout[i]) != null ? loadout[i] : string.Empty);
        }
        string crystalInSlot = data.GetStringValue("crystalSlot", string.Empty);
        crystalSlot.Set(FindCrystal(crystalInSlot) != null ? crystalInSlot : string.Empty);
    }

    private void ApplyStartingProfile()
    {
        var deferredSave = saveManager.RequestDeferredSave();
        wallet.Clear();
        characters.Clear();
        weapons.Clear();
        crystals.Clear();
        crystalSlot.Set(string.Empty);
        foreach (var slot in characterLoadout)
        {
            slot.Set(string.Empty);
        }

        wallet[CurrencyType.BasicCurrency] = startingProfile.BasicCurrency;
        wallet[CurrencyType.PremiumCurrency] = startingProfile.PremiumCurrency;

        int loadoutIndex = 0;
        foreach (ICharacterBaseTierLevel entry in startingProfile.Characters)
        {
            string instanceID = AddCharacter(null, entry.CharacterBase, entry.Level, entry.StarTier);
            if (instanceID != null && loadoutIndex < characterLoadout.Count)
            {
                characterLoadout[loadoutIndex++].Set(instanceID);
            }
        }
        foreach (CrystalBaseScriptable crystal in startingProfile.Crystals)
        {
            AddCrystal(null, crystal, true);
        }
        WalletChanged();
        WriteToSaveFile();
        deferredSave.Finish();
    }

    private IEnumerable<WeaponSlot> AllWeaponSlots()
    {
        return characters.SelectMany((c) => c.EquippedWeapons).Cast<WeaponSlot>();
    }

    private InventoryCharacterInstance FindCharacter(string instanceID)
    {
        return string.IsNullOrEmpty(instanceID) ? null : characters.FirstOrDefault((c) => c.InstanceID == instanceID);
    }

    private InventoryWeaponInstance FindWeapon(string instanceID)
    {
        return string.IsNullOrEmpty(instanceID) ? null : weapons.FirstOrDefault((w) => w.InstanceID == instanceID);
    }

    private InventoryCrystalInstance FindCrystal(string instanceID)
    {
        return string.IsNullOrEmpty(instanceID) ? null : crystals.FirstOrDefault((c) => c.InstanceID == instanceID);
    }

    private static string NewInstanceID()
    {
        return Guid.NewGuid().ToString("N");
    }
}

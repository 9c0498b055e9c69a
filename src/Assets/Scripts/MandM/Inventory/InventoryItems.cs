using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;

public class InventoryCharacterInstance : IInventoryCharacterInstance, ICharacterRepresentation, ICharacterProgress, IInventoryItemInformation
{
    private readonly List<IWeaponSlot> weaponSlots = new List<IWeaponSlot>();
    private readonly MMMLocalizationHelper localization;

    public InventoryCharacterInstance(string instanceID, ICharacterBase characterBase, int starTier, int level, int xp, bool isNew, MMMLocalizationHelper localization)
    {
        this.localization = localization;
        InstanceID = instanceID;
        CharacterBase = characterBase;
        StarTier = new ObservableStruct<int>(starTier);
        Level = new ObservableStruct<int>(level);
        XP = new ObservableStruct<int>(xp);
        IsNew = new ObservableStruct<bool>(isNew);

        IList<IWeaponSlotInformation> slotInformation = characterBase.WeaponSlotInformation;
        for (int i = 0; i < slotInformation.Count; i++)
        {
            var slot = new WeaponSlot(i, instanceID, slotInformation[i].WeaponType, slotInformation[i].DamageType);
            slot.SlotChanged += () => CharacterWeaponChanged();
            weaponSlots.Add(slot);
        }
    }

    public event CharacterWeaponChanged CharacterWeaponChanged = delegate { };

    public string InstanceID { get; private set; }
    public ICharacterBase CharacterBase { get; private set; }
    public string LocalizedName => localization.GetLocalizedString(CharacterBase.LocalizedID + "_name", LocalizedTextCategory.content.ToString());
    public ObservableStruct<int> StarTier { get; private set; }
    public ObservableStruct<int> Level { get; private set; }
    public ObservableStruct<int> XP { get; private set; }
    public ObservableStruct<bool> IsNew { get; private set; }

    public ICharacterRepresentation Representation => this;
    public ICharacterProgress Progress => this;
    public IInventoryItemInformation ItemInformation => this;
    public IList<IWeaponSlot> EquippedWeapons => weaponSlots;

    IObservableValue<int> ICharacterProgress.StarTier => StarTier;
    IObservableValue<int> ICharacterProgress.Level => Level;
    IObservableValue<int> ICharacterProgress.XP => XP;
    IObservableValue<bool> IInventoryItemInformation.IsNew => IsNew;
}

public class InventoryWeaponInstance : IInventoryWeaponInstance, IWeaponRepresentation, IWeaponProgress, IInventoryItemInformation, IWeaponInformation
{
    private readonly MMMLocalizationHelper localization;

    public InventoryWeaponInstance(string instanceID, IWeaponBase weaponBase, int starTier, int level, bool isNew, string owner, MMMLocalizationHelper localization)
    {
        this.localization = localization;
        InstanceID = instanceID;
        WeaponBase = weaponBase;
        StarTier = new ObservableStruct<int>(starTier);
        Level = new ObservableStruct<int>(level);
        XP = new ObservableStruct<int>(0);
        IsNew = new ObservableStruct<bool>(isNew);
        Owner = owner ?? string.Empty;
    }

    public string InstanceID { get; private set; }
    public IWeaponBase WeaponBase { get; private set; }
    public string LocalizedName => localization.GetLocalizedString(WeaponBase.LocalizedID + "_name", LocalizedTextCategory.content.ToString());
    public string Owner { get; set; }
    public ObservableStruct<int> StarTier { get; private set; }
    public ObservableStruct<int> Level { get; private set; }
    public ObservableStruct<int> XP { get; private set; }
    public ObservableStruct<bool> IsNew { get; private set; }

    public IWeaponRepresentation Representation => this;
    public IWeaponProgress Progress => this;
    public IInventoryItemInformation ItemInformation => this;
    public IWeaponInformation WeaponInformation => this;

    IObservableValue<int> IWeaponProgress.StarTier => StarTier;
    IObservableValue<int> IWeaponProgress.Level => Level;
    IObservableValue<int> IWeaponProgress.XP => XP;
    IObservableValue<bool> IInventoryItemInformation.IsNew => IsNew;
}

public class InventoryCrystalInstance : ICrystalInstance
{
    private readonly TimeWrapper timeWrapper;

    public InventoryCrystalInstance(string instanceID, ICrystalBase crystalBase, double epochUTCStartTime, bool isNew)
    {
        InstanceID = instanceID;
        CrystalBase = crystalBase;
        timeWrapper = new TimeWrapper(epochUTCStartTime);
        IsNew = isNew;
    }

    public string InstanceID { get; private set; }
    public ICrystalBase CrystalBase { get; private set; }
    public string Name => CrystalBase.LocalizedID;
    public string AvatarResourcePath => CrystalBase.AvatarResourcePath;
    public string ComplexAssetPath => CrystalBase.ComplexAssetPath;
    public bool IsNew { get; private set; }
    public double TimeToUnlock => CrystalBase.TimeToUnlock;
    public ILotteryRewards LotteryRewards => CrystalBase.LotteryRewards;
    public IFixedRewards FixedRewards => CrystalBase.FixedRewards;
    public ITimeWrapper TimeWrapper => timeWrapper;
    public double EpochUTCStartTime => timeWrapper.EpochUTCStartTime;

    public void FlagAsOld()
    {
        IsNew = false;
    }

    public void StartUnlock(DateTime utcStartDateTime)
    {
        if (!timeWrapper.IsStarted)
        {
            timeWrapper.UTCStartDateTime = utcStartDateTime;
        }
    }
}

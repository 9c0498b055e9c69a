/*
 * Presents one inventory crystal as a selectable element, exposing its names, assets and equip
 * state and tracking its unlock countdown against the time service. The constructor subscribes two
 * TimeChanged handlers: one raises onChange and one recomputes the premium-currency price from the
 * remaining time. Cleanup removes both handlers, so it must be called before the wrapper is
 * dropped, or the time service keeps invoking it. The remaining time decides whether the Open
 * focus button is offered. OpenCrystal deletes the crystal, collects its rewards, records the
 * transaction and saves the inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;

/// <summary>
/// Pairs a star tier with its share of the lottery weight. GetTopCrystalChances fills Chance as a
/// fraction of the summed character percentages, so the Chance values in one list add up to about
/// 1.
/// </summary>
public struct CrystalChance
{
    public int StarTier;
    public float Chance;
    
    public CrystalChance(int StarTier, float Chance)
    {
        this.StarTier = StarTier;
        this.Chance = Chance;
    }
}


public class SelectableCrystalWrapper : ISelectableElement, ISwitchBladeWrapper
{
    /// <summary>
    /// Starts with an empty delegate so onChange() can be raised without checking for subscribers.
    /// </summary>
    public event Action onChange = delegate { };

    [SwitchBladeInject]
    private ITimeService _timeService;
    [SwitchBladeInject]
    private RewardManager _rewardManager;
    [SwitchBladeInject]
    private PlayerProfileManager _playerProfileManager;
    [SwitchBladeInject]
    private GameConstantsScriptable gameConstants;
    [SwitchBladeInject]
    private EconTransactionFactory econTransactionFactory;
    [SwitchBladeInject]
    private IEconTransactionAnalyticsReporter econTransactionAnalyticsReporter;

    private SequencePanelService _sequencePanelService;
    private Inventory _inventory;

    private ICrystalInstance _crystal;

    /// <summary>
    /// Starts at 0 and is refreshed only when TimeChanged fires, so it reads 0 until the first
    /// tick.
    /// </summary>
    private ObservableStruct<int> price;

    private FocusButtonOverride focusButtonOverride;

    /// <summary>
    /// Both fields use -1 to mean not yet computed. The top-tier sum is replaced by a non-negative
    /// value on first use, so it is computed once per wrapper even when it comes out as 0.
    /// </summary>
    private int maxTier = -1;
    private float totalTopTierPercentChance= -1f;

    public SelectableCrystalWrapper(ICrystalInstance crystal, SequencePanelService sequencePanelService, Inventory inventory, ITimeService timeService)
    {
        _crystal = crystal;
        _inventory = inventory;
        _sequencePanelService = sequencePanelService;
        _inventory = inventory;
        _timeService = timeService;

        // The Open button runs OpenCrystal and counts as valid only while the inventory holds
        // fewer characters than CollectionCountLimit.
        focusButtonOverride = new FocusButtonOverride();
        focusButtonOverride.Action = OpenCrystal;
        focusButtonOverride.ButtonName = "Open";
        focusButtonOverride.IsCurrentlyValid = IsAtCharacterLimit;

        _timeService.TimeChanged += OnRemainingTimeChange;
        price = new ObservableStruct<int>(0);
        _timeService.TimeChanged += UpdatePrice;
    }


    public string LocalizedName { get { return _crystal.Name; } }
    public string LocalizationID { get { return _crystal.Name; } }
    public string Avatar { get { return _crystal.AvatarResourcePath; } }
    public string ComplexAsset { get { return _crystal.ComplexAssetPath; } }
    public string EquipLocalizedID { get { return "panel_selection_crystal_equip"; } }
    public string UnequipLocalizedID { get { return "panel_selection_crystal_unequip"; } }
    public string InfoLocalizedID { get { return "panel_selection_crystal_info"; } }
    public string SelectionButtonNormal { get { return "Sprites/selectionPanelMainSpriteCrystal"; } }
    public string SelectionButtonPressed { get { return "Sprites/selectionPanelMainSpriteCrystalPressed"; } }
    public string SelectionButtonSelected { get { return "Sprites/selectionPanelMainSpriteCrystalSelected"; } }
    public bool InUse { get { return _inventory.IsCrystalEquipped(_crystal.InstanceID); } }
    public bool IsSwappable { get { return false; } }
    public bool IsRemovable { get { return false; } }
    public bool IsNew { get { return _crystal.IsNew; } }

    public string InstanceID { get { return _crystal.InstanceID; } }
    public ICrystalInstance CrystalInstance { get { return _crystal; } }

    public ObservableStruct<int> Price { get { return price; } }

    public Vector2 SpineOffsetUI { get { return Vector2.zero; } }
    public float SpineZoomUI { get { return 0f; } }

    public int StarRating { get { return 1; } }

    public bool ValidateSubCategory(IUISlot slot)
    {
        return true;
    }

    public void FlagAsOld()
    {
        _crystal.FlagAsOld();
    }

    bool IsAtCharacterLimit()
    {
        return _inventory.GetAllCharacters().Count < gameConstants.CollectionCountLimit;
    }

    /// <summary>
    /// Must undo both of the constructor's subscriptions, or the wrapper keeps receiving
    /// TimeChanged calls.
    /// </summary>
    public void Cleanup()
    {
        _timeService.TimeChanged -= UpdatePrice;
        _timeService.TimeChanged -= OnRemainingTimeChange;
    }

    void OnRemainingTimeChange(DateTime UTCNow)
    {
        onChange();
    }

    public FocusButtonOverride GetMainFocusButtonOverride()
    {
        // The Open override is offered only when GetRemainingTime returns exactly 0, for example
        // when the crystal's time wrapper reports it expired. Any positive remaining time hides
        // the button.
        if (GetRemainingTime() == 0f)
        {
            return focusButtonOverride;
        }

        return null;
    }

    public float GetRemainingTime()
    {
        // Remaining time is start + TimeToUnlock − now. For example, a 3600 s crystal started 1000
        // s ago gives 2600 s.
        TimeSpan remainingTimeSpan = _crystal.TimeWrapper.UTCStartDateTime + TimeSpan.FromSeconds(_crystal.TimeToUnlock) - _timeService.CurrentUTCDateTime;

        double remainingTimeInSeconds;

        // Once the unlock moment has passed the span is negative. The time wrapper then chooses
        // between 0 and the full TimeToUnlock, so the result never drops below 0.
        if (remainingTimeSpan.CompareTo(TimeSpan.Zero) < 0)
        {
            if (_crystal.TimeWrapper.IsExpired(_timeService.CurrentUTCDateTime, _crystal.TimeToUnlock))
            {
                remainingTimeInSeconds = 0;
            }
            else
            {
                remainingTimeInSeconds = TimeSpan.FromSeconds(_crystal.TimeToUnlock).TotalSeconds;
            }
        }
        else
        {
            remainingTimeInSeconds = remainingTimeSpan.TotalSeconds;
        }

        return (float)remainingTimeInSeconds;
    }

    public float GetTotalTime()
    {
        return (float)_crystal.TimeToUnlock;
    }

    public void OpenCrystal(IPanel basePanel, EconTransaction econTransaction = null)
    {
        // The crystal leaves the inventory before its rewards are rolled. The inventory is written
        // to the save file last, after the sequence panel opens.
        _inventory.DeleteCrystal(InstanceID);

        PendingRewards pendingRewards = _rewardManager.GetRewards(
            _crystal.FixedRewards,
            _crystal.LotteryRewards,
            new RewardManager.GetRewardsAdditionalInfo
            {
                DropRateModifierContribution = _crystal.CrystalBase.DropRateModifierContribution,
                WillResetDropRateModifier = _crystal.CrystalBase.WillResetDropRateModifier
            }
        );
        CollectedRewards unlockedRewards = _rewardManager.CollectRewards(econTransaction);

        // A caller-supplied transaction only gets the crystal added as spent and is not reported
        // here. Without one, a new transaction is created and reported with the remaining time
        // floored to whole seconds.
        if (econTransaction != null)
        {
            econTransaction.ItemsSpent.AddCrystal(_crystal.CrystalBase.BaseID, InstanceID);
        }
        else
        {
            econTransaction = econTransactionFactory.Create();
            econTransaction.ItemsSpent.AddCrystal(_crystal.CrystalBase.BaseID, InstanceID);
            econTransactionAnalyticsReporter.ReportCrystalOpenTransaction(econTransaction, Mathf.FloorToInt(GetRemainingTime()));
        }

        _sequencePanelService.OpenCrystalSequence(this, unlockedRewards, basePanel);

        _inventory.WriteToSaveFile();
    }

    public string GetCurrentTimerValue(bool andShorten = true)
    {
        float currentTimerValue = GetRemainingTime();
        return _timeService.FormatForText(currentTimerValue, andShorten);
    }

    public bool TryResolve<T>(out T result, bool optional = true, object identifier = null)
    {
        // A double request yields TimeToUnlock in seconds. A SelectableStarTier request yields a
        // tier built from the crystal base's Priority and caches the max star tier on first use.
        // Any other type returns false with default.
        if (typeof(T) == typeof(double)) { result = (T)(object)_crystal.TimeToUnlock; return true; }
        if (typeof(T) == typeof(SelectableStarTier))
        {
            if (maxTier == -1) { maxTier = GetMaxStarTier(); }
            result = (T)(object)new SelectableStarTier(_crystal.CrystalBase.Priority); return true;
        }

        result = default(T);
        return false;
    }

    void UpdatePrice(DateTime UTCNow)
    {
        // Converts the current remaining seconds into a premium-currency cost, so the price
        // follows the countdown on each tick.
        price.UpdateValue(gameConstants.GetPremiumCurrencyCost(GetRemainingTime()));
    }

    int GetMaxStarTier()
    {
        // Starts at 1 and takes the highest starTier across fixed and lottery character rewards.
        // Tiers 2 and 4 give 4, and with no character rewards the result stays 1.
        int tier = 1;

        List<FixedCharacterReward> fixedCharacters = _crystal.FixedRewards.FixedCharacterRewards;

        foreach (FixedCharacterReward c in fixedCharacters)
        {
            tier = Mathf.Max(tier, c.starTier);
        }

        List<LotteryCharacterReward> lotteryCharacters = _crystal.LotteryRewards.LotteryCharacterRewards;

        foreach (LotteryCharacterReward c in lotteryCharacters)
        {
            tier = Mathf.Max(tier, c.starTier);
        }


        List<FixedWeaponReward> fixedWeapons = _crystal.FixedRewards.FixedWeaponRewards;

        foreach (FixedWeaponReward c in fixedWeapons)
        {

        }


        List<LotteryWeaponReward> lotteryWeapons = _crystal.LotteryRewards.LotteryWeaponRewards;

        foreach (LotteryWeaponReward c in lotteryWeapons)
        {

        }

        return tier;
    }

    /// <summary>
    /// A limit of 999 means that in practice every tier is returned.
    /// </summary>
    public List<CrystalChance> GetTopCrystalChances() => GetTopCrystalChances(999);

    public List<CrystalChance> GetTopCrystalChances(int topCount)
    {
        // Sums percentChance per star tier over the lottery characters, divides each sum by the
        // overall total, and orders the list from highest tier to lowest. For example, tier 3
        // entries of 30 and 30 plus a tier 5 entry of 40 give [5: 0.4, 3: 0.6]. With no lottery
        // characters the list comes back empty.
        Dictionary<int, float> tempDictionary = new Dictionary<int, float>();
        List<CrystalChance> topCrystalChances = new List<CrystalChance>();
        float total = 0f;

        List<LotteryCharacterReward> lotteryCharacters = _crystal.LotteryRewards.LotteryCharacterRewards;

        foreach (LotteryCharacterReward c in lotteryCharacters)
        {
            if (tempDictionary.ContainsKey(c.starTier))
            {
                tempDictionary[c.starTier] = tempDictionary[c.starTier] + c.percentChance;
            }
            else
            {
                tempDictionary.Add(c.starTier, c.percentChance);
            }

            total += c.percentChance;
        }


        List<LotteryWeaponReward> lotteryWeapons = _crystal.LotteryRewards.LotteryWeaponRewards;

        foreach (LotteryWeaponReward c in lotteryWeapons)
        {
        }

        

        foreach (int i in tempDictionary.Keys)
        {
            bool inserted = false;
            CrystalChance crystalChance = new CrystalChance(i, (float)(tempDictionary[i] / total));
            // Each entry is inserted before the first lower tier or else appended, which keeps the
            // list in descending tier order whatever order the dictionary yields keys in.
            for (int j = 0; j < topCrystalChances.Count; j++)
            {
                if (!inserted)
                {
                    if (topCrystalChances[j].StarTier < i)
                    {
                        topCrystalChances.Insert(j, crystalChance);
                        inserted = true;
                    }
                }
            }
            if (!inserted) { topCrystalChances.Add(crystalChance); }

        }

        // Trims from the end, so the lowest tiers are dropped first. A topCount of 0 or less
        // empties the list.
        while (topCrystalChances.Count > topCount)
        {
            topCrystalChances.RemoveAt(topCrystalChances.Count - 1);
        }

        return topCrystalChances;
    }


    public float TopTierDropRateAdjustment()
    {
        // Sums PercentChance over lottery characters with starTier 5 only once, then passes the
        // cached sum to the reward manager on every call.
        if(totalTopTierPercentChance == -1f)
        {
            totalTopTierPercentChance = 0f;
            
            List<LotteryCharacterReward> lotteryCharacters = _crystal.LotteryRewards.LotteryCharacterRewards;

            foreach (LotteryCharacterReward c in lotteryCharacters)
            {
                if(c.starTier == 5)
                {
                    totalTopTierPercentChance += c.PercentChance;
                }               
            }           
        }

        return _rewardManager.ComputeTopTierDropRateAdjustMent(totalTopTierPercentChance);
    }


    /// <summary>
    /// Equal when the InstanceID strings match, whatever the other element's concrete type.
    /// </summary>
    public bool Equals(ISelectableElement other)
    {
        if (other == null) return false;
        if (InstanceID == other.InstanceID) return true;
        return false;
    }
}

/*
 * Keeps a running reward total for each currency during a combat. Initialization adds a zero entry
 * for every CurrencyType value, AddReward adds to one entry, and CurrencyRewardCollection hands
 * readers the live totals.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Dialog;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade.Util.SafeCoroutine;
using UnityEngine;

public class CombatCurrencyRewardManager : SwitchBladeInitializableBehaviour
{
    private Dictionary<CurrencyType, int> currencyRewardDictionary = new Dictionary<CurrencyType, int>();
    protected override void Initialized()
    {
        base.Initialized();
        IEnumerable<CurrencyType> currencyTypes = Enum.GetValues(typeof(CurrencyType)).Cast<CurrencyType>();
        foreach (CurrencyType currencyType in currencyTypes)
        {
            currencyRewardDictionary.Add(currencyType, 0);
        }
    }

    /// <summary>
    /// Needs Initialized to have run first: before that the key has no entry and the indexer throws
    /// KeyNotFoundException. Example: adding 10 and then 5 for the same type gives 15.
    /// </summary>
    public void AddReward(CurrencyType currencyType, int amount)
    {
        currencyRewardDictionary[currencyType] += amount;
        Dictionary<CurrencyType, int>.ValueCollection values = currencyRewardDictionary.Values;
    }

    /// <summary>
    /// Returns the dictionary itself rather than a copy, so readers see later additions and could
    /// change totals.
    /// </summary>
    public IDictionary<CurrencyType, int> CurrencyRewardCollection => currencyRewardDictionary;
}

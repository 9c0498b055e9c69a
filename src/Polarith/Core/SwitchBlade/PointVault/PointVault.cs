/*
 * Keeps a ledger of positive point deposits tagged by DamageType, plus a running total and a
 * running count per type that callers can observe. Deposit appends an entry and raises both
 * counts. Withdrawals walk the ledger from the newest entry backwards, shrinking or removing
 * entries, then lower the counts by what was actually taken. Per-type counts are created on first
 * use, even by a read, and start at zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade.Util;
using System;

public class PointVault
{
    /// <summary>
    /// Ordered oldest first; withdrawals take from the end, so the most recent deposits are spent
    /// first.
    /// </summary>
    List<PointVaultDatum> allDeposits = new List<PointVaultDatum>();
    ObservableStruct<decimal> observableTotal = new ObservableStruct<decimal>(0);
    Dictionary<DamageType, ObservableStruct<decimal>> observablesByType = new Dictionary<DamageType, ObservableStruct<decimal>>();

    public void Deposit(DamageType type, decimal points)
    {
        // Zero and negative amounts are ignored entirely, so the ledger holds only positive
        // entries and a deposit never lowers a count.
        if (points > 0)
        {
            allDeposits.Add(new PointVaultDatum()
            {
                DamageType = type,
                Amount = points
            });

            var observable = GetOrCreateObservableCount(type);
            observable.UpdateValue(observable.Current + points);
            observableTotal.UpdateValue(observableTotal.Current + points);
        }
    }

    public IObservableValue<decimal> TotalCount { get { return observableTotal; } }

    /// <summary>
    /// Reading a type that was never deposited still registers a zero count, so a caller can
    /// subscribe before any points arrive.
    /// </summary>
    public IObservableValue<decimal> GetObservableCount(DamageType type)
    {
        return GetOrCreateObservableCount(type);
    }

    private ObservableStruct<decimal> GetOrCreateObservableCount(DamageType type)
    {
        ObservableStruct<decimal> observable;
        if (!observablesByType.TryGetValue(type, out observable))
        {
            observable = new ObservableStruct<decimal>(0);
            observablesByType.Add(type, observable);
        }

        return observable;
    }

    public decimal TryWithdraw(decimal points)
    {
        return AttemptWithdraw(points, null);
    }

    public decimal TryWithdraw(decimal points, DamageType type)
    {
        return AttemptWithdraw(points, type);
    }

    /// <summary>
    /// A null type takes from any entry. Example: with a ledger of Red 5 then Blue 3, a request for
    /// 4 removes Blue 3, lowers Red to 4 and returns 4. If the ledger holds too little, all
    /// matching points are taken and the smaller sum is returned.
    /// </summary>
    private decimal AttemptWithdraw(decimal points, DamageType? type)
    {
        Dictionary<DamageType, decimal> damageTypeAmounts = new Dictionary<DamageType, decimal>();
        decimal withdrawn = 0.0m;
        // Iterating downward keeps RemoveAt safe, because removing index i leaves every lower
        // index unchanged.
        for (int i = allDeposits.Count - 1; i >= 0 && withdrawn < points; i--)
        {
            if (type != null)
            {
                if (allDeposits[i].DamageType != type)
                {
                    continue;
                }
            }

            decimal amountToWithdraw;
            DamageType damageType;
            // Only the last entry touched can be split; the amount still owed is taken from it and
            // the reduced datum is stored back at index i.
            if (allDeposits[i].Amount > (points - withdrawn))
            {
                PointVaultDatum datum = allDeposits[i];
                datum.Amount -= (points - withdrawn);
                allDeposits[i] = datum;

                amountToWithdraw = points - withdrawn;
                damageType = datum.DamageType;
            }
            else
            {
                amountToWithdraw = allDeposits[i].Amount;
                damageType = allDeposits[i].DamageType;
                allDeposits.RemoveAt(i);
            }

            decimal currentAmount;
            if (!damageTypeAmounts.TryGetValue(damageType, out currentAmount))
            {
                damageTypeAmounts.Add(damageType, amountToWithdraw);
            }
            else
            {
                damageTypeAmounts[damageType] = currentAmount + amountToWithdraw;
            }


            withdrawn += amountToWithdraw;
        }

        observableTotal.UpdateValue(observableTotal.Current - withdrawn);
        foreach (var damageTypeObservable in damageTypeAmounts)
        {
            var observable = GetOrCreateObservableCount(damageTypeObservable.Key);
            observable.UpdateValue(observable.Current - damageTypeObservable.Value);
        }

        return withdrawn;
    }

    /// <summary>
    /// With no arguments every type in the ledger is emptied. Each affected type's count is zeroed
    /// and the total is lowered by that type's sum. The result has one datum per emptied type, and
    /// types with no entries are left out.
    /// </summary>
    public List<PointVaultDatum> WithdrawAll(params DamageType[] damageTypes)
    {
        DamageType[] typesToCheck;
        if (damageTypes.Count() > 0)
        {
            typesToCheck = damageTypes.Distinct().ToArray();
        }
        else
        {
            typesToCheck = allDeposits.Select(x => x.DamageType).ToArray();
        }

        Dictionary<DamageType, decimal> damageTypeAmounts = new Dictionary<DamageType, decimal>();
        for (int i = allDeposits.Count - 1; i >= 0; i--)
        {
            decimal currentAmount;
            if (typesToCheck.Contains(allDeposits[i].DamageType))
            {
                if (!damageTypeAmounts.TryGetValue(allDeposits[i].DamageType, out currentAmount))
                {
                    damageTypeAmounts.Add(allDeposits[i].DamageType, allDeposits[i].Amount);
                }
                else
                {
                    damageTypeAmounts[allDeposits[i].DamageType] = currentAmount + allDeposits[i].Amount;
                }
                allDeposits.RemoveAt(i);
            }
        }

        foreach (var damageTypeObservable in damageTypeAmounts)
        {
            var observable = GetOrCreateObservableCount(damageTypeObservable.Key);
            observable.UpdateValue(0);
            observableTotal.UpdateValue(observableTotal.Current - damageTypeObservable.Value);
        }

        return damageTypeAmounts.Select(o => new PointVaultDatum() { DamageType = o.Key, Amount = o.Value }).ToList();
    }
}

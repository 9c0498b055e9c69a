/*
 * Keeps a defence value per DamageType. Initialized adds a zero entry for every enum value;
 * AddToBank adds half the damage rounded up, RemoveFromBank subtracts and clamps at zero, and
 * ClearBank resets every type to zero.
 */
using DALRARA.SwitchBlade;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DefenceSystem : SwitchBladeInitializableBehaviour, IDefenceSystemInfo
{
    public Dictionary<DamageType, int> defenceBank = new Dictionary<DamageType, int>();

    protected override void Initialized()
    {
        foreach (DamageType DT in Enum.GetValues(typeof(DamageType)))
        {
            defenceBank.Add(DT, 0);
        }
    }

    public void AddToBank(DamageType damageType, int damage)
    {
        // Example: 5 becomes 3, 4 becomes 2, 1 becomes 1.
        damage = Mathf.CeilToInt(damage / 2f);
        // The += indexer needs the key to exist, which Initialized or DefenceForDamageType
        // provides.
        defenceBank[damageType] += damage;
    }

    public void RemoveFromBank(DamageType damageType, int damage)
    {
        defenceBank[damageType] -= damage;
        if (defenceBank[damageType] < 0)
        {
            defenceBank[damageType] = 0;
        }
    }

    public int DefenceForDamageType(DamageType damageType)
    {
        // A missing key is added with zero, so a read for an unseen type returns 0 and creates its
        // entry.
        if (!defenceBank.ContainsKey(damageType))
        {
            defenceBank.Add(damageType, 0);
        }
        return defenceBank[damageType];
    }

    public void ClearBank()
    {
        foreach(DamageType DT in Enum.GetValues(typeof(DamageType)))
        {
            defenceBank[DT] = 0;
        }
    }
}

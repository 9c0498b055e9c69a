/*
 * Exposes a PointVault that is built on first access and seeded with the inspector-configured
 * amounts, each deposited under its DamageType.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PointVaultBehaviour : MonoBehaviour
{
    [Serializable]
    private struct PointVaultQuantity
    {
        public int Amount;
        public DamageType DamageType;
    }

    private PointVault vault;
    [SerializeField]
    private List<PointVaultQuantity> initialValues = new List<PointVaultQuantity>();

    public PointVault PointVault
    {
        get
        {
            // Seeding happens only once, on first access; entries with a zero or negative Amount
            // are dropped by Deposit.
            if (vault == null)
            {
                vault = new PointVault();

                foreach (var initialValue in initialValues)
                {
                    vault.Deposit(initialValue.DamageType, initialValue.Amount);
                }
            }

            return vault;
        }
    }
}

using System;
using UnityEngine;

[Serializable]
public class Currency
{
    [SerializeField] private CurrencyType type;
    [SerializeField] private int amount;

    public Currency()
    {
    }

    public Currency(CurrencyType type, int amount)
    {
        this.type = type;
        this.amount = amount;
    }

    public CurrencyType Type
    {
        get { return type; }
    }

    public int Amount
    {
        get { return amount; }
        set { amount = value; }
    }
}

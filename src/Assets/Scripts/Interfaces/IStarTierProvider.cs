/*
 * The current star tier, plus an event carrying an int tier value.
 */
using UnityEngine;

public interface IStarTierProvider
{
    event System.Action<int> OnTierUpdate;
    int Current { get;}
}

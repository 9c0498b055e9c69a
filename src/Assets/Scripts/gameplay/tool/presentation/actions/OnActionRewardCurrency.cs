/*
 * When dispatched, adds currencyReward of the chosen currencyType to the injected combat currency
 * reward manager.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class OnActionRewardCurrency: SwitchBladeInitializableBehaviour, IActionResponder {
    [SwitchBladeInject]
    CombatCurrencyRewardManager combatCurrencyRewardManager;

    public CurrencyType currencyType;
    public int currencyReward;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        combatCurrencyRewardManager.AddReward(currencyType, currencyReward);
    }
}

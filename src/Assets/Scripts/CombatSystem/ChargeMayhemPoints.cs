/*
 * When dispatched as an action responder, adds a fixed 25 points to the injected team's mayhem
 * system.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class ChargeMayhemPoints: MonoBehaviour, IActionResponder {

    [SwitchBladeInject]
    TeamFacade teamFacadeProvider;

    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        this.teamFacadeProvider.MayhemSystemInformation.AddPoints(25);
    }
}

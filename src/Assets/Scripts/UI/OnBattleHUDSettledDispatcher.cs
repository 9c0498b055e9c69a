using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;

/// <summary>
/// Dispatcher responders after the Battle HUD has settled. The Battle HUD is settled if FTE is finished, or it's animations are done.
/// </summary>
public class OnBattleHUDSettledDispatcher : SwitchBladeInitializableBehaviour
{

    [SwitchBladeInject]
    private BattleHUD battleHUD;

    [SwitchBladeInject]
    private List<IActionResponder> responders;

    private IPromise HUDPromise;


    protected override void Initialized()
    {
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    /// <summary>
    /// A new promise is requested on every enable with no pending check, so two enables before
    /// settling give two dispatches.
    /// </summary>
    protected override void InitializedThenEnabled()
    {

        HUDPromise = battleHUD.GetHUDSettled();

        HUDPromise.Always(() =>
        {
            DoDispatch();
        });

    }

    private void DoDispatch()
    {
        // The reference is cleared before responders run.
        HUDPromise = null;

        for (int i = 0; i < responders.Count; i++)
        {
            responders[i].DispatchEvent();
        }
    }

}

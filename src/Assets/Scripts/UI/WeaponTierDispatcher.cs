/*
 * When InitializedThenEnabled runs, reads the injected equipment's current star tier and
 * dispatches if the flag for that tier is set. Nothing is dispatched when the equipment is
 * missing, the flag is off, or the tier is outside 1 to 5.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class WeaponTierDispatcher : BaseDispatcher {

    [SwitchBladeInject]
    private CombatEquipmentInstance combatEquipmentInstance;

    [SerializeField]
    private bool tier1;
    [SerializeField]
    private bool tier2;
    [SerializeField]
    private bool tier3;
    [SerializeField]
    private bool tier4;
    [SerializeField]
    private bool tier5;

    /// <summary>
    /// Starts the enable path only when the component is already active and enabled.
    /// </summary>
    protected override void Initialized()
    {
        if (isActiveAndEnabled)
        {
            InitializeAndEnable();
        }
    }

    protected override void InitializedThenEnabled()
    {
        base.InitializedThenEnabled();

        if (combatEquipmentInstance != null)
        {
            // Tier 2 with tier2 true dispatches once. Tier 2 with tier2 false, or a tier of 6,
            // falls through without dispatching.
            switch (combatEquipmentInstance.Progress.StarTier.Current)
            {
                case 1:
                    if (tier1)
                    {
                        Dispatch();
                    }

                    break;
                case 2:
                    if (tier2)
                    {
                        Dispatch();
                    }

                    break;
                case 3:
                    if (tier3)
                    {
                        Dispatch();
                    }

                    break;
                case 4:
                    if (tier4)
                    {
                        Dispatch();
                    }

                    break;
                case 5:
                    if (tier5)
                    {
                        Dispatch();
                    }

                    break;

            }
        }
    }

}

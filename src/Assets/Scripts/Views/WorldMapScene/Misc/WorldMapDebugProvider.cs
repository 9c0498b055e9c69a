/*
 * Reports skipping of queued actions as on while any lens created by RequestSkipQueuedActions
 * exists.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;

public class WorldMapDebugProvider
{
    private BooleanLensManager lensManagerSkippingQueuedActions = new BooleanLensManager();

    public bool IsSkippingQueuedActions
    {
        get { return lensManagerSkippingQueuedActions.AnyLensesExist(); }
    }

    public ILens RequestSkipQueuedActions()
    {
        BooleanLens lens = lensManagerSkippingQueuedActions.CreateLens();
        return lens;
    }
}

/*
 * A queued dialog that exposes start and finish promises, and a finish request that takes an
 * optional skip payload.
 */
using DALRARA.SwitchBlade.Util.Promise;

namespace DALRARA.SwitchBlade.Dialog
{
    public interface IPendingDialog
    {
        IPromise HasStarted { get; }
        IPromise HasFinished { get; }

        void RequestFinish(ISwitchBladeWrapper skipPayload = null);
    }
}

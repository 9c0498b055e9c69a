/*
 * A named, prioritized action started through Start. Its started, executing and finished flags,
 * the OnStart event and its promise track its progress.
 */
using DALRARA.SwitchBlade.Util.Promise;

public interface IPrioritizedAction
{
    event ActionStartedDelegate OnStart;
    IPromise ExecutionPromise { get; }

    string ActionName { get; }
    int Priority { get; }
    bool HasStarted { get; }
    bool IsExecuting { get; }
    bool IsFinished { get; }

    void Start();
}

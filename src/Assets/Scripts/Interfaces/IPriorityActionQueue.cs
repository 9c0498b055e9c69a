/*
 * Accepts prioritized actions and raises events around the execution of the whole queue and of
 * each action. A lens request can hold execution off.
 */
using DALRARA.SwitchBlade.Util.Lenses;

public interface IPriorityActionQueue
{
    event ActionQueueWillStartExecutionDelegate OnWillStartExecution;
    event ActionQueueFinishedExecutionDelegate OnFinishedExecution;
    event ActionQueueWillStartActionDelegate OnWillStartAction;
    event ActionQueueFinishedActionDelegate OnFinishedAction;

    ILens RequestPreventExecution();
    void Enqueue(IPrioritizedAction action);
}

/*
 * Wraps an inner PriorityActionQueue so a whole queue can be enqueued as one action in another
 * queue. The constructor holds the inner queue with a prevent lens, so actions enqueued before
 * Start wait. Start releases that lens, the inner queue runs its groups, and when it raises
 * OnFinishedExecution the execution promise resolves, letting the outer queue move on. The four
 * queue events are forwarded directly to the inner queue.
 */
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public class QueueablePriorityActionQueue: IPrioritizedAction, IPriorityActionQueue
{
    /// <summary>
    /// Held from construction until Start, then set to null.
    /// </summary>
    private ILens lensPreventExecutionUntilStart;

    private Deferred executionPromise = new Deferred();
    private PriorityActionQueue actionQueue = new PriorityActionQueue();

    public QueueablePriorityActionQueue(string actionName, int priority)
    {
        this.ActionName = actionName;
        this.Priority = priority;

        this.lensPreventExecutionUntilStart = this.actionQueue.RequestPreventExecution();
        this.actionQueue.OnFinishedExecution += OnActionQueueFinishedAllActions;
    }

    #region IPrioritizedAction implementation

    public event ActionStartedDelegate OnStart;

    public event ActionQueueWillStartExecutionDelegate OnWillStartExecution
    {
        add { this.actionQueue.OnWillStartExecution += value; }
        remove { this.actionQueue.OnWillStartExecution -= value; }
    }
    public event ActionQueueFinishedExecutionDelegate OnFinishedExecution
    {
        add { this.actionQueue.OnFinishedExecution += value; }
        remove { this.actionQueue.OnFinishedExecution -= value; }
    }

    public event ActionQueueWillStartActionDelegate OnWillStartAction
    {
        add { this.actionQueue.OnWillStartAction += value; }
        remove { this.actionQueue.OnWillStartAction -= value; }
    }
    public event ActionQueueFinishedActionDelegate OnFinishedAction
    {
        add { this.actionQueue.OnFinishedAction += value; }
        remove { this.actionQueue.OnFinishedAction -= value; }
    }

    public string ActionName { get; private set; }

    public int Priority { get; private set; }

    public IPromise ExecutionPromise
    {
        get
        {
            return this.executionPromise;
        }
    }

    public bool HasStarted
    {
        get
        {
            // Becomes true once the inner queue runs or the promise has settled.
            return this.actionQueue.IsExecuting || !this.executionPromise.IsPending();
        }
    }

    public bool IsExecuting
    {
        get
        {
            return this.actionQueue.IsExecuting;
        }
    }

    public bool IsFinished
    {
        get
        {
            return !this.executionPromise.IsPending();
        }
    }

    private void OnActionQueueFinishedAllActions()
    {
        // The guard makes resolution happen once. The handler is then detached, so later runs of
        // the inner queue leave the settled promise alone.
        if(this.executionPromise.IsPending())
        {
            this.executionPromise.Resolve();
            this.actionQueue.OnFinishedExecution -= OnActionQueueFinishedAllActions;
        }
    }

    public void Start()
    {
        if (!this.HasStarted)
        {
            // Captured before the lens is finished, because releasing it can start the inner queue
            // and change what is pending.
            bool hadPendingActions = this.actionQueue.HasPendingActions;

            if(this.lensPreventExecutionUntilStart != null)
            {
                this.lensPreventExecutionUntilStart.Finish();
                this.lensPreventExecutionUntilStart = null;
            }

            if(this.OnStart!=null)
            {
                this.OnStart();
            }

            // An inner queue with nothing pending never starts and so never raises
            // OnFinishedExecution; resolving here keeps an empty nested queue from stalling the
            // outer one.
            if(!hadPendingActions)
            {
                OnActionQueueFinishedAllActions();
            }
        }
    }

    #endregion

    #region IPriorityActionQueue implementation

    public void Enqueue(IPrioritizedAction action)
    {
        // Once the promise has settled, enqueues are refused and logged.
        if(!this.IsFinished)
        {
            this.actionQueue.Enqueue(action);
        }
        else
        {
            Snitch.LogError("Tried to enqueue an action in a nested action queue that is already finished!");
        }
    }

    public ILens RequestPreventExecution()
    {
        return this.actionQueue.RequestPreventExecution();
    }

    #endregion
}

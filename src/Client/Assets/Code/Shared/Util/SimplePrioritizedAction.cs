/*
 * A single prioritized action whose work is supplied by OnStart handlers. Start runs only once. If
 * nobody subscribed to OnStart, the action finishes at once; otherwise the handler's work must
 * call Finish to resolve ExecutionPromise, which a PriorityActionQueue waits on before starting
 * its next group.
 */
using DALRARA.SwitchBlade.Util.Promise;

public class SimplePrioritizedAction : IPrioritizedAction
{
    private Deferred executionPromise = new Deferred();
    
    public SimplePrioritizedAction(string actionName, int priority)
    {
        this.ActionName = actionName;
        this.Priority = priority;
        this.HasStarted = false;
    }

    #region IPrioritizedAction implementation

    public event ActionStartedDelegate OnStart;

    public IPromise ExecutionPromise
    {
        get
        {
            return this.executionPromise;
        }
    }

    public string ActionName { get; private set; }

    public int Priority { get; private set; }

    public bool HasStarted { get; private set; }

    public bool IsExecuting
    {
        get
        {
            return this.HasStarted && this.ExecutionPromise!=null && this.ExecutionPromise.IsPending();
        }
    }

    public bool IsFinished
    {
        get
        {
            return this.ExecutionPromise==null || !this.ExecutionPromise.IsPending();
        }
    }

    public void Start()
    {
        if(!this.HasStarted)
        {
            this.HasStarted = true;

            if(this.OnStart!=null)
            {
                this.OnStart();
            }
            else
            {
                // With no handler there is no work to wait for, so the action finishes immediately
                // instead of stalling its queue.
                this.Finish();
            }
        }
    }

    //Called externally to finish this action
    public void Finish()
    {
        // Extra calls after resolution are ignored.
        if(!this.IsFinished)
        {
            this.executionPromise.Resolve();
        }
    }

    #endregion
}

/*
 * Runs prioritized actions in groups. Pending actions are kept sorted by descending priority, and
 * each group is made of the pending actions sharing the highest priority, started together and
 * awaited together through their execution promises. When a group's promise settles, the next
 * group starts, or, if nothing is pending, OnFinishedExecution fires. Any lens that exists from
 * RequestPreventExecution holds the queue, and finishing a lens retries the start. An action
 * enqueued while a group runs joins a later group.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public class PriorityActionQueue : IPriorityActionQueue
{
    /// <summary>
    /// Sorted highest priority first; equal priorities keep their enqueue order.
    /// </summary>
    private List<IPrioritizedAction> orderedPendingActions = new List<IPrioritizedAction>();
    /// <summary>
    /// The running group; IsExecuting is true while it has any entries.
    /// </summary>
    private List<IPrioritizedAction> currentlyExecutingActions = new List<IPrioritizedAction>();

    private BooleanLensManager lensManagerPreventExecution = new BooleanLensManager();

    public PriorityActionQueue()
    {
    }

    #region IPriorityActionQueue implementation
    public event ActionQueueWillStartExecutionDelegate OnWillStartExecution;
    public event ActionQueueFinishedExecutionDelegate OnFinishedExecution;

    public event ActionQueueWillStartActionDelegate OnWillStartAction;
    public event ActionQueueFinishedActionDelegate OnFinishedAction;

    public bool IsExecuting
    {
        get
        {
            return this.currentlyExecutingActions.Count > 0;
        }
    }

    public bool HasPendingActions
    {
        get
        {
            return this.orderedPendingActions.Count > 0;
        }
    }
    #endregion

    #region IPrioritizedActionQueue implementation

    public ILens RequestPreventExecution()
    {
        BooleanLens lens = this.lensManagerPreventExecution.CreateLens();
        // When this lens finishes, held work gets a chance to start.
        lens.Always(TryStartExecution);

        return lens;
    }

    public void Enqueue(IPrioritizedAction action)
    {
        this.InsertInOrder(action);
        TryStartExecution();
    }

    #endregion

    private void TryStartExecution()
    {
        if(this.lensManagerPreventExecution.AnyLensesExist())
        {
            return;
        }

        if(!this.IsExecuting && this.HasPendingActions)
        {
            if (this.OnWillStartExecution != null)
            {
                this.OnWillStartExecution();
            }

            this.StartNextGroup();
        }
    }

    private void StartNextGroup()
    {
        // Checked again because this is also reached from HandleCurrentGroupFinished. If a lens
        // appeared during the last group, work stops here without OnFinishedExecution and resumes
        // through the lens's finish callback.
        if(this.lensManagerPreventExecution.AnyLensesExist())
        {
            return;
        }

        if (this.orderedPendingActions.Count > 0)
        {
            // The list is sorted descending, so the >= test matches only actions equal to the
            // first one's priority, and the loop stops at the first lower one. For example, with
            // [5,5,3] two actions are taken and [3] remains.
            int groupPriority = this.orderedPendingActions[0].Priority;

            int removalTally = 0;
            foreach (IPrioritizedAction action in this.orderedPendingActions)
            {
                if(action.Priority >= groupPriority)
                {
                    this.currentlyExecutingActions.Add(action);
                    removalTally++;
                }
                else
                {
                    break;
                }
            }

            this.orderedPendingActions.RemoveRange(0, removalTally);

            IPromise groupPromise = null;
            // A lone action's own promise is used; several are combined with Deferred.When.
            if(this.currentlyExecutingActions.Count > 1)
            {
                List<IPromise> pendingPromises = new List<IPromise>();

                foreach (IPrioritizedAction action in this.currentlyExecutingActions)
                {
                    pendingPromises.Add(action.ExecutionPromise);
                }

                groupPromise = Deferred.When(pendingPromises);
            }
            else
            {
                groupPromise = this.currentlyExecutingActions[0].ExecutionPromise;
            }

            // The group promise is built before any action is started.
            foreach (IPrioritizedAction action in this.currentlyExecutingActions)
            {
                if(this.currentlyExecutingActions.Count > 1)
                {
                    Snitch.Log("Starting parallel action: " + action.ActionName);
                }
                else
                {
                    Snitch.Log("Starting single action: " + action.ActionName);
                }

                if (this.OnWillStartAction != null)
                {
                    this.OnWillStartAction(action);
                }

                action.Start();
            }

            // Whether the group succeeds or fails, the queue moves on to the next group or
            // finishes.
            groupPromise.Always(() =>
            {
                this.HandleCurrentGroupFinished();
            });
        }
    }

    private void HandleCurrentGroupFinished()
    {
        // OnFinishedAction is raised for each action before the list is cleared, so handlers still
        // see the group.
        foreach (IPrioritizedAction action in this.currentlyExecutingActions)
        {
            if (this.OnFinishedAction != null)
            {
                this.OnFinishedAction(action);
            }
        }

        // Must be cleared before StartNextGroup, which adds to this list; otherwise finished
        // actions would be started again and folded into the next group's promise.
        this.currentlyExecutingActions.Clear();

        if (this.HasPendingActions)
        {
            this.StartNextGroup();
        }
        else
        {
            if (this.OnFinishedExecution != null)
            {
                this.OnFinishedExecution();
            }
        }
    }

    private void InsertInOrder(IPrioritizedAction action)
    {
        bool inserted = false;
        // The action is inserted before the first action with strictly lower priority. For
        // example, enqueuing a 5 into [5,5,3] gives [5,5,5,3], and enqueuing a 7 puts it at index
        // 0.
        for(int i = 0; i < this.orderedPendingActions.Count; i++)
        {
            IPrioritizedAction indexedAction = this.orderedPendingActions[i];
            if(action.Priority > indexedAction.Priority)
            {
                this.orderedPendingActions.Insert(i, action);
                inserted = true;
                break;
            }
        }

        if(!inserted)
        {
            this.orderedPendingActions.Add(action);
        }
    }
}

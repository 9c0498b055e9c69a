/*
 * Wraps a PriorityActionQueue, forwarding its events and state, and blocks input while it
 * executes. The first start of execution takes an input-blocking lens, and the end of execution
 * finishes it. It also hands node actions descending priorities counted down from
 * kStartingNodeActionPriority, reset after each run.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.WorldMap.UI;

public class MMMWorldMapActionQueue : IPriorityActionQueue, IWorldMapNodeActionPriorityProvider
{
  private const int kStartingNodeActionPriority = 1000;

  private PriorityActionQueue actionQueue = new PriorityActionQueue();
  private IInputBlockingOverlay inputBlocker;
  private ILens lensInputBlocking;
  private int nextNodeActionPriority = kStartingNodeActionPriority;

  /// <summary>
  /// The input blocker is the binding registered under the id actionQueue.
  /// </summary>
  public MMMWorldMapActionQueue([SwitchBladeInject(Id = "actionQueue")] IInputBlockingOverlay inputBlocker)
  {
    this.inputBlocker = inputBlocker;
    actionQueue.OnWillStartExecution += WillStartExecution;
    actionQueue.OnFinishedExecution += FinishedExecution;
  }

  public bool HasPending { get { return actionQueue.HasPendingActions; } }
  public bool IsExecuting { get { return actionQueue.IsExecuting; } }

  public event ActionQueueWillStartExecutionDelegate OnWillStartExecution
  {
    add { actionQueue.OnWillStartExecution += value; }
    remove { actionQueue.OnWillStartExecution -= value; }
  }

  public event ActionQueueFinishedExecutionDelegate OnFinishedExecution
  {
    add { actionQueue.OnFinishedExecution += value; }
    remove { actionQueue.OnFinishedExecution -= value; }
  }

  public event ActionQueueWillStartActionDelegate OnWillStartAction
  {
    add { actionQueue.OnWillStartAction += value; }
    remove { actionQueue.OnWillStartAction -= value; }
  }

  public event ActionQueueFinishedActionDelegate OnFinishedAction
  {
    add { actionQueue.OnFinishedAction += value; }
    remove { actionQueue.OnFinishedAction -= value; }
  }

  public void Enqueue(IPrioritizedAction action)
  {
    actionQueue.Enqueue(action);
  }

  private void WillStartExecution()
  {
    // The null check keeps one lens per run, even if the start is signaled again before the run
    // finishes.
    if (lensInputBlocking == null)
    {
      lensInputBlocking = inputBlocker.RequestBlockInput();
    }
  }

  private void FinishedExecution()
  {
    // Resetting here lets the next run count down from 1000 again.
    nextNodeActionPriority = kStartingNodeActionPriority;

    if (lensInputBlocking != null)
    {
      lensInputBlocking.Finish();
      lensInputBlocking = null;
    }
  }

  public int PopNextNodeActionPriority()
  {
    // Post-decrement returns the value and then lowers it: three calls give 1000, 999 and 998, so
    // node actions requested earlier get higher numbers.
    return nextNodeActionPriority--;
  }

  public ILens RequestPreventExecution()
  {
    return actionQueue.RequestPreventExecution();
  }
}

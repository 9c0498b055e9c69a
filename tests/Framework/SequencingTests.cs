using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using Xunit;

public class SequencingTests : EngineTest
{
    [Fact]
    public void SequenceQueueRunsItemsOfOneOrderTogetherInOrder()
    {
        SequenceQueue queue = new SequenceQueue();
        int finishedEvents = 0;
        queue.OnSequenceFinished += () => finishedEvents++;
        ILens suspend = queue.RequestSuspendExecution();
        ISequenceItem a = queue.Enqueue("A", 3);
        ISequenceItem b = queue.Enqueue("B", 5);
        ISequenceItem c = queue.Enqueue("C", 3);
        ISequenceItem d = queue.Enqueue("D");
        Assert.True(a.PromiseOnStart.IsPending());
        suspend.Finish();
        Assert.False(a.PromiseOnStart.IsPending());
        Assert.False(c.PromiseOnStart.IsPending());
        Assert.True(b.PromiseOnStart.IsPending());
        a.Finish();
        Assert.True(b.PromiseOnStart.IsPending());
        c.Finish();
        Assert.False(b.PromiseOnStart.IsPending());
        Assert.True(d.PromiseOnStart.IsPending());
        Assert.Equal(0, finishedEvents);
        bool allDone = false;
        queue.WhenCurrentAndPendingItemsFinished().Done(() => allDone = true);
        b.Finish();
        Assert.False(d.PromiseOnStart.IsPending());
        d.Finish();
        Assert.True(allDone);
        Assert.Equal(1, finishedEvents);
        Assert.False(queue.HasExecutingOrPendingItems);
    }

    [Fact]
    public void PriorityActionQueueRunsHighestPriorityGroupsFirst()
    {
        PriorityActionQueue queue = new PriorityActionQueue();
        List<string> started = new List<string>();
        queue.OnWillStartAction += action => started.Add(action.ActionName);
        bool finished = false;
        queue.OnFinishedExecution += () => finished = true;
        ILens prevent = queue.RequestPreventExecution();
        SimplePrioritizedAction low = Action("low", 1);
        SimplePrioritizedAction highA = Action("highA", 5);
        SimplePrioritizedAction highB = Action("highB", 5);
        queue.Enqueue(low);
        queue.Enqueue(highA);
        queue.Enqueue(highB);
        Assert.Empty(started);
        prevent.Finish();
        Assert.Equal(new[] { "highA", "highB" }, started);
        highA.Finish();
        Assert.False(low.HasStarted);
        highB.Finish();
        Assert.True(low.HasStarted);
        Assert.False(finished);
        low.Finish();
        Assert.True(finished);
    }

    [Fact]
    public void QueueablePriorityActionQueueHoldsItsActionsUntilStarted()
    {
        PriorityActionQueue outer = new PriorityActionQueue();
        QueueablePriorityActionQueue nested = new QueueablePriorityActionQueue("nested", 2);
        SimplePrioritizedAction inner = Action("inner", 1);
        nested.Enqueue(inner);
        Assert.False(inner.HasStarted);
        outer.Enqueue(nested);
        Assert.True(inner.HasStarted);
        Assert.False(nested.IsFinished);
        inner.Finish();
        Assert.True(nested.IsFinished);
        Assert.False(outer.IsExecuting);

        QueueablePriorityActionQueue empty = new QueueablePriorityActionQueue("empty", 1);
        empty.Start();
        Assert.True(empty.IsFinished);
        empty.Enqueue(Action("late", 1));
        Assert.False(empty.IsExecuting);
    }

    private static SimplePrioritizedAction Action(string name, int priority)
    {
        SimplePrioritizedAction action = new SimplePrioritizedAction(name, priority);
        action.OnStart += () => { };
        return action;
    }
}

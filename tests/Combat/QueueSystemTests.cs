using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using Xunit;

public class QueueSystemTests : EngineTest
{
    class RecordingResponder : IActionResponder
    {
        public List<string> Log;

        public void DispatchEvent(ISwitchBladeWrapper provider = null)
        {
            Log.Add("responder");
        }
    }

    [Fact]
    public void SegmentsRunByPriorityAndInstantSegmentsFinishAtOnce()
    {
        var log = new List<string>();
        var queue = new QueueSystem();
        var low = new ActionSegment(() => log.Add("low"), new QueueSegmentInfo(false, false, false, 0));
        var high = new ActionSegment(() => log.Add("high"), new QueueSegmentInfo(false, false, false, QueuePosition.BEHIND_HIGH));
        var responder = new ActionResponderSegment(new RecordingResponder { Log = log }, default(EmptyActionResponse), new QueueSegmentInfo(false, false, false, 0));
        queue.AddQueueSegment(low);
        queue.AddQueueSegment(responder);
        queue.AddQueueSegment(high);

        queue.Run();

        Assert.Equal(new[] { "high", "low", "responder" }, log);
        Assert.False(low.SegmentFinished.IsPending());
        Assert.False(responder.SegmentFinished.IsPending());
    }

    [Fact]
    public void RegeneratedSegmentRunsAgainAndCancelledActionDoesNothing()
    {
        var count = 0;
        var segment = new ActionSegment(() => count++);
        segment.StartSegment();
        segment.StartSegment();
        Assert.Equal(1, count);

        segment.RegenerateSegment();
        Assert.True(segment.SegmentFinished.IsPending());
        segment.Cancel();
        segment.StartSegment();
        Assert.Equal(1, count);
        Assert.False(segment.SegmentFinished.IsPending());
    }

    class HeldSegment : BaseSegment, IQueueSegment
    {
        public List<string> Log;
        public string Name;
        Deferred finished = new Deferred();

        public HeldSegment(QueueSegmentInfo info) : base(info) { }

        public string SegmentName { get { return Name; } }
        public IPromise SegmentFinished { get { return finished; } }
        public void StartSegment() { Log.Add("start " + Name); }
        public void StopSegment() { Log.Add("stop " + Name); }
        public void RegenerateSegment() { finished = new Deferred(); }
        public void Finish() { finished.Resolve(); }
    }

    [Fact]
    public void HigherPriorityInterruptsAndIndisposableSegmentReturnsToTheQueue()
    {
        var log = new List<string>();
        var queue = new QueueSystem(true);
        var kept = new HeldSegment(new QueueSegmentInfo(true, false, false, 0)) { Log = log, Name = "kept" };
        var dropped = new HeldSegment(new QueueSegmentInfo(true, false, true, 0)) { Log = log, Name = "dropped" };
        queue.AddQueueSegment(kept);
        queue.AddQueueSegment(new ActionSegment(() => log.Add("urgent"), new QueueSegmentInfo(false, false, false, 5)));
        Assert.Equal(new[] { "start kept", "stop kept", "urgent", "start kept" }, log);

        kept.Finish();
        queue.AddQueueSegment(dropped);
        queue.AddQueueSegment(new ActionSegment(() => log.Add("urgent"), new QueueSegmentInfo(false, false, false, 5)));
        Assert.Equal(new[] { "start dropped", "stop dropped", "urgent" }, log.GetRange(4, 3));
        Assert.Empty(queue.RemainingSegments);
        Assert.False(queue.IsRunningAnySegments.Current);

        var blocker = new HeldSegment(new QueueSegmentInfo(false, false, false, 0)) { Log = log, Name = "blocker" };
        queue.AddQueueSegment(blocker);
        queue.AddQueueSegment(new ActionSegment(() => log.Add("waits"), new QueueSegmentInfo(false, false, false, 5)));
        Assert.Equal("start blocker", log[log.Count - 1]);
        blocker.Finish();
        Assert.Equal("waits", log[log.Count - 1]);
    }

    [Fact]
    public void ReplayStartsAfterTheLastCheckpoint()
    {
        var log = new List<string>();
        var queue = new QueueSystem();
        var first = new ActionSegment(() => log.Add("first"));
        var second = new ActionSegment(() => log.Add("second"));
        var third = new ActionSegment(() => log.Add("third"));
        queue.AddQueueSegment(first);
        queue.AddQueueSegment(new CheckPointSegment(0));
        queue.AddQueueSegment(second);
        queue.AddQueueSegment(third);
        queue.Run();
        Assert.Equal(new[] { "first", "second", "third" }, log);

        queue.RegenerateSegment();
        Assert.Equal(new IQueueSegment[] { second, third }, queue.RemainingSegments);
    }

    [Fact]
    public void ConcurrentSegmentsFinishTogetherAndDeferredSegmentBuildsOnStart()
    {
        var log = new List<string>();
        var a = new HeldSegment(new QueueSegmentInfo()) { Log = log, Name = "a" };
        var b = new HeldSegment(new QueueSegmentInfo()) { Log = log, Name = "b" };
        var built = 0;
        var deferred = new DeferredQueueSegment(() =>
        {
            built++;
            return new ConcurrentQueueSegments(new IQueueSegment[] { a, b }, new QueueSegmentInfo());
        }, new QueueSegmentInfo(false, true, false, 0), "deferred");
        var queue = new QueueSystem();
        queue.AddQueueSegment(deferred);
        queue.AddQueueSegment(new ActionSegment(() => log.Add("after")));
        Assert.Equal(0, built);

        queue.Run();
        Assert.Equal(1, built);
        Assert.Equal(new[] { "start a", "start b" }, log);
        a.Finish();
        Assert.True(deferred.SegmentFinished.IsPending());
        b.Finish();
        Assert.False(deferred.SegmentFinished.IsPending());
        Assert.Equal("after", log[log.Count - 1]);

        var empty = new DeferredQueueSegment(() => null, new QueueSegmentInfo(), "empty");
        empty.StartSegment();
        Assert.True(empty.SegmentFinished.IsResolved());
    }
}

using System.Collections.Generic;
using DALRARA.SwitchBlade;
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
}

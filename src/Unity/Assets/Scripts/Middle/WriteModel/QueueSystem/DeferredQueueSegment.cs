/*
 * Postpones building a queue segment until it is first needed, then forwards start, stop and
 * regenerate to the built segment. Every public call forces generation first. The finish promise
 * follows the built segment's own promise, or is resolved on start when the generator returned
 * null.
 */
using System;
using DALRARA.SwitchBlade.Util.Promise;

public class DeferredQueueSegment : BaseSegment, IQueueSegment
{
    private readonly QueueSegmentInfo  segmentInfo;

    private readonly Deferred            isFinished = new Deferred();
    private bool                hasGenerated;
    private IQueueSegment               generatedSegment;
    private Func<IQueueSegment> generator;

    public DeferredQueueSegment(Func<IQueueSegment> generator, 
        QueueSegmentInfo segmentInfo,
        string              name) : base(segmentInfo)
    {
        this.segmentInfo = segmentInfo;
        this.SegmentName = name;
        this.generator   = generator;
    }

    public IPromise SegmentFinished => this.isFinished;
    
    public string SegmentName { get; private set; }

    public void ForceGenerateSegment()
    {
        if (!this.hasGenerated)
        {
            // The flag is set before the generator runs, so the generator is called at most once,
            // even if it calls back into this method.
            this.hasGenerated    = true;
            this.generatedSegment =  this.generator();
            if (this.generatedSegment != null)
            {
                this.isFinished.ResolveOrRejectWith(generatedSegment.SegmentFinished);
            }
            this.isFinished.DebugObject = this;
        }
    }

    public void RegenerateSegment()
    {
        this.ForceGenerateSegment();

        if (this.generatedSegment != null)
        {
            this.generatedSegment.RegenerateSegment();
        }
    }

    public void StartSegment()
    {
        this.ForceGenerateSegment();
        if (this.generatedSegment != null)
        {
            this.generatedSegment.StartSegment();
        }
        else if (this.isFinished.IsPending())
        {
            this.isFinished.Resolve();
        }
    }

    public void StopSegment()
    {
        this.ForceGenerateSegment();
        if (this.generatedSegment != null)
        {
            this.generatedSegment.StopSegment();
        }
    }
}

/*
 * SetString is an IStringConstructor that always returns the string it was given.
 * CharacterAnimationSegment plays one Spine animation on track 1 of a character and resolves
 * SegmentFinished the first time that animation's loop completes. With overrideSpeed, playback
 * speed is scaled so one pass takes timeToComplete seconds. An animation name the skeleton lacks
 * is logged and the segment finishes at once, so the queue is not held up.
 */
using UnityEngine;
using Spine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;

public class SetString : IStringConstructor
{
    string setString;

    public SetString(string setString)
    {
        this.setString = setString;
    }

    #region IStringConstructor implementation

    public string GenerateString()
    {
        return setString;
    }

    #endregion
}

public class CharacterAnimationSegment : BaseSegment, IQueueSegment, IQueueSegmentLifetime
{
    CharacterController characterSystem;
    IStringConstructor animationNameConstructor;
    SpineAnimationLens spineAnimationLens;

    public event QueueSegmentFinished OnQueueSegmentFinished = delegate{};
    public event QueueSegmentStarted OnQueueSegmentStarted = delegate{};
    public event QueueSegmentInterrupted OnQueueSegmentInterrupted = delegate{};
    
    bool overrideSpeed;
    float timeToComplete;
    /// <summary>
    /// Guards the completion handler so only the first loop completion finishes the segment.
    /// </summary>
    bool finished;

    QueueSegmentInfo queueSegmentInfo;
    Deferred segmentFinished;
    
    public CharacterAnimationSegment(CharacterController characterSystem, IStringConstructor animationNameConstructor, QueueSegmentInfo queueSegmentInfo, bool overrideSpeed = false, float timeToComplete = 1f)
        : base(queueSegmentInfo)
    {
        this.characterSystem = characterSystem;
        this.queueSegmentInfo = queueSegmentInfo;
        this.animationNameConstructor = animationNameConstructor;
        this.overrideSpeed = overrideSpeed;
        this.timeToComplete = timeToComplete;
        segmentFinished = new Deferred();
    }

    #region IQueueSegment implementation
    public string SegmentName
    {
        get
        {
            return "CharacterAnimationSegment";
        }
    }

    public IPromise SegmentFinished
    {
        get
        {
            return segmentFinished;
        }
    }

    public void RegenerateSegment()
    {
    }

    public void StartSegment()
    {
        finished = false;
        var animationName = animationNameConstructor.GenerateString();
        if (overrideSpeed)
        {
            var animation = characterSystem.characterSpineAnimation.CharacterSkeletonAnimation.state.Data.SkeletonData.FindAnimation(animationName);
            if (animation == null)
            {
                Snitch.LogError("CharacterAnimationSegment: " + animationName + " does not exist for " + characterSystem.name);
                OnQueueSegmentStarted();
                OnQueueSegmentFinished();
                segmentFinished.Resolve();
                finished = true;
                return;
            }
            // Equals Duration / timeToComplete: a 2 s animation with timeToComplete 1 plays at
            // speed 2, and with timeToComplete 4 at speed 0.5.
            var speed = 1f/(timeToComplete/animation.Duration);
            ObservableStruct<float> observableStruct = new ObservableStruct<float>(speed);
            spineAnimationLens = characterSystem.characterSpineAnimation.AddAnimation(animationNameConstructor.GenerateString(), 1, observableStruct);

        }
        else
        {
            spineAnimationLens = characterSystem.characterSpineAnimation.AddAnimation(animationNameConstructor.GenerateString(), 1, null);
        }

        // The lens is finished and then dropped, so a later StopSegment does not finish it again.
        spineAnimationLens.OnAnimationLoopCompleted += () =>
        {
            if (!finished)
            {
                spineAnimationLens.Finish();
                OnQueueSegmentFinished();
                spineAnimationLens = null;
                Snitch.Log("Character Animation Complete");
                segmentFinished.Resolve();
                finished = true;
            }
        };

        OnQueueSegmentStarted();
    }

    /// <summary>
    /// Resolves the promise first, then stops the lens, which also raises the interrupted event,
    /// and finally raises finished.
    /// </summary>
    public void FinishSegment()
    {
        segmentFinished.Resolve();
        StopSegment();
        OnQueueSegmentFinished();
    }

    /// <summary>
    /// Finishes the lens only if one is still held, then reports interruption; the promise is not
    /// resolved here.
    /// </summary>
    public void StopSegment()
    {
        if (spineAnimationLens != null)
        {
            spineAnimationLens.Finish();
        }
        OnQueueSegmentInterrupted();
    }
    #endregion
}

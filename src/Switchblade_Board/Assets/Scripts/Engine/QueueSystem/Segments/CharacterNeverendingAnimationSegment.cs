/*
 * Plays a Spine animation on track 1 whose speed keeps shrinking toward zero as it nears its end.
 * SegmentFinished resolves on the first loop completion or when FinishSegment is called. A
 * coroutine on a temporary GameObject carrying a CharacterAnimationSegmentTicker recomputes the
 * speed every frame.
 */
using UnityEngine;
using System.Collections;
using Spine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;

public class CharacterNeverendingAnimationSegment : BaseSegment, IFinishableQueueSegment
{
    CharacterController characterSystem;
    IStringConstructor animationNameConstructor;
    SpineAnimationLens spineAnimationLens;

    public event QueueSegmentFinished OnQueueSegmentFinished = delegate { };
    public event QueueSegmentStarted OnQueueSegmentStarted = delegate { };
    public event QueueSegmentInterrupted OnQueueSegmentInterrupted = delegate { };
    
    float timeToComplete;
    /// <summary>
    /// Set by FinishSegment or by the first loop completion. It ends the speed coroutine and keeps
    /// the completion handler from running twice.
    /// </summary>
    bool finished;

    Deferred segmentFinished;
    GameObject coroutineGo;

	public CharacterNeverendingAnimationSegment ( CharacterController characterSystem, IStringConstructor animationNameConstructor, QueueSegmentInfo queueSegmentInfo  )
        : base ( queueSegmentInfo )
    {
        this.characterSystem = characterSystem;
        this.animationNameConstructor = animationNameConstructor;
        segmentFinished = new Deferred ();
    }

    #region IQueueSegment implementation
    public string SegmentName
    {
        get { return "CharacterAnimationSegment"; }
    }

    public IPromise SegmentFinished
    {
        get { return segmentFinished; }
    }

    public void RegenerateSegment ()
    {}


    public void StartSegment ()
    {
        finished = false;
        
        var animationName = animationNameConstructor.GenerateString ();
        ObservableStruct<float> observableStruct = new ObservableStruct<float> ( 1f);
        spineAnimationLens = characterSystem.characterSpineAnimation.AddAnimation ( animationNameConstructor.GenerateString (), 1, observableStruct );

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

        coroutineGo = new GameObject ();
        CharacterAnimationSegmentTicker characterAnimationSegmentTicker = coroutineGo.AddComponent<CharacterAnimationSegmentTicker> ();
        characterAnimationSegmentTicker.StartCoroutine ( SlowdownBasedOnTrackEntry ( observableStruct ) );
        
        OnQueueSegmentStarted();
    }

    IEnumerator SlowdownBasedOnTrackEntry ( ObservableStruct<float> observableFloat )
    {
        TrackEntry trackEntry = null;
        // Polls once per frame until the lens supplies a track entry, since it may not exist right
        // after AddAnimation.
        while ( trackEntry == null )
        {
            spineAnimationLens.GetTrackEntry ( out trackEntry );
            yield return null;
        }

        while ( !finished )
        {
            // The remaining time in seconds becomes the speed: with AnimationEnd 2 and
            // AnimationTime 1.5 the speed is 0.5, approaching 0 near the end.
            var timeLeftNormalized = trackEntry.AnimationEnd - trackEntry.AnimationTime;
            observableFloat.UpdateValue ( timeLeftNormalized );
            yield return null;
        }

        if ( coroutineGo != null )
        {
            GameObject.Destroy ( coroutineGo );
        }
    }

    /// <summary>
    /// Setting finished first stops the coroutine and the loop handler. StopSegment then finishes
    /// the lens and raises the interrupted event before finished is raised.
    /// </summary>
    public void FinishSegment()
    {
        finished = true;
        
        segmentFinished.Resolve();
        StopSegment();
        OnQueueSegmentFinished();
    }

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

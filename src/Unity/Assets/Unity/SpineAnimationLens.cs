/*
 * Describes one requested Spine animation: its name, its priority and a speed source. Once
 * CharacterSpineAnimation hands it the track entry that plays it, the lens keeps the entry's time
 * scale in step with the speed value. It also relays the entry's start, event, end and
 * loop-complete callbacks as its own events.
 */
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using Spine;
using UnityEngine;
using AnimationState = Spine.AnimationState;

public class SpineAnimationLens : Lens
{
    public delegate void AnimationStartedDelegate();
    public delegate void AnimationEventDelegate(Spine.Event e);
    public delegate void AnimationEndedDelegate();
    public delegate void AnimationCompletedDelegate();

    /// <summary>
    /// Each event starts with an empty handler, so raising it needs no null check.
    /// </summary>
    public event AnimationStartedDelegate OnAnimationStarted = () => { };
    public event AnimationEventDelegate OnAnimationEvent = (e) => { };
    public event AnimationEndedDelegate OnAnimationEnded = () => { };
    public event AnimationCompletedDelegate OnAnimationLoopCompleted = () => { };
    private readonly string animationName;
    private TrackEntry spineTrackEntry;
    private readonly int priority;
    private readonly IObservableValue<float> animationSpeed;

    public SpineAnimationLens(string animationName, int priority, IObservableValue<float> animationSpeed)
    {
        this.animationName = animationName;
        this.priority = priority;
        this.animationSpeed = animationSpeed;
        // Stays subscribed for the lens's whole life; changes made before a track entry exists are
        // ignored, and SetTrackEntry reads the current value.
        animationSpeed.OnValueChanged += AnimationSpeed_OnValueChanged;
    }

    public string AnimationName
    {
        get
        {
            return this.animationName;
        }
    }

    public int Priority
    {
        get
        {
            return this.priority;
        }
    }

    void AnimationSpeed_OnValueChanged()
    {
        if (spineTrackEntry != null)
        {
            spineTrackEntry.TimeScale = animationSpeed.Current;
        }
    }
    public void SetTrackEntry(TrackEntry trackEntry)
    {
        // Handlers are removed from any previous entry, so a replaced entry can no longer raise
        // this lens's events.
        if (this.spineTrackEntry != null)
        {
            spineTrackEntry.Complete -= TrackEntry_Complete;
            spineTrackEntry.Start -= TrackEntry_Start;
            spineTrackEntry.End -= TrackEntry_End;
            spineTrackEntry.Interrupt -= TrackEntry_Interrupt;
            spineTrackEntry.Event -= TrackEntry_Event;
        }
        spineTrackEntry = trackEntry;
        // Applies the current speed right away, since the change handler only fires on later
        // changes.
        spineTrackEntry.TimeScale = animationSpeed.Current;
        trackEntry.Complete += TrackEntry_Complete;
        trackEntry.Start += TrackEntry_Start;
        trackEntry.End += TrackEntry_End;
        trackEntry.Interrupt += TrackEntry_Interrupt;
        trackEntry.Event += TrackEntry_Event;
    }

    /// <summary>
    /// Try-style accessor: returns false with a null entry before any entry is set or after it
    /// ended.
    /// </summary>
    public bool GetTrackEntry(out TrackEntry trackEntry)
    {
        if (this.spineTrackEntry != null)
        {
            trackEntry = this.spineTrackEntry;
            return true;
        }

        trackEntry = null;
        return false;
    }
    void ClearTrackEntry()
    {
        if (this.spineTrackEntry != null)
        {
            spineTrackEntry.Complete -= TrackEntry_Complete;
            spineTrackEntry.Start -= TrackEntry_Start;
            spineTrackEntry.End -= TrackEntry_End;
            spineTrackEntry.Interrupt -= TrackEntry_Interrupt;
            spineTrackEntry.Event -= TrackEntry_Event;
        }
        this.spineTrackEntry = null;
    }

    private void TrackEntry_Event(TrackEntry trackEntry, Spine.Event e)
    {
        this.OnAnimationEvent(e);
    }

    private void TrackEntry_Interrupt(TrackEntry trackEntry)
    {
        
    }

    private void TrackEntry_End(TrackEntry trackEntry)
    {
        // Detaches before notifying, so OnAnimationEnded listeners see the lens with no track
        // entry, and speed changes no longer touch the ended entry.
        ClearTrackEntry();
        this.OnAnimationEnded();
    }

    private void TrackEntry_Start(TrackEntry trackEntry)
    {
        this.OnAnimationStarted();
    }

    private void TrackEntry_Complete(TrackEntry trackEntry)
    {
        // Raised each time the entry completes a pass; for a non-looping entry, that is once.
        this.OnAnimationLoopCompleted();
    }
}

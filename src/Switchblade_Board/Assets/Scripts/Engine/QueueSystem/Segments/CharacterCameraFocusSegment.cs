/*
 * Segment that keeps a CharacterController and its QueueSegmentInfo. Its started and finished
 * events have no default handler, so whoever raises them must check for null.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util.Promise;

public partial class CharacterCameraFocusSegment : BaseSegment, IQueueSegment, IQueueSegmentLifetime
{
    CharacterController characterSystem;

    QueueSegmentInfo queueSegmentInfo;

    public CharacterCameraFocusSegment (CharacterController characterSystem ,QueueSegmentInfo queueSegmentInfo)
        : base(queueSegmentInfo)
    {
        this.characterSystem = characterSystem;
        this.queueSegmentInfo = queueSegmentInfo;
    }

    #region IQueueSegmentLifetime implementation

    public event QueueSegmentFinished OnQueueSegmentFinished;

    public event QueueSegmentStarted OnQueueSegmentStarted;

    #endregion
}

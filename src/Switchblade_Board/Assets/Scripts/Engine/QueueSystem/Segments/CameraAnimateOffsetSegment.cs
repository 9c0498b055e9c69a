/*
 * Animates a camera offset over time as a queue segment. The constructor rotates the start and end
 * offsets by the current combat camera's rotation once, so later camera turns do not change them.
 * StartSegment creates a throwaway GameObject carrying the empty CameraOffsetAnimateMono only to
 * host the Animate coroutine. That coroutine resolves SegmentFinished and destroys the object when
 * it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.CameraTools;
using DALRARA.SwitchBlade.Util.Promise;

public class CameraOffsetAnimateMono : MonoBehaviour
{}
public class CameraAnimateOffsetSegment : BaseSegment, IQueueSegment, IQueueSegmentLifetime
{
    Deferred segmentFinished;

    CameraOffsetManager cameraOffsetManager;
    float timeToOffset;
    CameraOffsetSegmentInfo cameraOffsetSegmentInfo;
    public CameraAnimateOffsetSegment ( CameraOffsetManager cameraOffsetManager, QueueSegmentInfo queueSegmentInfo, CameraOffsetSegmentInfo cameraOffsetSegmentInfo, EnvironmentManager environmentManager )
        :base ( queueSegmentInfo )
    {
        this.cameraOffsetManager = cameraOffsetManager;
        RectTransform currentCamera = environmentManager.CurrentCombatEnvironmentFacade.Current.CombatEnvironmentCameraController.BaseMatchCameraRectTransform;
        
        var rotatedOffsetInfo = new CameraOffsetSegmentInfo();
        rotatedOffsetInfo.startingOffset = currentCamera.rotation * cameraOffsetSegmentInfo.startingOffset;
        rotatedOffsetInfo.endingOffset = currentCamera.rotation * cameraOffsetSegmentInfo.endingOffset;
        rotatedOffsetInfo.timeToOffset = cameraOffsetSegmentInfo.timeToOffset;
        this.cameraOffsetSegmentInfo = rotatedOffsetInfo;
        

        segmentFinished = new Deferred();
    }

    #region IQueueSegment implementation
    public IPromise SegmentFinished
    {
        get
        {
            return segmentFinished;
        }
    }

    public string SegmentName
    {
        get
        {
            return "CameraAnimateOffsetSegment";
        }
    }

    public void RegenerateSegment()
    { }

    public void StartSegment()
    {
        GameObject coroutineGo = new GameObject("CameraOffsetCoroutine");
        CameraOffsetAnimateMono cameraOffsetCoroutine = coroutineGo.AddComponent<CameraOffsetAnimateMono>();
        cameraOffsetCoroutine.StartCoroutine(Animate(cameraOffsetSegmentInfo, 10f, coroutineGo));
    }

    private IEnumerator Animate(CameraOffsetSegmentInfo cameraOffsetSegmentInfo, float priority = 10f, GameObject destroyWhenDone = null)
    {
        // The offset is requested at priority 10 with the starting value, then interpolated each
        // frame by elapsed / timeToOffset. With timeToOffset 2 and 0.5 s elapsed, the offset sits
        // 25% of the way to the end.
        var offsetLens = cameraOffsetManager.RequestOffset(cameraOffsetSegmentInfo.startingOffset, priority);

        var timeInAnimation = 0f;
        while (timeInAnimation < cameraOffsetSegmentInfo.timeToOffset)
        {
            offsetLens.Offset = Vector3.Lerp(cameraOffsetSegmentInfo.startingOffset, cameraOffsetSegmentInfo.endingOffset, (timeInAnimation / cameraOffsetSegmentInfo.timeToOffset));
            timeInAnimation += Time.deltaTime;

            yield return null;
        }

        // A timeToOffset of zero or less skips the loop. No yield then occurs, so the whole
        // coroutine, promise included, completes inside StartSegment.
        offsetLens.Finish();
        segmentFinished.Resolve();
        if(destroyWhenDone != null)
        {
            GameObject.Destroy(destroyWhenDone);
        }
    }

    /// <summary>
    /// Has no effect: a started animation runs to its end and still resolves.
    /// </summary>
    public void StopSegment()
    {
    }
    #endregion
}

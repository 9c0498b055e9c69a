/*
 * Throttles drag input. Update runs the touch scan only after more than delayBetweenDispatches
 * seconds of unscaled time have passed since the last scan. Each scan dispatches a
 * screen-normalized position for every touch that began or moved, and for stationary touches when
 * dispatchWhenStationary is set.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class TouchDragDispatcher : BaseDispatcher
{
    [SerializeField]
    float delayBetweenDispatches = 0.1f;
    [SerializeField]
    bool dispatchWhenStationary;

    /// <summary>
    /// Starting at MaxValue makes the very first Update scan immediately.
    /// </summary>
    float delayCount = float.MaxValue;

    void Update()
    {
        if (delayCount > delayBetweenDispatches)
        {
            delayCount = 0;
            DoMobileLogic();
        }
        delayCount += Time.unscaledDeltaTime;
    }

    void DoMobileLogic()
    {
        for (int i = 0; i < Input.touchCount; ++i)
        {
            // Ended and canceled touches are always skipped; stationary ones pass only when the
            // flag is set.
            if (Input.GetTouch(i).phase != TouchPhase.Began && Input.GetTouch(i).phase != TouchPhase.Moved)
            {
                if(!dispatchWhenStationary)
                {
                    continue;
                }
                else if(Input.GetTouch(i).phase != TouchPhase.Stationary)
                {
                    continue;
                }
            }
                
            Vector3 touchPosition = new Vector3(Input.GetTouch(i).position.x / Screen.width, Input.GetTouch(i).position.y / Screen.height, 0);

            BasicActionResponse<Vector3> touch = new BasicActionResponse<Vector3>(touchPosition);
            Dispatch(touch);
        }
    }
}

/*
 * Each frame, dispatches one response per touch that began this frame, carrying its position
 * divided by screen size, e.g. x 540 on a 1080-wide screen gives 0.5.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class TouchInputDispatcher : BaseDispatcher
{
    private void Update()
    {
        DoMobileLogic();
    }

    void DoMobileLogic()
    {
        for (int i = 0; i < Input.touchCount; ++i)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                Vector3 touchPosition = new Vector3(Input.GetTouch(i).position.x / Screen.width, Input.GetTouch(i).position.y / Screen.height, 0);

                BasicActionResponse<Vector3> touch = new BasicActionResponse<Vector3>(touchPosition);
                Dispatch(touch);
            }
        }
    }
}

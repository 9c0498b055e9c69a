/*
 * Each LateUpdate turns this object toward the main camera. An orthographic camera gives its own
 * rotation; for a perspective camera the object looks toward the camera and then turns 180 degrees
 * around Y.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
    private void LateUpdate()
    {
        var main = Camera.main;
        if (main != null)
        {
            var rotation = main.orthographic
                ? Camera.main.transform.rotation
                : 
                Quaternion.LookRotation(Camera.main.transform.position - transform.position, Camera.main.transform.up)
                * Quaternion.Euler(0, 180, 0);
            
            if (rotation != transform.rotation)
            {
                transform.rotation = rotation;
            }
        }
    }
}

/*
 * Spins the object about its local Y axis at rotationSpeed degrees per second, scaled by frame
 * time.
 */
using UnityEngine;

public class SimplePlanetRotator : MonoBehaviour
{
    [SerializeField]
    private float rotationSpeed = 30f;

    void Update()
    {
        Vector3 eulers = transform.localRotation.eulerAngles;
        transform.localEulerAngles = eulers + Vector3.up * Time.deltaTime * rotationSpeed;
    }
}

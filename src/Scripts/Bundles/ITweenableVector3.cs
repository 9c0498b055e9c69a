/*
 * Exposes a read-write Vector3 for tweening.
 */
using UnityEngine;


public interface ITweenableVector3
{
    Vector3 Vector { get; set; }
}

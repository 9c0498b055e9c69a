/*
 * Holds the center, bottom-left and top-right screen positions of a cell, all as private fields.
 */
using UnityEngine;

public struct MMMCellScreenLocation
{
    Vector3 centerPosition;
    Vector3 bottomLeftPosition;
    Vector3 topRightPosition;
}

/*
 * Converts a 2D screen position into a 3D point on the map's scroll plane.
 */
using UnityEngine;

public interface IWorldMapTouchQuerier {

	Vector3 GetScrollPlanePosition (Vector2 screenPos);
}

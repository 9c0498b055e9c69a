/*
 * Holds a Camera reference for other components to read.
 */
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public Camera Camera;
}

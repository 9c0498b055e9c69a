using UnityEngine;

public class ArtDepthOffsetMeshEffect : MonoBehaviour {
	public float Distance;
}

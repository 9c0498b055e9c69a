using UnityEngine;

public class ArtDepthOffsetTMPEffect : MonoBehaviour {
	public float Distance;
}

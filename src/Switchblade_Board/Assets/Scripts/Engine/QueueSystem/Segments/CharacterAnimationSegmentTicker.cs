/*
 * Empty component that only hosts a coroutine on a temporary GameObject.
 */
using UnityEngine;

public class CharacterAnimationSegmentTicker : MonoBehaviour
{

}

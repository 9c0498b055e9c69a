/*
 * Exposes two inspector-assigned cameras read-only. CombatCamera returns the field named
 * battleCamera.
 */
using UnityEngine;

public class MatchCameraProvider : MonoBehaviour
{
    #region Inspector Members

    [SerializeField]
    Camera battleCamera;

    [SerializeField]
    Camera matchCamera;

    #endregion Inspector Members

    public Camera CombatCamera
    {
        get
        {
            return battleCamera;
        }
    }

    public Camera MatchCamera
    {
        get
        {
            return matchCamera;
        }
    }
}

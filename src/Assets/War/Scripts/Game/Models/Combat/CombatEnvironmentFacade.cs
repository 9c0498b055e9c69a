/*
 * Exposes the camera controller and match environment that Zenject injects into this environment
 * object.
 */
using UnityEngine;
using Zenject;

public class CombatEnvironmentFacade : MonoBehaviour
{
    [Inject]
    public ICombatEnvironmentCameraController CombatEnvironmentCameraController { get; private set; }
    [Inject]
    public IMatchEnvironment MatchEnvironment { get; private set; }
}

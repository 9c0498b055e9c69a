/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class CombatEnvironment : MonoBehaviour
{
}

/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public class CellGenerator : MonoBehaviour
    {
    }
}

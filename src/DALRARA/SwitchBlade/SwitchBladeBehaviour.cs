using UnityEngine;

namespace DALRARA.SwitchBlade
{
    public abstract class SwitchBladeBehaviour : MonoBehaviour
    {
    }
}

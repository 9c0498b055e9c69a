using UnityEngine;

namespace DALRARA.SwitchBlade
{
    /// <summary>
    /// Base class of the framework's behaviours; its [SwitchBladeInject] members are filled by the context that builds it.
    /// </summary>
    public abstract class SwitchBladeBehaviour : MonoBehaviour
    {
    }
}

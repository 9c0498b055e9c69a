// Stand-in for the studio's Zenject.SwitchBladeExtras: finding the container of the context a component lives in.
using UnityEngine;

namespace Zenject.SwitchBladeExtras
{
    public static class SwitchBladeContextExtensions
    {
        public static DiContainer ContextContainer(this Component component)
        {
            return component == null ? null : Context.ContainerFor(component.gameObject);
        }
    }
}

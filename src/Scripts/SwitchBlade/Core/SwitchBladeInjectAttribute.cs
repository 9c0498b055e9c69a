using System;
using Zenject;

namespace DALRARA.SwitchBlade
{
    /// <summary>
    /// Marks a field, property or constructor parameter to be filled from the container of the object's context.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false)]
    public class SwitchBladeInjectAttribute : InjectAttributeBase
    {
        public SwitchBladeInjectAttribute()
        {
        }

        public SwitchBladeInjectAttribute(string id)
        {
            Id = id;
        }
    }

    /// <summary>
    /// Like SwitchBladeInject, but leaves the member at its default when nothing is bound for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false)]
    public class SwitchBladeInjectOptionalAttribute : InjectAttributeBase
    {
        public SwitchBladeInjectOptionalAttribute()
        {
            Optional = true;
        }

        public SwitchBladeInjectOptionalAttribute(string id)
        {
            Id = id;
            Optional = true;
        }
    }
}

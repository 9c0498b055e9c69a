using System;
using Zenject;

namespace DALRARA.SwitchBlade
{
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

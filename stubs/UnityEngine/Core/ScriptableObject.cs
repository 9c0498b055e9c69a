// Stand-in for UnityEngine.ScriptableObject: data objects created in code or read by Resources from data files.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = string.Empty;
            Engine.Call(instance, "Awake");
            Engine.Call(instance, "OnEnable");
            return instance;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(string className)
        {
            Type type = TypeLookup.Find(className);
            return type == null ? null : CreateInstance(type);
        }

        internal static ScriptableObject CreateUninitialized(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal static void Enable(ScriptableObject instance)
        {
            Engine.Call(instance, "Awake");
            Engine.Call(instance, "OnEnable");
        }

        public void SetDirty()
        {
        }
    }
}

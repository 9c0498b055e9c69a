// Stand-in for UnityEngine.Events (UnityAction delegates and UnityEvent with persistent calls from prefab data and working runtime listeners).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum PersistentListenerMode
    {
        EventDefined = 0,
        Void = 1,
        String = 5,
        Bool = 6
    }

    [Serializable]
    public class ArgumentCache
    {
        [SerializeField]
        private string m_StringArgument;

        [SerializeField]
        private bool m_BoolArgument;

        internal object Value(PersistentListenerMode mode)
        {
            return mode == PersistentListenerMode.String ? (object)m_StringArgument : m_BoolArgument;
        }
    }

    [Serializable]
    public class PersistentCall
    {
        [SerializeField]
        private Object m_Target;

        [SerializeField]
        private string m_TargetAssemblyTypeName;

        [SerializeField]
        private string m_MethodName;

        [SerializeField]
        private PersistentListenerMode m_Mode;

        [SerializeField]
        private ArgumentCache m_Arguments = new ArgumentCache();

        internal void Invoke(object[] eventArgs)
        {
            object target = Target();
            if (target == null || (target is Object && (Object)target == null))
            {
                return;
            }
            object[] args = m_Mode == PersistentListenerMode.EventDefined ? eventArgs
                : m_Mode == PersistentListenerMode.Void ? new object[0]
                : new[] { m_Arguments.Value(m_Mode) };
            MethodInfo method = Method(target, args);
            if (method == null && m_Mode == PersistentListenerMode.EventDefined)
            {
                args = new object[0];
                method = Method(target, args);
            }
            if (method == null)
            {
                throw new MissingMethodException(target.GetType().Name, m_MethodName);
            }
            method.Invoke(target, args);
        }

        private object Target()
        {
            GameObject owner = m_Target as GameObject;
            if (owner == null || string.IsNullOrEmpty(m_TargetAssemblyTypeName) || m_TargetAssemblyTypeName == typeof(GameObject).FullName)
            {
                return m_Target;
            }
            return owner.GetComponent(TypeLookup.Find(m_TargetAssemblyTypeName.Split(',')[0].Trim()));
        }

        private MethodInfo Method(object target, object[] args)
        {
            return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name == m_MethodName && Accepts(m.GetParameters(), args));
        }

        private static bool Accepts(ParameterInfo[] parameters, object[] args)
        {
            if (parameters.Length != args.Length)
            {
                return false;
            }
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] != null && !parameters[i].ParameterType.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        private List<Delegate> listeners;

        private List<Delegate> Listeners
        {
            get
            {
                if (listeners == null)
                {
                    listeners = new List<Delegate>();
                }
                return listeners;
            }
        }

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
            {
                Listeners.Add(call);
            }
        }

        protected void RemoveDelegate(Delegate call)
        {
            int index = Listeners.LastIndexOf(call);
            if (index >= 0)
            {
                Listeners.RemoveAt(index);
            }
        }

        protected Delegate[] Snapshot()
        {
            return Listeners.ToArray();
        }

        protected void InvokePersistentCalls(params object[] eventArgs)
        {
            if (m_PersistentCalls != null)
            {
                foreach (PersistentCall call in m_PersistentCalls.ToArray())
                {
                    call.Invoke(eventArgs);
                }
            }
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            Delegate[] calls = Snapshot();
            InvokePersistentCalls();
            foreach (Delegate call in calls)
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            Delegate[] calls = Snapshot();
            InvokePersistentCalls(arg0);
            foreach (Delegate call in calls)
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}

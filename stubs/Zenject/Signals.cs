// Stand-in for Zenject's signals: a declared signal object that listeners subscribe to (Listen or +=) and that Fire calls.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public abstract class Signal<TDerived> where TDerived : Signal<TDerived>
    {
        private readonly List<Action> listeners = new List<Action>();

        public void Listen(Action listener)
        {
            listeners.Add(listener);
        }

        public void Unlisten(Action listener)
        {
            listeners.Remove(listener);
        }

        public void Fire()
        {
            foreach (Action listener in listeners.ToArray())
            {
                listener();
            }
        }

        public static TDerived operator +(Signal<TDerived> signal, Action listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TDerived> signal, Action listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }
    }

    public abstract class Signal<TParam1, TDerived> where TDerived : Signal<TParam1, TDerived>
    {
        private readonly List<Action<TParam1>> listeners = new List<Action<TParam1>>();

        public void Listen(Action<TParam1> listener)
        {
            listeners.Add(listener);
        }

        public void Unlisten(Action<TParam1> listener)
        {
            listeners.Remove(listener);
        }

        public void Fire(TParam1 param1)
        {
            foreach (Action<TParam1> listener in listeners.ToArray())
            {
                listener(param1);
            }
        }

        public static TDerived operator +(Signal<TParam1, TDerived> signal, Action<TParam1> listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TParam1, TDerived> signal, Action<TParam1> listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }
    }

    public abstract class Signal<TParam1, TParam2, TDerived> where TDerived : Signal<TParam1, TParam2, TDerived>
    {
        private readonly List<Action<TParam1, TParam2>> listeners = new List<Action<TParam1, TParam2>>();

        public void Listen(Action<TParam1, TParam2> listener)
        {
            listeners.Add(listener);
        }

        public void Unlisten(Action<TParam1, TParam2> listener)
        {
            listeners.Remove(listener);
        }

        public void Fire(TParam1 param1, TParam2 param2)
        {
            foreach (Action<TParam1, TParam2> listener in listeners.ToArray())
            {
                listener(param1, param2);
            }
        }

        public static TDerived operator +(Signal<TParam1, TParam2, TDerived> signal, Action<TParam1, TParam2> listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TParam1, TParam2, TDerived> signal, Action<TParam1, TParam2> listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }
    }
}

// Stand-in for UnityEngine.Events.UnityAction and UnityEvent (Unity cannot run here): a list of listeners the host
// wires in place of the inspector. A listener that is a method of a component stands for an inspector call, so
// when Instantiate copies the event it calls the copied component instead.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private List<Call> calls = new List<Call>();

        private class Call
        {
            // The component the method belongs to; Instantiate points it at the copy.
            public Object target;
            public Delegate action;

            public Delegate Bound()
            {
                if (ReferenceEquals(target, null) || ReferenceEquals(target, action.Target))
                {
                    return action;
                }
                return Delegate.CreateDelegate(action.GetType(), target, action.Method);
            }
        }

        protected void AddCall(Delegate action)
        {
            if (action != null)
            {
                calls.Add(new Call { target = action.Target as Object, action = action });
            }
        }

        protected void RemoveCall(Delegate action)
        {
            calls.RemoveAll(c => c.Bound().Equals(action));
        }

        protected List<Delegate> Listeners()
        {
            return calls.ConvertAll(c => c.Bound());
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate listener in Listeners())
            {
                ((UnityAction)listener)();
            }
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate listener in Listeners())
            {
                ((UnityAction<T0>)listener)(arg0);
            }
        }
    }
}

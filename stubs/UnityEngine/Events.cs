// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): plain listener lists invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null) m_Calls.Add(call);
        }

        protected Delegate[] PrepareInvoke() => m_Calls.ToArray();

    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void Invoke()
        {
            foreach (var call in PrepareInvoke()) ((UnityAction)call)();
        }
    }

    /// <summary>
    /// Has no AddListener here, unlike Unity, so outside code cannot register listeners and Invoke
    /// calls only those a subclass adds through AddCall.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            foreach (var call in PrepareInvoke()) ((UnityAction<T0>)call)(arg0);
        }
    }

}

// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners
// and persistent ones (wired in a scene or prefab, kept by Instantiate with the target remapped).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls = new List<Delegate>();
        List<PersistentCall> persistent = new List<PersistentCall>();

        [Serializable]
        public class PersistentCall { public Object target; public System.Reflection.MethodInfo method; public bool boolArgument; }

        // The editor's side: a call on a scene object, invoked before the runtime listeners.
        protected void AddPersistent(Delegate call, bool argument = false) { persistent.Add(new PersistentCall { target = (Object)call.Target, method = call.Method, boolArgument = argument }); }
        // Each persistent call as a delegate of that type, with the bool argument set in the editor.
        protected IEnumerable<(Delegate call, bool argument)> Persistent(Type type)
        {
            foreach (var p in persistent.ToArray()) if (p.target) yield return (Delegate.CreateDelegate(type, p.target, p.method), p.boolArgument);
        }

        protected void Add(Delegate call) { if (call != null) calls.Add(call); }
        protected void Remove(Delegate call) { int i = calls.LastIndexOf(call); if (i >= 0) calls.RemoveAt(i); }
        // Listeners added or removed while invoking take effect on the next Invoke.
        protected Delegate[] Snapshot() { return calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void AddPersistentListener(UnityAction call) { AddPersistent(call); }
        public void Invoke() { foreach (var (a, _) in Persistent(typeof(UnityAction))) ((UnityAction)a)(); foreach (UnityAction a in Snapshot()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        // The editor's UnityEventTools.AddBoolPersistentListener: the call gets that bool, not the event's argument.
        public void AddBoolPersistentListener(UnityAction<bool> call, bool argument) { AddPersistent(call, argument); }
        public void Invoke(T0 arg0)
        {
            foreach (var (call, argument) in Persistent(typeof(UnityAction<bool>))) ((UnityAction<bool>)call)(argument);
            foreach (UnityAction<T0> a in Snapshot()) a(arg0);
        }
    }
}

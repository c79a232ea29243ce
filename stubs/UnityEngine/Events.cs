// Part of the headless stand-in for the game engine: UnityEvent and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    // A listener set in the editor (prefab JSON: "m_Calls":[{"m_Target":"path","m_MethodName":"Name"}]): a public
    // method without arguments (or with optional ones only) of the first MonoBehaviour at the path.
    [Serializable]
    public class PersistentCall
    {
        public MonoBehaviour m_Target;
        public string m_MethodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();
        [SerializeField] List<PersistentCall> m_Calls = new List<PersistentCall>();
        public void RemoveAllListeners() => listeners.Clear();
        internal void Add(Delegate d) { if (d != null) listeners.Add(d); }
        internal void Remove(Delegate d) { var i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        internal void Fire(params object[] args)
        {
            foreach (var call in m_Calls.ToArray())
            {
                if (call.m_Target == null) continue;
                // Only methods whose parameters are all optional match here, while Unity's
                // persistent calls can also pass one stored argument of a supported type.
                var method = Array.Find(call.m_Target.GetType().GetMethods(), m => m.Name == call.m_MethodName && Array.TrueForAll(m.GetParameters(), p => p.IsOptional));
                if (method == null) { Debug.LogError("Missing method " + call.m_MethodName + " on " + call.m_Target.GetType().Name); continue; }
                try { method.Invoke(call.m_Target, Array.ConvertAll(method.GetParameters(), p => Type.Missing)); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            foreach (var d in listeners.ToArray())
            {
                try
                {
                    switch (d)
                    {
                        case UnityAction a: a(); break;
                        default: d.DynamicInvoke(args); break;
                    }
                }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Fire();
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        /// <summary>
        /// This Invoke runs only runtime listeners and skips the calls in m_Calls, while Unity's
        /// generic UnityEvent invokes persistent listeners too.
        /// </summary>
        public void Invoke(T0 arg0) { foreach (var d in listeners.ToArray()) try { ((UnityAction<T0>)d)(arg0); } catch (Exception e) { Debug.LogException(e); } }
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (var d in listeners.ToArray()) try { ((UnityAction<T0, T1>)d)(arg0, arg1); } catch (Exception e) { Debug.LogException(e); } }
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var d in listeners.ToArray()) try { ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2); } catch (Exception e) { Debug.LogException(e); } }
    }
}

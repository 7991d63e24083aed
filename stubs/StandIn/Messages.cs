// The stand-in engine's message delivery (not Unity's code): finds a script's method by name, of any
// visibility, with no parameter or one, as Unity's messages and SendMessage do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    public static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
                        && !list.Any(l => l.GetBaseDefinition() == m.GetBaseDefinition() || SameSignature(l, m)))
                        list.Add(m);
            }
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }
        static bool SameSignature(MethodInfo a, MethodInfo b)
        {
            return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
        }

        static MethodInfo Pick(MethodInfo[] ms, object arg, bool hasArg)
        {
            if (ms.Length == 0) return null;
            if (hasArg && arg != null)
            {
                var one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
                if (one != null) return one;
            }
            return ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms[0];
        }

        /// <summary>Calls the message on one component (lifecycle messages); a coroutine result is started.</summary>
        public static void Call(Component c, string name)
        {
            object r = Invoke(c, name, null, false);
            if (r is IEnumerator e && c is MonoBehaviour mb && !c.destroyed) mb.StartCoroutine(e);
        }

        /// <summary>Invokes the named method on a script; returns what it returned, or null if it has none.</summary>
        public static object Invoke(Component c, string name, object arg, bool hasArg)
        {
            if (!(c is MonoBehaviour)) return null;
            MethodInfo m = Pick(Find(c.GetType(), name), arg, hasArg);
            if (m == null) return null;
            return Run(c, m, arg);
        }

        static object Run(Component c, MethodInfo m, object arg)
        {
            var ps = m.GetParameters();
            object[] args = new object[ps.Length];
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg == null) args[0] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
                else if (pt.IsInstanceOfType(arg)) args[0] = arg;
                else
                {
                    Debug.LogError("Failed to call function " + m.Name + " of class " + c.GetType().Name + ": the parameter is " + pt.Name + ", not " + arg.GetType().Name);
                    return null;
                }
            }
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        /// <summary>SendMessage: every script on the object that has the method gets it. Returns whether any had it.</summary>
        public static bool Send(GameObject go, string name, object arg, bool startCoroutines)
        {
            bool received = false;
            foreach (var c in go.components.ToList())
            {
                if (c.destroyed || !(c is MonoBehaviour mb)) continue;
                MethodInfo m = Pick(Find(c.GetType(), name), arg, arg != null);
                if (m == null) continue;
                received = true;
                object r = Run(c, m, arg);
                if (startCoroutines && r is IEnumerator e && !c.destroyed) mb.StartCoroutine(e);
            }
            return received;
        }
    }
}

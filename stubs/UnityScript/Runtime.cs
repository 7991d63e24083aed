// Stand-in for the UnityScript and Boo runtime helpers that the decompiled scripts call (not their code):
// Boo.Lang.ICallable, Boo.Lang.Runtime.RuntimeServices, UnityScript.Lang.Array, UnityBuiltins, Extensions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Boo.Lang
{
    public interface ICallable
    {
        object Call(object[] args);
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string a, string b) { return a + b; }
        public static string op_Addition(string a, object b) { return a + Str(b); }
        static string Str(object o) { return o == null ? "" : Convert.ToString(o, CultureInfo.InvariantCulture); }

        public static bool EqualityOperator(object a, object b)
        {
            if (a is UnityEngine.Object ua) return ua == (b as UnityEngine.Object) && (b == null || b is UnityEngine.Object);
            if (b is UnityEngine.Object ub) return ub == (a as UnityEngine.Object) && a == null;
            if (a == null || b == null) return a == null && b == null;
            if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string))
                return Convert.ToDouble(a, CultureInfo.InvariantCulture) == Convert.ToDouble(b, CultureInfo.InvariantCulture);
            return a.Equals(b);
        }

        public static bool ToBool(object o)
        {
            switch (o)
            {
                case null: return false;
                case bool b: return b;
                case UnityEngine.Object uo: return uo;
                case string s: return s.Length > 0;
                case IConvertible c: return Convert.ToDouble(c, CultureInfo.InvariantCulture) != 0;
                default: return true;
            }
        }
    }
}

namespace UnityScript.Lang
{
    /// <summary>UnityScript's growable Array of objects.</summary>
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();
        public Array(params object[] values) { if (values != null) items.AddRange(values); }
        /// <summary>An array of n zeros.</summary>
        public Array(int capacity) { for (int i = 0; i < capacity; i++) items.Add(0); }

        public int length { get { return items.Count; } }
        public object this[int index] { get { return items[index]; } set { items[index] = value; } }
        public int push(object value) { items.Add(value); return items.Count; }
        public object pop() { object o = items[items.Count - 1]; items.RemoveAt(items.Count - 1); return o; }
        public IEnumerator GetEnumerator() { return items.ToList().GetEnumerator(); }

        public System.Array ToBuiltin(Type type)
        {
            var arr = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++)
                arr.SetValue(items[i] == null || type.IsInstanceOfType(items[i]) ? items[i] : Convert.ChangeType(items[i], type, CultureInfo.InvariantCulture), i);
            return arr;
        }
    }

    public static class UnityBuiltins
    {
        /// <summary>parseInt: the leading whole number of the text, as UnityScript reads it.</summary>
        public static int parseInt(string value)
        {
            return int.Parse(value.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        }
    }

    public static class Extensions
    {
        public static int get_length(System.Array a) { return a.Length; }
    }
}

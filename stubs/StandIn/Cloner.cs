// The stand-in engine's Instantiate (not Unity's code): copies a GameObject with its children and
// components; serialized fields are copied as Unity serializes them and references into the copied
// hierarchy are pointed at the copies. Awake of the copy runs before Instantiate returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                // An object with no GameObject, such as an asset, gets a memberwise shallow copy
                // here, so its lists, arrays and nested objects stay shared with the original;
                // Unity's Instantiate copies such an object's serialized data by value.
                var copy = (Object)CloneShallow(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(srcRoot.transform, map).gameObject;
            root.name = srcRoot.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            if (parent != null) root.transform.SetParent(parent, false);
            if (pos.HasValue) root.transform.position = pos.Value;
            if (rot.HasValue) root.transform.rotation = rot.Value;
            if (root.activeInHierarchy) Wake(root.transform);
            return map[original];
        }

        static void Wake(Transform t)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (var c in t.gameObject.components.ToList()) Engine.Awaken(c);
            foreach (var ch in t.children.ToList()) Wake(ch);
        }

        static Transform CopyTree(Transform src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            var sgo = src.gameObject;
            go.tag = sgo.tag;
            go.layer = sgo.layer;
            go.activeSelfFlag = sgo.activeSelf;
            map[sgo] = go;
            map[src] = go.transform;
            go.transform.localPosition = src.localPosition;
            go.transform.localRotation = src.localRotation;
            go.transform.localScale = src.localScale;
            foreach (var c in sgo.components.Skip(1))
            {
                if (c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = go;
                go.components.Add(nc);
                Engine.Register(nc);
                if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
                map[c] = nc;
            }
            foreach (var ch in src.children)
            {
                Transform nt = CopyTree(ch, map);
                nt.SetParent(go.transform, false);
            }
            return go.transform;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!engineType && !Serialized(f)) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map, engineType));
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(f.FieldType);
        }
        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
            return t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Copy(object v, Dictionary<Object, Object> map, bool engineType)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, engineType), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in l) nl.Add(Copy(item, map, engineType));
                    return nl;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            // Such a value is copied field by field, private fields without SerializeField
            // included, and a null reference to it stays null. Unity copies only the serialized
            // fields of a serializable class and never leaves such a field null: it gives the
            // clone a new default instance.
            if (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t))
            {
                object copy = CloneShallow(v);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(Flags))
                        if (!f.IsInitOnly && !f.IsLiteral) f.SetValue(copy, Copy(f.GetValue(v), map, false));
                return copy;
            }
            return v;
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object CloneShallow(object o) { return memberwise.Invoke(o, null); }
    }
}

// Stand-in for Unity's serializer: a new component's field defaults, Instantiate's copy, and scene field setting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Instance fields, most derived class first, down to (not into) the engine's own base classes.
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared)) yield return f;
        }

        internal static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Declared);
                if (f != null) return f;
            }
            return null;
        }

        // As Unity: public or [SerializeField], and not [NonSerialized], readonly or a delegate.
        static bool IsSerialized(FieldInfo f)
        {
            // Unlike Unity, the field's type is not checked, so a public Dictionary still counts;
            // CopyValue then hands the copy the original's own dictionary, while Unity does not
            // copy such a field.
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        // Serialized UnityEvent, List<T> and array fields that are null start empty.
        internal static void ApplyDefaults(Component c)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (!IsSerialized(f) || f.GetValue(c) != null) continue;
                Type ft = f.FieldType;
                if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (IsList(ft) || (typeof(UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract)) f.SetValue(c, Activator.CreateInstance(ft));
            }
        }

        // Copies a GameObject, its children and its components' serialized fields (every field of the engine's and
        // plug-ins' stand-ins, which hold native state); references into the copied hierarchy point at the copies.
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp)
            {
                var copyGo = (GameObject)Clone(comp.gameObject, parent);
                return copyGo.components[comp.gameObject.components.IndexOf(comp)];
            }
            if (!(original is GameObject go))
            {
                Object o = original.ShallowCopy();
                o.name = original.name + "(Clone)";
                return o;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(go, map);
            root.name = go.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToList())
            {
                if (!(pair.Key is Component src) || src is Transform) continue;
                CopyFields(src, (Component)pair.Value, map);
                // Only arrays, lists and events are filled here, so a serialized string or
                // [Serializable] class field that was null stays null in the copy, where Unity's
                // copy gets an empty string and a new instance.
                ApplyDefaults((Component)pair.Value);
            }

            if (parent is null)
            {
                root.transform.localPosition = go.transform.position;
                root.transform.localEulerAngles = go.transform.eulerAngles;
            }
            else root.transform.SetParentSilently(parent);
            Engine.ActiveChanged(root, false);   // Awake and OnEnable down the copy if it is active
            return root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name);
            dst.SetActiveSilently(src.activeSelf);
            dst.tag = src.tag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localEulerAngles = src.transform.localEulerAngles;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = Engine.CreateComponent(dst, c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
                CopyTree(child.gameObject, map).transform.SetParentSilently(dst.transform);
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                bool engineState = f.DeclaringType.Assembly == typeof(Object).Assembly;
                if (!engineState && !IsSerialized(f)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object copy) ? copy : o;
            if (v is UnityEventBase e) return e.Copy();
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array arr = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return arr;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(CopyValue(item, map, depth));
                return list;
            }
            // A [Serializable] class of the game or a plug-in is copied by value, as Unity does.
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && depth < 8)
            {
                // MemberwiseClone keeps the runtime subclass and every field, private and
                // [NonSerialized] ones too, while Unity, without [SerializeReference], copies only
                // the declared type's serialized fields.
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(Declared))
                        if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }

        // For Engine.SetField: a list or array given for the other collection type, or a number of another type.
        internal static object Convert(object value, Type fieldType)
        {
            if (value == null || fieldType.IsInstanceOfType(value)) return value;
            if (value is IEnumerable seq && !(value is string))
            {
                List<object> items = seq.Cast<object>().ToList();
                if (fieldType.IsArray)
                {
                    Array arr = Array.CreateInstance(fieldType.GetElementType(), items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                if (IsList(fieldType))
                {
                    var list = (IList)Activator.CreateInstance(fieldType);
                    foreach (object item in items) list.Add(item);
                    return list;
                }
            }
            if (fieldType.IsPrimitive && value is IConvertible) return System.Convert.ChangeType(value, fieldType);
            return value;
        }
    }
}

// Stand-in for Unity's Instantiate: clones a hierarchy the way Unity's serializer copies it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        public static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            // Only a GameObject or a Component is handled here. Unity's Instantiate also copies
            // other Objects, such as ScriptableObjects, while here the cast to Component throws
            // for them.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            Transform.epoch++;
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component c) CopyFields(c, pair.Value, c.GetType(), map);
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            Transform st = source.transform;
            var go = new GameObject(source.name, st is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelfValue;
            Transform t = go.transform;
            t.localPositionValue = st.localPositionValue;
            t.localRotationValue = st.localRotationValue;
            t.localScaleValue = st.localScaleValue;
            map[source] = go;
            map[st] = t;
            foreach (var c in source.components.Skip(1).Where(c => c.Alive))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(clone);
                map[c] = clone;
            }
            foreach (var child in st.children)
            {
                Transform ct = CopyTree(child.gameObject, map).transform;
                ct.parentValue = t;
                t.children.Add(ct);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] SerializedFields(Type type)
        {
            if (!fields.TryGetValue(type, out var found)) fields[type] = found = FindFields(type).ToArray();
            return found;
        }

        static IEnumerable<FieldInfo> FindFields(Type type)
        {
            for (; type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && IsSerializable(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType);
        }

        static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(type))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map));
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                var o = value as Object;
                return o != null && map.TryGetValue(o, out var mapped) ? mapped : value;
            }
            if (type == typeof(string)) return value ?? "";
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                var source = (Array)value ?? Array.CreateInstance(element, 0);
                var array = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++) array.SetValue(CopyValue(source.GetValue(i), element, map), i);
                return array;
            }
            if (type.IsGenericType)
            {
                Type element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                if (value != null)
                {
                    foreach (var item in (IList)value) list.Add(CopyValue(item, element, map));
                }
                return list;
            }
            object copy = type.IsValueType ? value : Activator.CreateInstance(type);
            if (value != null) CopyFields(value, copy, type, map);
            return copy;
        }
    }
}

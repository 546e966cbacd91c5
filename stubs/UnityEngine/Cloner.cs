// Part of the Unity engine stand-in: Instantiate's copy of an object tree with its serialised fields and remapped references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>
        /// New component instances (field initialisers run), then the serialised fields copied; a reference into
        /// the cloned tree points to its clone. The clone keeps the original's active flag.
        /// </summary>
        internal static Object Clone(Object original, bool hasPose, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject is accepted: Unity's Instantiate also clones from a component and
            // returns the copy's matching component, where this cast throws instead.
            GameObject source = (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> created = new List<Component>();
            GameObject root = CloneTree(source, map, created);
            foreach (Component comp in created)
                CopyFields(comp, map[comp], map, 0);

            root.name = source.name + "(Clone)";
            root.transform.localPosition = source.transform.position;
            root.transform.localRotation = source.transform.rotation;
            if (hasPose)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }

            foreach (Component comp in created)
            {
                Component clone = (Component)map[comp];
                if (!root.m_IsPrefab)
                    Engine.Register(clone);
            }
            if (!Engine.Building)
            {
                foreach (Component comp in created)
                {
                    if (map[comp] is MonoBehaviour mb)
                        mb.m_Pending = false;
                }
                Engine.RefreshHierarchy(root);
            }
            return root;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> created)
        {
            GameObject go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            go.transform.CopyPoseFrom(source.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                    continue;
                Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                if (clone is MonoBehaviour mb)
                    mb.m_Pending = true;
                go.Attach(clone);
                map[c] = clone;
                created.Add(c);
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childClone = CloneTree(child.gameObject, map, created);
                childClone.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childClone.transform);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            Type type = from.GetType();
            List<FieldInfo> fields;
            if (!s_Fields.TryGetValue(type, out fields))
            {
                fields = JsonUtility.SerializedFields(type);
                s_Fields[type] = fields;
            }
            foreach (FieldInfo f in fields)
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType)
                return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                    copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            // A custom class value nested more than eight levels below the component comes back
            // null; Unity's serializer goes to a depth of ten. Arrays and lists add no level.
            if (depth > 7)
                return null;
            object clone = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }
}

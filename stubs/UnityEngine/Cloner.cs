// Stand-in for UnityEngine (Unity engine): Instantiate, cloning an object tree with its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static Object Clone(Object original, Transform parent, bool worldStays, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (!Object.Alive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source == null)
            {
                return CloneAsset(original);
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            Transform t = clone.tf;
            if (parent != null)
            {
                t.SetParentRaw(parent);
                if (worldStays && !setPose)
                {
                    t.position = source.tf.position;
                    t.rotation = source.tf.rotation;
                }
            }
            else if (!setPose)
            {
                t.position = source.tf.position;
                t.rotation = source.tf.rotation;
            }
            if (setPose)
            {
                t.position = position;
                t.rotation = rotation;
            }
            if (source.active)
            {
                clone.active = true;
                Lifecycle.HierarchyChanged(clone, false);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name) { tag = source.tag, layer = source.layer, isStatic = source.isStatic };
            g.active = false;
            map[source] = g;
            if (source.tf is RectTransform)
            {
                g.ReplaceTransform();
            }
            g.tf.CopyPose(source.tf);
            map[source.tf] = g.tf;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = g.AddComponentRaw(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).isEnabled = b.isEnabled;
                }
                map[c] = copy;
            }
            foreach (Transform child in source.tf.children)
            {
                GameObject cg = CloneTree(child.go, map);
                cg.active = child.go.active;
                cg.tf.SetParentRaw(g.tf);
            }
            return g;
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = ScriptableObject.Create(original.GetType(), so => CopyFields(original, so, new Dictionary<Object, Object>(), 0));
            }
            else if (original is Material m)
            {
                copy = new Material(m);
            }
            else
            {
                copy = original.ShallowCopy();
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static bool Skipped(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
            || t == typeof(ScriptableObject) || typeof(Transform).IsAssignableFrom(t);

        static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        static FieldInfo[] Fields(Type t)
        {
            if (!fieldCache.TryGetValue(t, out FieldInfo[] fields))
            {
                bool engine = IsEngine(t);
                fields = Array.FindAll(t.GetFields(Flags), f =>
                    !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                    && (engine || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))));
                fieldCache[t] = fields;
            }
            return fields;
        }

        // Copies serialized fields: public or [SerializeField] ones of game types, every field of engine types.
        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (Skipped(t))
                {
                    continue;
                }
                foreach (FieldInfo f in Fields(t))
                {
                    if (TryCopy(f.GetValue(source), map, depth, out object copy))
                    {
                        f.SetValue(target, copy);
                    }
                }
            }
        }

        // A copy of a serialized value with references into the cloned tree remapped; false when it is not serialized.
        static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            if (value == null || value is string || value is decimal)
            {
                return true;
            }
            if (value is Object o)
            {
                copy = map.TryGetValue(o, out Object mapped) ? mapped : o;
                return true;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum)
            {
                return true;
            }
            if (value is Delegate || value is YieldInstruction || value is IEnumerator || t.Name.Contains('<') || depth > 8)
            {
                return false;
            }
            // Arrays and lists whose elements are themselves arrays or lists are copied level by
            // level here, whereas Unity does not serialize such nested containers and so does not
            // copy them on Instantiate.
            if (t.IsArray)
            {
                Array source = (Array)value;
                if (t.GetArrayRank() != 1)
                {
                    return false;
                }
                Array array = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    if (!TryCopy(source.GetValue(i), map, depth + 1, out object item))
                    {
                        return false;
                    }
                    array.SetValue(item, i);
                }
                copy = array;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object element in (IList)value)
                {
                    if (!TryCopy(element, map, depth + 1, out object item))
                    {
                        return false;
                    }
                    list.Add(item);
                }
                copy = list;
                return true;
            }
            bool engine = IsEngine(t);
            // Structs from the System namespaces, such as DateTime or Guid, are copied by value
            // here, though Unity's serializer skips them; System classes are left uncopied, as in
            // Unity.
            if (!engine && (t.Assembly == typeof(object).Assembly || t.Namespace?.StartsWith("System") == true))
            {
                return t.IsValueType;
            }
            if (!engine && !t.IsDefined(typeof(SerializableAttribute), false))
            {
                return false;
            }
            if (t.IsValueType && engine)
            {
                return true;
            }
            object instance;
            try
            {
                instance = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                instance = RuntimeHelpers.GetUninitializedObject(t);
            }
            CopyFields(value, instance, map, depth + 1);
            copy = instance;
            return true;
        }
    }
}

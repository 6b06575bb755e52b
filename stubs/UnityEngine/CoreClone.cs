// Stand-in for UnityEngine (Unity engine): serialization rules and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    internal static class Serial
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> copied = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> plain = new Dictionary<Type, bool>();
        private static readonly HashSet<Type> engineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(GameObject)
        };

        internal static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static FieldInfo[] Fields(Type type)
        {
            if (serialized.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            foreach (Type t in Chain(type))
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (IsSerialized(f)) list.Add(f);
                }
            }
            return serialized[type] = list.ToArray();
        }

        internal static FieldInfo[] CopiedFields(Type type)
        {
            if (copied.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            foreach (Type t in Chain(type))
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (IsEngineType(t) ? !f.IsLiteral : IsSerialized(f)) list.Add(f);
                }
            }
            return copied[type] = list.ToArray();
        }

        private static List<Type> Chain(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !engineBases.Contains(t); t = t.BaseType) chain.Insert(0, t);
            return chain;
        }

        private static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, true);

        internal static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type element = ElementType(t);
            if (element != null) return allowCollection && IsSerializable(element, false);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (IsEngineType(t)) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t);
            if (t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        internal static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return true;
            if (!t.IsValueType) return false;
            if (plain.TryGetValue(t, out bool known)) return known;
            plain[t] = true;
            bool result = true;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!IsPlain(f.FieldType)) result = false;
            }
            return plain[t] = result;
        }

        internal static void FillDefaults(object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type type = f.FieldType;
                object value = f.GetValue(target);
                if (type == typeof(string)) value ??= "";
                else if (ElementType(type) is Type element) value ??= type.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(type);
                else if (typeof(Object).IsAssignableFrom(type) || type.IsPrimitive || type.IsEnum || IsPlain(type) || depth > 6) continue;
                else
                {
                    // Nested class fields stop being created once depth passes 6, shallower than
                    // Unity's serialization depth limit of 10.
                    value ??= Create(type);
                    FillDefaults(value, depth + 1);
                }
                f.SetValue(target, value);
            }
        }

        internal static object Create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                var asset = (Object)Serial.Create(original.GetType());
                map[original] = asset;
                foreach (FieldInfo f in Serial.CopiedFields(original.GetType())) f.SetValue(asset, Copy(f.GetValue(original), map));
                (asset as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(source, map, pairs);
            root.name = source.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
            {
                if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
                foreach (FieldInfo f in Serial.CopiedFields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
                (to as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            }
            Transform t = root.transformField, st = source.transformField;
            if (!(parent is null))
            {
                t.parentField = parent;
                parent.children.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent is null || worldPositionStays)
            {
                t.position = st.position;
                t.rotation = st.rotation;
            }
            root.active = source.activeSelf;
            EngineLoop.Refresh(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = false };
            map[source] = go;
            if (source.transformField.GetType() != typeof(Transform)) go.AddComponent(source.transformField.GetType());
            go.transformField.CopyLocal(source.transformField);
            map[source.transformField] = go.transformField;
            pairs.Add((source.transformField, go.transformField));
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Serial.Create(c.GetType());
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transformField.children)
            {
                GameObject childCopy = CloneTree(child.owner, map, pairs);
                childCopy.transformField.parentField = go.transformField;
                go.transformField.children.Add(childCopy.transformField);
                childCopy.active = child.owner.activeSelf;
            }
            return go;
        }

        private static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (map.TryGetValue(value, out object done)) return done;
            if (value is Object) return value;
            if (value is Delegate d) return Remap(d, map);
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && Serial.ElementType(t) != null)
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (object item in list) copy.Add(Copy(item, map));
                return copy;
            }
            if (t.IsValueType)
            {
                if (Serial.IsPlain(t)) return value;
                foreach (FieldInfo f in Serial.CopiedFields(t)) f.SetValue(value, Copy(f.GetValue(value), map));
                (value as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                return value;
            }
            if (Serial.IsEngineType(t) || Serial.IsSerializable(t, false))
            {
                object copy = Serial.Create(t);
                map[value] = copy;
                foreach (FieldInfo f in Serial.CopiedFields(t)) f.SetValue(copy, Copy(f.GetValue(value), map));
                (copy as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                return copy;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)))
            {
                Type source = t.GetGenericTypeDefinition() == typeof(HashSet<>) ? typeof(IEnumerable<>).MakeGenericType(t.GetGenericArguments())
                    : typeof(IDictionary<,>).MakeGenericType(t.GetGenericArguments());
                return map[value] = t.GetConstructor(new[] { source }).Invoke(new[] { value });
            }
            return value;
        }

        private static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            Delegate[] parts = d.GetInvocationList();
            if (parts.Length > 1)
            {
                Delegate combined = null;
                foreach (Delegate part in parts) combined = Delegate.Combine(combined, Remap(part, map));
                return combined;
            }
            if (d.Target != null && map.TryGetValue(d.Target, out object target))
            {
                return Delegate.CreateDelegate(d.GetType(), target, d.Method);
            }
            return d;
        }
    }
}

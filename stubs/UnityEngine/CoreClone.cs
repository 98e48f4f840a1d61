// Stand-in for Unity's Instantiate: copies an object tree and its serialized fields, pointing references inside the tree at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Assembly StubAssembly = typeof(Cloner).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool place, Vector3 position, Quaternion rotation)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                var m = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                CopyFields(so, copy, m, false);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = Engine.BuildingAssets;
            Engine.BuildingAssets = true;
            GameObject copyGo;
            try { copyGo = CloneTree(srcGo, map); }
            finally { Engine.BuildingAssets = wasBuilding; }
            foreach (var pair in map.ToArray())
                if (pair.Key is Component src && !(src is Transform))
                {
                    CopyFields(src, pair.Value, map, src.GetType().Assembly == StubAssembly);
                    if (src is Behaviour sb) ((Behaviour)pair.Value).SetEnabledSilently(sb.enabled);
                }
            copyGo.name = srcGo.name + "(Clone)";
            copyGo.isAsset = false;
            foreach (var t in copyGo.GetComponentsInChildren<Transform>(true)) t.gameObject.isAsset = false;
            copyGo.sceneHandle = parent != null ? parent.root.gameObject.sceneHandle : SceneManagement.SceneManager.GetActiveScene().handle;
            var tr = copyGo.transform;
            if (parent != null)
            {
                if (worldPositionStays)
                {
                    var pos = srcGo.transform.position; var rot = srcGo.transform.rotation;
                    tr.SetParentSilently(parent);
                    tr.position = pos; tr.rotation = rot;
                }
                else tr.SetParentSilently(parent);
            }
            if (place) { tr.position = position; tr.rotation = rotation; }
            Engine.Adopt(copyGo);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var types = src.components.Select(c => c.GetType()).ToArray();
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = src.tag; go.layer = src.layer;
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            var st = src.transform; var dt = go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr)
            {
                dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta;
            }
            map[st] = dt;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = go.AddComponentInternal(c.GetType());
                map[c] = copy;
            }
            foreach (var child in st.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParentSilently(dt);
            }
            return go;
        }

        /// <summary>As Unity's serializer does for a new component: empty strings, lists, arrays and serializable objects instead of null.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            // Nesting stops after five levels of objects (depths 0 to 4) in this stub, while
            // Unity's serializer goes ten levels deep before it stops.
            if (target.GetType().Assembly == StubAssembly || depth > 4) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (!Serialized(f, false) || f.GetValue(target) != null) continue;
                var t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(t);
                    FillDefaults(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        private static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[type] = list.ToArray();
        }

        private static bool Serialized(FieldInfo f, bool all)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return all && !f.IsInitOnly;
            if (all) return true;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) return false;
            var t = f.FieldType;
            return !typeof(Delegate).IsAssignableFrom(t) && !(typeof(IDictionary).IsAssignableFrom(t)) && !t.IsInterface && !typeof(Hashtable).IsAssignableFrom(t);
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all)
        {
            foreach (var f in Fields(src.GetType()))
            {
                if (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) continue;
                if (!Serialized(f, all)) continue;
                var value = f.GetValue(src);
                if (!all && f.FieldType.IsClass && value != null && !(value is Object) && !(value is string) && !(value is IList) && !(value is Delegate) && !IsSerializableClass(value.GetType())) continue;
                f.SetValue(dst, CopyValue(value, map, all, 0));
            }
        }

        private static bool IsSerializableClass(Type t) => t.IsSerializable || t.Assembly == StubAssembly;

        private static object CopyValue(object value, Dictionary<object, object> map, bool all, int depth)
        {
            switch (value)
            {
                case null: return null;
                case string _: return value;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Delegate d: return Rebind(d, map);
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || depth > 8) return value;
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, all, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CopyValue(item, map, all, depth + 1));
                return copy;
            }
            if (type.IsValueType)
            {
                if (type.Assembly == StubAssembly || type.Namespace == "System") return value;
                var boxed = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, boxed, map, all);
                return boxed;
            }
            if (!IsSerializableClass(type) || value is IDictionary || value is Hashtable) return all ? value : null;
            var obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            foreach (var f in Fields(type))
            {
                if (f.IsInitOnly) continue;
                f.SetValue(obj, CopyValue(f.GetValue(value), map, all || type.Assembly == StubAssembly, depth + 1));
            }
            return obj;
        }

        /// <summary>
        /// A delegate reached here is rebuilt so that each part whose target is in the cloned tree,
        /// or is a compiler-generated closure, calls into the copy. Unity serializes no plain
        /// delegates and no runtime UnityEvent listeners, so its Instantiate leaves them off the
        /// copy.
        /// </summary>
        private static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            var parts = d.GetInvocationList();
            Delegate result = null;
            foreach (var p in parts)
            {
                var part = p;
                if (p.Target != null && map.TryGetValue(p.Target, out var target))
                    part = Delegate.CreateDelegate(p.GetType(), target, p.Method);
                else if (p.Target != null && p.Target.GetType().IsDefined(typeof(CompilerGeneratedAttribute)))
                {
                    // A listener with an argument (a closure over objects in the tree) calls into the copy, as a persistent call would.
                    var closure = RuntimeHelpers.GetUninitializedObject(p.Target.GetType());
                    foreach (var f in Fields(closure.GetType())) f.SetValue(closure, CopyValue(f.GetValue(p.Target), map, true, 1));
                    part = Delegate.CreateDelegate(p.GetType(), closure, p.Method);
                }
                result = Delegate.Combine(result, part);
            }
            return result;
        }
    }
}

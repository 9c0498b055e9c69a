// Stand-in for Unity's serialization: which fields are serialized, reading data files into objects, cloning on Instantiate, blank prefabs and placeholder art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    internal static class TypeLookup
    {
        private static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

        public static Type Find(string name)
        {
            Type type;
            if (cache.TryGetValue(name, out type))
            {
                return type;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(name, false);
                if (type != null)
                {
                    break;
                }
            }
            if (type == null)
            {
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => !a.IsDynamic)
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                    .FirstOrDefault(t => t.Name == name);
            }
            cache[name] = type;
            return type;
        }
    }

    internal static class SerializedFields
    {
        private static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        public static FieldInfo[] Of(Type type)
        {
            FieldInfo[] fields;
            if (cache.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        list.Add(field);
                    }
                }
            }
            fields = list.ToArray();
            cache[type] = fields;
            return fields;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
            {
                return false;
            }
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            return IsSerializableType(field.FieldType);
        }

        public static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsElementType(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsElementType(type.GetGenericArguments()[0]);
            }
            return IsSerializableComposite(type);
        }

        private static bool IsElementType(Type type)
        {
            return !type.IsArray && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(type);
        }

        private static bool IsSerializableComposite(Type type)
        {
            return type.IsSerializable && !type.IsAbstract && !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type)
                && !type.IsGenericTypeDefinition && !(type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type));
        }

        public static bool IsComposite(Type type)
        {
            return !type.IsPrimitive && !type.IsEnum && type != typeof(string) && !typeof(Object).IsAssignableFrom(type)
                && !type.IsArray && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableComposite(type);
        }

        public static object NewInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }
    }

    internal static class DataFiles
    {
        [ThreadStatic]
        internal static GameObject PrefabRoot;

        public static Object Read(string json, Type requested, string assetName)
        {
            using (JsonDocument document = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                JsonElement root = document.RootElement;
                if (root.ValueKind != JsonValueKind.Object)
                {
                    return null;
                }
                if (requested == typeof(GameObject) || typeof(Component).IsAssignableFrom(requested) || (requested == typeof(Object) && root.TryGetProperty("$components", out _)))
                {
                    JsonElement components;
                    if (root.TryGetProperty("$components", out components))
                    {
                        return Prefabs.FromData(root, assetName);
                    }
                    return null;
                }
                if (requested == typeof(RuntimeAnimatorController))
                {
                    return RuntimeAnimatorController.FromData(root, assetName);
                }
                Type type = TypeOf(root) ?? requested;
                if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract || !requested.IsAssignableFrom(type))
                {
                    return null;
                }
                ScriptableObject instance = ScriptableObject.CreateUninitialized(type);
                instance.name = assetName;
                Populate(instance, root);
                ScriptableObject.Enable(instance);
                return instance;
            }
        }

        private static Object InPrefab(string path, Type type)
        {
            Transform target = path.Length == 0 ? PrefabRoot.transform : PrefabRoot.transform.Find(path);
            if (target == null)
            {
                return null;
            }
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                return target.gameObject;
            }
            return typeof(Component).IsAssignableFrom(type) ? target.GetComponent(type) : null;
        }

        private static Type TypeOf(JsonElement element)
        {
            JsonElement typeName;
            return element.TryGetProperty("$type", out typeName) ? TypeLookup.Find(typeName.GetString()) : null;
        }

        public static void Populate(object target, JsonElement data)
        {
            foreach (FieldInfo field in SerializedFields.Of(target.GetType()))
            {
                JsonElement value;
                if (data.TryGetProperty(field.Name, out value) || TryFormerName(field, data, out value))
                {
                    field.SetValue(target, Convert(value, field.FieldType));
                }
            }
        }

        private static bool TryFormerName(FieldInfo field, JsonElement data, out JsonElement value)
        {
            foreach (Serialization.FormerlySerializedAsAttribute former in field.GetCustomAttributes<Serialization.FormerlySerializedAsAttribute>())
            {
                if (data.TryGetProperty(former.oldName, out value))
                {
                    return true;
                }
            }
            value = default(JsonElement);
            return false;
        }

        private static object Convert(JsonElement value, Type type)
        {
            if (value.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            }
            if (type == typeof(bool))
            {
                return value.ValueKind == JsonValueKind.True || (value.ValueKind == JsonValueKind.Number && value.GetDouble() != 0);
            }
            if (type.IsEnum)
            {
                return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString(), true) : Enum.ToObject(type, value.GetInt64());
            }
            if (type.IsPrimitive)
            {
                double number = value.ValueKind == JsonValueKind.String ? double.Parse(value.GetString(), System.Globalization.CultureInfo.InvariantCulture) : value.GetDouble();
                return System.Convert.ChangeType(number, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value.ValueKind != JsonValueKind.String)
                {
                    return null;
                }
                string path = value.GetString();
                return PrefabRoot != null && path.StartsWith("./") ? InPrefab(path.Substring(2), type) : Resources.Load(path, type);
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                List<object> items = value.EnumerateArray().Select(v => Convert(v, element)).ToList();
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in value.EnumerateArray())
                {
                    list.Add(Convert(item, element));
                }
                return list;
            }
            Type concrete = value.ValueKind == JsonValueKind.Object ? (TypeOf(value) ?? type) : type;
            object instance = SerializedFields.NewInstance(concrete);
            Populate(instance, value);
            return instance;
        }
    }

    public static class Prefabs
    {
        public static GameObject Blank(string name)
        {
            return new GameObject(name, (SceneData)null);
        }

        public static Component AddBlankComponent(GameObject prefab, Type type)
        {
            Component component = prefab.AddComponent(type);
            Placeholders.Fill(component);
            return component;
        }

        internal static GameObject FromData(JsonElement data, string name)
        {
            List<KeyValuePair<Component, JsonElement>> components = new List<KeyValuePair<Component, JsonElement>>();
            GameObject root = Build(data, name, components);
            GameObject outer = DataFiles.PrefabRoot;
            DataFiles.PrefabRoot = root;
            try
            {
                foreach (KeyValuePair<Component, JsonElement> pair in components)
                {
                    DataFiles.Populate(pair.Key, pair.Value);
                }
            }
            finally
            {
                DataFiles.PrefabRoot = outer;
            }
            foreach (KeyValuePair<Component, JsonElement> pair in components)
            {
                Placeholders.Fill(pair.Key);
            }
            return root;
        }

        private static GameObject Build(JsonElement data, string name, List<KeyValuePair<Component, JsonElement>> components)
        {
            JsonElement value;
            GameObject go = Blank(data.TryGetProperty("name", out value) ? value.GetString() : name);
            if (data.TryGetProperty("active", out value) && value.ValueKind == JsonValueKind.False)
            {
                go.SetActive(false);
            }
            if (data.TryGetProperty("$components", out value))
            {
                foreach (JsonElement entry in value.EnumerateArray())
                {
                    Type type = TypeLookup.Find(entry.GetProperty("$type").GetString());
                    components.Add(new KeyValuePair<Component, JsonElement>(go.AddComponent(type), entry));
                }
            }
            if (data.TryGetProperty("$children", out value))
            {
                foreach (JsonElement child in value.EnumerateArray())
                {
                    Build(child, "Child", components).transform.SetParent(go.transform, false);
                }
            }
            return go;
        }
    }

    public static class Placeholders
    {
        public static void Fill(Component component)
        {
            foreach (FieldInfo field in SerializedFields.Of(component.GetType()))
            {
                if (field.DeclaringType.Assembly == typeof(Object).Assembly)
                {
                    continue;
                }
                object current = field.GetValue(component);
                Type type = field.FieldType;
                if (current != null && !(current is Object && Object.IsNull((Object)current)))
                {
                    continue;
                }
                if (type == typeof(string))
                {
                    field.SetValue(component, string.Empty);
                }
                else if (type.IsArray)
                {
                    field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(component, Activator.CreateInstance(type));
                }
                else if (typeof(Object).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly)
                {
                    field.SetValue(component, Blank(component.gameObject, field.Name, type));
                }
            }
        }

        private static Object Blank(GameObject owner, string fieldName, Type type)
        {
            if (type == typeof(GameObject))
            {
                return Child(owner, fieldName, false);
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                return Child(owner, fieldName, type == typeof(RectTransform)).transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                Type concrete = Concrete(type);
                return concrete == null ? null : Child(owner, fieldName, false).AddComponent(concrete);
            }
            return BlankAsset(type, fieldName);
        }

        private static GameObject Child(GameObject owner, string name, bool rect)
        {
            GameObject child = new GameObject(name, (SceneData)null);
            if (rect || owner.transform is RectTransform)
            {
                Engine.SwapToRectTransform(child);
            }
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        private static Type Concrete(Type type)
        {
            if (!type.IsAbstract)
            {
                return type;
            }
            return typeof(Object).Assembly.GetTypes()
                .Where(t => type.IsAssignableFrom(t) && !t.IsAbstract && t.IsPublic)
                .OrderBy(t => Depth(t))
                .ThenBy(t => t.Name, StringComparer.Ordinal)
                .FirstOrDefault();
        }

        private static int Depth(Type type)
        {
            int depth = 0;
            for (Type t = type; t != null; t = t.BaseType)
            {
                depth++;
            }
            return depth;
        }

        public static Object BlankAsset(Type type, string name)
        {
            Object asset = null;
            if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                asset = new Texture2D(1, 1);
            }
            else if (type == typeof(Material))
            {
                asset = new Material(new Shader());
            }
            else if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Shader) || type == typeof(Mesh))
            {
                asset = (Object)Activator.CreateInstance(type);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly && !type.IsAbstract)
            {
                asset = ScriptableObject.CreateInstance(type);
            }
            if (asset != null)
            {
                asset.name = name;
            }
            return asset;
        }
    }

    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, Pose? pose, bool worldPositionStays)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null)
            {
                return CloneAsset(original);
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CreateObjects(sourceObject, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                Component source = pair.Key as Component;
                if (source != null)
                {
                    CopyComponent(source, (Component)pair.Value, map);
                }
            }
            clone.name = sourceObject.name + "(Clone)";
            SceneData scene = parent != null ? parent.gameObject.sceneData : Engine.SceneForNewObjects();
            if (parent != null)
            {
                clone.transform.parentTransform = parent;
                parent.children.Add(clone.transform);
            }
            Engine.AttachToScene(clone, scene);
            if (pose.HasValue)
            {
                clone.transform.position = pose.Value.position;
                clone.transform.rotation = pose.Value.rotation;
            }
            else if (parent != null && worldPositionStays)
            {
                clone.transform.position = sourceObject.transform.position;
                clone.transform.rotation = sourceObject.transform.rotation;
            }
            if (clone.IsLive && !clone.sceneData.building)
            {
                Engine.ActivateHierarchy(clone);
            }
            return map[original];
        }

        private static GameObject CreateObjects(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, (SceneData)null);
            clone.tag = source.tag;
            clone.layer = source.layer;
            if (!source.activeSelf)
            {
                clone.SetActive(false);
            }
            if (source.transform is RectTransform)
            {
                Engine.SwapToRectTransform(clone);
            }
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component component in source.components.Skip(1))
            {
                Component copy = Engine.CreateComponent(component.GetType());
                copy.Attach(clone);
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CreateObjects(child.gameObject, map);
                childClone.transform.parentTransform = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        private static void CopyComponent(Component source, Component target, Dictionary<Object, Object> map)
        {
            MonoBehaviour behaviour = target as MonoBehaviour;
            if (behaviour != null)
            {
                Engine.Register(behaviour);
            }
            if (source is Transform)
            {
                Transform from = (Transform)source;
                Transform to = (Transform)target;
                to.localPosition = from.localPosition;
                to.localRotation = from.localRotation;
                to.localScale = from.localScale;
                RectTransform fromRect = from as RectTransform;
                RectTransform toRect = to as RectTransform;
                if (fromRect != null && toRect != null)
                {
                    toRect.anchorMin = fromRect.anchorMin;
                    toRect.anchorMax = fromRect.anchorMax;
                    toRect.pivot = fromRect.pivot;
                    toRect.sizeDelta = fromRect.sizeDelta;
                }
                return;
            }
            (target as Behaviour)?.SetEnabledSilently((source as Behaviour)?.enabled ?? true);
            bool engineType = source.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool isEngineField = field.DeclaringType.Assembly == typeof(Object).Assembly;
                    if (field.IsLiteral || (field.IsInitOnly && !isEngineField))
                    {
                        continue;
                    }
                    if (isEngineField ? !CopiesEngineField(field) : !SerializedFields.Of(source.GetType()).Contains(field))
                    {
                        continue;
                    }
                    field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map));
                }
            }
        }

        private static bool CopiesEngineField(FieldInfo field)
        {
            Type type = field.FieldType;
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || SerializedFields.IsSerializableType(type);
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            Object obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            if (value is string || type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), element, map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                if (!typeof(Delegate).IsAssignableFrom(element))
                {
                    foreach (object item in (IList)value)
                    {
                        copy.Add(CopyValue(item, element, map));
                    }
                }
                return copy;
            }
            Type actual = value.GetType();
            if (SerializedFields.IsComposite(actual))
            {
                object copy = SerializedFields.NewInstance(actual);
                foreach (FieldInfo field in SerializedFields.Of(actual))
                {
                    field.SetValue(copy, CopyValue(field.GetValue(value), field.FieldType, map));
                }
                if (actual.IsValueType)
                {
                    return value;
                }
                return copy;
            }
            return value;
        }

        private static Object CloneAsset(Object original)
        {
            ScriptableObject so = original as ScriptableObject;
            if (so != null)
            {
                ScriptableObject copy = ScriptableObject.CreateUninitialized(so.GetType());
                foreach (FieldInfo field in SerializedFields.Of(so.GetType()))
                {
                    field.SetValue(copy, CopyValue(field.GetValue(so), field.FieldType, new Dictionary<Object, Object>()));
                }
                copy.name = so.name + "(Clone)";
                ScriptableObject.Enable(copy);
                return copy;
            }
            Object clone = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            clone.name = original.name + "(Clone)";
            return clone;
        }
    }
}

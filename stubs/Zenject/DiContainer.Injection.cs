// Stand-in for Zenject's injector: constructor, field, property and method injection, and building components and prefab instances.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public partial class DiContainer
    {
        private const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, InjectableInfo> infos = new Dictionary<Type, InjectableInfo>();
        private static readonly ConditionalWeakTable<object, object> injected = new ConditionalWeakTable<object, object>();

        internal object InstantiateInternal(Type type, List<TypedArg> args, InjectContext request, Action<object> onCreated)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                return NewGameObjectComponent(type, type.Name, null, args, request, onCreated);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                onCreated?.Invoke(asset);
                InjectExplicit(asset, args, request);
                return asset;
            }
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                throw new ZenjectException("Cannot instantiate abstract type '" + type + "'");
            }
            InjectableInfo info = Info(type);
            if (info.Constructor == null)
            {
                throw new ZenjectException("No constructor found to instantiate '" + type + "'");
            }
            List<TypedArg> remaining = args != null ? new List<TypedArg>(args) : new List<TypedArg>();
            ParameterInfo[] parameters = info.Constructor.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                values[i] = ResolveParameter(parameters[i], remaining, type, null, request);
            }
            object instance;
            try
            {
                instance = info.Constructor.Invoke(values);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            onCreated?.Invoke(instance);
            InjectMembers(instance, info, remaining, request);
            return instance;
        }

        internal Component InstantiateComponentInternal(Type type, GameObject gameObject, List<TypedArg> args, InjectContext request, Action<object> onCreated)
        {
            Component component = gameObject.AddComponent(type);
            onCreated?.Invoke(component);
            InjectExplicit(component, args, request);
            return component;
        }

        internal GameObject NewGameObject(string name, Transform parentTransform)
        {
            GameObject gameObject = new GameObject(name);
            Place(gameObject, parentTransform != null ? parentTransform : DefaultParent);
            return gameObject;
        }

        internal Component NewGameObjectComponent(Type type, string name, Transform parentTransform, List<TypedArg> args, InjectContext request, Action<object> onCreated)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.SetActive(false);
            Place(gameObject, parentTransform != null ? parentTransform : DefaultParent);
            Component component = InstantiateComponentInternal(type, gameObject, args, request, onCreated);
            gameObject.SetActive(true);
            return component;
        }

        internal GameObject InstantiatePrefabInternal(Object prefab, Transform parentTransform, Type componentType, List<TypedArg> args, out Component target, Action<object> onCreated = null)
        {
            Transform finalParent;
            GameObject holder;
            GameObject clone = CloneInactive(prefab, parentTransform, out holder, out finalParent);
            try
            {
                target = null;
                if (componentType != null)
                {
                    target = FindOrAddComponent(clone, componentType);
                    onCreated?.Invoke(target);
                }
                AddContextForLooseInstallers(clone);
                InjectGameObjectTree(clone, target, args, null);
            }
            finally
            {
                clone.transform.SetParent(finalParent, false);
                Object.DestroyImmediate(holder);
            }
            return clone;
        }

        private object InstantiatePrefabForComponentInternal(Object prefab, Transform parentTransform, Type componentType, List<TypedArg> args, Action<object> onCreated = null)
        {
            Component target;
            InstantiatePrefabInternal(prefab, parentTransform, componentType, args, out target, onCreated);
            return target;
        }

        internal DiContainer CreateSubContainerFromPrefab(Object prefab, Transform parentTransform, Type installerType, List<TypedArg> args)
        {
            Transform finalParent;
            GameObject holder;
            GameObject clone = CloneInactive(prefab, parentTransform, out holder, out finalParent);
            try
            {
                GameObjectContext context = clone.GetComponentInChildren<GameObjectContext>(true);
                if (context == null)
                {
                    context = clone.AddComponent<GameObjectContext>();
                    context.Installers.AddRange(clone.GetComponentsInChildren<MonoInstaller>(true));
                }
                Component argsTarget = null;
                Type normalInstaller = null;
                if (installerType != null && typeof(MonoInstaller).IsAssignableFrom(installerType))
                {
                    argsTarget = FindOrAddComponent(clone, installerType);
                    if (!context.Installers.Contains((MonoInstaller)argsTarget))
                    {
                        context.Installers.Add((MonoInstaller)argsTarget);
                    }
                }
                else
                {
                    normalInstaller = installerType;
                }
                InjectGameObjectTree(clone, argsTarget, args, normalInstaller);
                return context.Container;
            }
            finally
            {
                clone.transform.SetParent(finalParent, false);
                Object.DestroyImmediate(holder);
            }
        }

        private GameObject CloneInactive(Object prefab, Transform parentTransform, out GameObject holder, out Transform finalParent)
        {
            GameObject source = prefab as GameObject;
            if (source == null && prefab is Component)
            {
                source = ((Component)prefab).gameObject;
            }
            if (source == null)
            {
                throw new ZenjectException("Cannot instantiate prefab '" + prefab + "': it is not a GameObject or Component");
            }
            finalParent = parentTransform != null ? parentTransform : DefaultParent;
            holder = new GameObject("PrefabInstantiationHolder");
            holder.SetActive(false);
            Place(holder, finalParent);
            return Object.Instantiate(source, holder.transform, false);
        }

        private static Component FindOrAddComponent(GameObject clone, Type type)
        {
            Component component = clone.GetComponent(type) ?? clone.GetComponentInChildren(type, true);
            if (component == null)
            {
                if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                {
                    throw new ZenjectException("Could not find component '" + type + "' on prefab instance '" + clone.name + "'");
                }
                component = Prefabs.AddBlankComponent(clone, type);
            }
            return component;
        }

        private static void AddContextForLooseInstallers(GameObject clone)
        {
            if (clone.GetComponentsInChildren<GameObjectContext>(true).Length > 0)
            {
                return;
            }
            MonoInstaller[] installers = clone.GetComponentsInChildren<MonoInstaller>(true);
            if (installers.Length > 0)
            {
                GameObjectContext context = clone.AddComponent<GameObjectContext>();
                context.Installers.AddRange(installers);
            }
        }

        internal void InjectGameObjectTree(GameObject root, Component argsTarget, List<TypedArg> args, Type normalInstaller)
        {
            List<Component> order = new List<Component>();
            Collect(root, order);
            foreach (Component item in order)
            {
                GameObjectContext context = item as GameObjectContext;
                if (context != null)
                {
                    context.ConstructInternal(this, argsTarget, args, normalInstaller);
                }
                else
                {
                    InjectOnce(item, ReferenceEquals(item, argsTarget) ? args : null, null);
                }
            }
        }

        internal static void Collect(GameObject gameObject, List<Component> order)
        {
            GameObjectContext context = gameObject.GetComponent<GameObjectContext>();
            if (context != null)
            {
                order.Add(context);
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                if (!(behaviour is Context))
                {
                    order.Add(behaviour);
                }
            }
            foreach (Transform child in gameObject.transform.Cast<Transform>().ToList())
            {
                Collect(child.gameObject, order);
            }
        }

        internal void InjectOnce(object instance, List<TypedArg> args, InjectContext request)
        {
            if (instance == null || instance is string || instance.GetType().IsValueType)
            {
                return;
            }
            object marker;
            if (injected.TryGetValue(instance, out marker))
            {
                return;
            }
            InjectExplicit(instance, args, request);
        }

        internal void InjectExplicit(object instance, List<TypedArg> args, InjectContext request)
        {
            injected.AddOrUpdate(instance, this);
            InjectMembers(instance, Info(instance.GetType()), args != null ? new List<TypedArg>(args) : new List<TypedArg>(), request);
        }

        private void InjectMembers(object instance, InjectableInfo info, List<TypedArg> remaining, InjectContext request)
        {
            injected.AddOrUpdate(instance, this);
            Type objectType = instance.GetType();
            foreach (InjectableMember member in info.Members)
            {
                bool found;
                object value = ResolveValue(member.Type, member.Id, member.Optional, member.Name, remaining, objectType, instance, request, out found);
                if (found)
                {
                    member.Set(instance, value);
                }
            }
            foreach (MethodInfo method in info.Methods)
            {
                ParameterInfo[] parameters = method.GetParameters();
                object[] values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    values[i] = ResolveParameter(parameters[i], remaining, objectType, instance, request);
                }
                try
                {
                    method.Invoke(instance, values);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
        }

        private object ResolveParameter(ParameterInfo parameter, List<TypedArg> remaining, Type objectType, object instance, InjectContext request)
        {
            InjectAttributeBase attribute = AttributeOf(parameter);
            bool optional = (attribute != null && attribute.Optional) || parameter.HasDefaultValue;
            bool found;
            object value = ResolveValue(parameter.ParameterType, attribute == null ? null : attribute.Id, optional, parameter.Name, remaining, objectType, instance, request, out found);
            if (found)
            {
                return value;
            }
            if (parameter.HasDefaultValue)
            {
                return parameter.DefaultValue;
            }
            return parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
        }

        private object ResolveValue(Type type, object id, bool optional, string name, List<TypedArg> remaining, Type objectType, object instance, InjectContext request, out bool found)
        {
            if (id == null)
            {
                for (int i = 0; i < remaining.Count; i++)
                {
                    if (remaining[i].Type != null && type.IsAssignableFrom(remaining[i].Type))
                    {
                        object arg = remaining[i].Value;
                        remaining.RemoveAt(i);
                        found = true;
                        return arg;
                    }
                }
            }
            InjectContext context = new InjectContext
            {
                Container = this,
                MemberType = type,
                MemberName = name,
                Identifier = id,
                Optional = optional,
                ObjectType = objectType,
                ObjectInstance = instance,
                ParentContext = request
            };
            object value = ResolveInternal(context, out found);
            if (!found && !optional)
            {
                throw new ZenjectException(Describe("Unable to resolve", context));
            }
            return value;
        }

        private static InjectAttributeBase AttributeOf(ICustomAttributeProvider provider)
        {
            object[] attributes = provider.GetCustomAttributes(typeof(InjectAttributeBase), true);
            return attributes.Length > 0 ? (InjectAttributeBase)attributes[0] : null;
        }

        private static InjectableInfo Info(Type type)
        {
            InjectableInfo info;
            lock (infos)
            {
                if (infos.TryGetValue(type, out info))
                {
                    return info;
                }
            }
            info = new InjectableInfo();
            List<Type> levels = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                levels.Insert(0, t);
            }
            foreach (Type level in levels)
            {
                foreach (FieldInfo field in level.GetFields(DeclaredInstance))
                {
                    InjectAttributeBase attribute = AttributeOf(field);
                    if (attribute != null)
                    {
                        info.Members.Add(new InjectableMember(field.FieldType, field.Name, attribute, (o, v) => field.SetValue(o, v)));
                    }
                }
                foreach (PropertyInfo property in level.GetProperties(DeclaredInstance))
                {
                    InjectAttributeBase attribute = AttributeOf(property);
                    if (attribute == null)
                    {
                        continue;
                    }
                    MethodInfo setter = property.GetSetMethod(true);
                    FieldInfo backing = level.GetField("<" + property.Name + ">k__BackingField", DeclaredInstance);
                    if (setter != null)
                    {
                        info.Members.Add(new InjectableMember(property.PropertyType, property.Name, attribute, (o, v) => setter.Invoke(o, new[] { v })));
                    }
                    else if (backing != null)
                    {
                        info.Members.Add(new InjectableMember(property.PropertyType, property.Name, attribute, (o, v) => backing.SetValue(o, v)));
                    }
                }
            }
            HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
            foreach (Type level in levels)
            {
                foreach (MethodInfo method in level.GetMethods(DeclaredInstance))
                {
                    if (AttributeOf(method) != null && !method.IsAbstract && seen.Add(method.GetBaseDefinition()))
                    {
                        info.Methods.Add(method);
                    }
                }
            }
            ConstructorInfo[] constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info.Constructor = constructors.FirstOrDefault(c => AttributeOf(c) != null)
                ?? constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? constructors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            lock (infos)
            {
                infos[type] = info;
            }
            return info;
        }

        private sealed class InjectableInfo
        {
            public ConstructorInfo Constructor;
            public readonly List<InjectableMember> Members = new List<InjectableMember>();
            public readonly List<MethodInfo> Methods = new List<MethodInfo>();
        }

        private sealed class InjectableMember
        {
            public readonly Type Type;
            public readonly string Name;
            public readonly object Id;
            public readonly bool Optional;
            public readonly Action<object, object> Set;

            public InjectableMember(Type type, string name, InjectAttributeBase attribute, Action<object, object> set)
            {
                Type = type;
                Name = name;
                Id = attribute.Id;
                Optional = attribute.Optional;
                Set = set;
            }
        }
    }
}

// Stand-in for Zenject's IInstantiator: creating objects, components and prefab instances with their dependencies injected.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public interface IInstantiator
    {
        T Instantiate<T>();

        T Instantiate<T>(IEnumerable<object> extraArgs);

        object Instantiate(Type concreteType);

        object Instantiate(Type concreteType, IEnumerable<object> extraArgs);

        TContract InstantiateComponent<TContract>(GameObject gameObject) where TContract : Component;

        TContract InstantiateComponent<TContract>(GameObject gameObject, IEnumerable<object> extraArgs) where TContract : Component;

        Component InstantiateComponent(Type componentType, GameObject gameObject);

        Component InstantiateComponent(Type componentType, GameObject gameObject, IEnumerable<object> extraArgs);

        T InstantiateComponentOnNewGameObject<T>() where T : Component;

        T InstantiateComponentOnNewGameObject<T>(string gameObjectName) where T : Component;

        T InstantiateComponentOnNewGameObject<T>(string gameObjectName, IEnumerable<object> extraArgs) where T : Component;

        GameObject InstantiatePrefab(Object prefab);

        GameObject InstantiatePrefab(Object prefab, Transform parentTransform);

        T InstantiatePrefabForComponent<T>(Object prefab);

        T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform);

        T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform, IEnumerable<object> extraArgs);

        GameObject InstantiatePrefabResource(string resourcePath);

        GameObject InstantiatePrefabResource(string resourcePath, Transform parentTransform);

        T InstantiatePrefabResourceForComponent<T>(string resourcePath);

        T InstantiatePrefabResourceForComponent<T>(string resourcePath, Transform parentTransform);

        T InstantiatePrefabResourceForComponent<T>(string resourcePath, Transform parentTransform, IEnumerable<object> extraArgs);

        GameObject CreateEmptyGameObject(string name);
    }
}

using System;
using UnityEngine;

[Serializable]
public class ObjectResource<T> where T : UnityEngine.Object
{
    [SerializeField]
    private string path;
}

[Serializable]
public class ObjectResource_GameObject : ObjectResource<GameObject>
{
}

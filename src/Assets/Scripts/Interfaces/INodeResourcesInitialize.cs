/*
 * Assets for building the map: a gizmo mesh, a zone prefab and an encounter node prefab.
 */
using UnityEngine;

public interface INodeResourcesInitialize
{
    Mesh MeshHexPlaceholderGizmo { get; }
    MMMMapZone PrefabZone { get; }
    MMMMapNodeEncounter PrefabEncounterNode { get; }
}

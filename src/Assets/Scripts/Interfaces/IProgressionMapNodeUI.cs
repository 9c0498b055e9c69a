/*
 * Pooled map node UI that shows a given WorldMapNodeState.
 */
using UnityEngine;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.CoroutineManagement;

public interface IProgressionMapNodeUI
{
    void Show(WorldMapNodeState state);
    void ReturnToPool();
}

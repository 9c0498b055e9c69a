using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;
using UnityEngine;

[CreateAssetMenu(menuName = "Encounter/Environment")]
public class EnvironmentScriptable : ScriptableObject, IEncounterEnvironment
{
    [SerializeField]
    private WeakAssetReference environmentPrefab;

    [SerializeField]
    private List<WeakAssetReference> backgroundMusic = new List<WeakAssetReference>();

    public IWeakAssetReference EnvironmentPrefabWeakReference
    {
        get { return environmentPrefab; }
    }

    public IList<IWeakAssetReference> BackgroundMusicWeakReferences
    {
        get { return backgroundMusic.ConvertAll(music => (IWeakAssetReference)music); }
    }
}

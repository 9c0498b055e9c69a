/*
 * Weak references to an environment prefab and its background music tracks.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IEncounterEnvironment 
{
    IWeakAssetReference EnvironmentPrefabWeakReference { get; }
    IList<IWeakAssetReference> BackgroundMusicWeakReferences { get; }
}

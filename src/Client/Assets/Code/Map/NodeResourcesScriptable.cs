/*
 * Asset holding the prefabs, materials and audio clips that world map nodes use. The values are
 * set in the inspector, and the asset is created from the World Map/Shared Resources menu. Each
 * field is private and read through a getter-only property. The properties are grouped by the
 * interface they implement, so callers can depend on just the initialization or encounter subset.
 * This class adds nothing under the common region.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "World Map/Shared Resources")]
public class NodeResourcesScriptable : ScriptableObject, INodeResourcesInitialize, INodeResourcesCommon, INodeResourcesEncounter
{
    /// <summary>
    /// Not listed under an interface region of its own, but read through MeshHexPlaceholderGizmo in
    /// the initialization section.
    /// </summary>
    [SerializeField]
    private Mesh meshHexPlaceholderGizmo;

    #region INodeResourcesInitialize
    /// <summary>
    /// Typed as the component, so callers receive the MMMMapZone directly. The two GameObject
    /// prefabs below leave any component lookup to the caller.
    /// </summary>
    [SerializeField]
    private MMMMapZone prefabZone;
    [SerializeField]
    private MMMMapNodeEncounter prefabEncounterNode;
    [SerializeField]
    private GameObject prefabLockedNode;
    [SerializeField]
    private GameObject prefabUnvisitedHexEffects;

    /// <summary>
    /// Podium materials for unvisited and exhausted nodes; the grind podium material is in the
    /// encounter region.
    /// </summary>
    [SerializeField]
    private Material materialPodiumUnvisited;
    [SerializeField]
    private Material materialPodiumExhausted;

    /// <summary>
    /// Clips for hex unlock, select and deselect. An empty slot comes back as null from its
    /// property.
    /// </summary>
    [SerializeField]
    private AudioClip soundEffectHexUnlocked;
    [SerializeField]
    private AudioClip soundEffectHexSelected;
    [SerializeField]
    private AudioClip soundEffectHexDeselected;

    #endregion

    #region INodeResourcesCommon

    #endregion

    #region INodeResourcesEncounter
    /// <summary>
    /// Encounter-only resources, read through INodeResourcesEncounter.
    /// </summary>
    [SerializeField]
    private Material materialPodiumGrind;

    [SerializeField]
    private AudioClip soundEffectGrindMedallionSpawned;
    [SerializeField]
    private AudioClip soundEffectGrindEncounterBeaten;
    [SerializeField]
    private AudioClip soundEffectGrindMedallionHitUI;
    [SerializeField]
    private AudioClip soundEffectGrindChestAvailable;

    #endregion

    #region INodeResourcesInitialize implementation

    /// <summary>
    /// Every property here only returns its field. Nothing is loaded, cached or given a default, so
    /// a missing inspector assignment reaches the caller as null.
    /// </summary>
    public Mesh MeshHexPlaceholderGizmo
    {
        get
        {
            return this.meshHexPlaceholderGizmo;
        }
    }

    public MMMMapZone PrefabZone
    {
        get
        {
            return prefabZone;
        }
    }

    public MMMMapNodeEncounter PrefabEncounterNode
    {
        get
        {
            return prefabEncounterNode;
        }
    }

    /// <summary>
    /// The property is named PrefabNodeLocked while the field is prefabLockedNode. Renaming the
    /// serialized field would drop the value stored in the asset, while renaming the property
    /// affects interface callers.
    /// </summary>
    public GameObject PrefabNodeLocked
    {
        get
        {
            return prefabLockedNode;
        }
    }

    public GameObject PrefabUnvisitedHexEffects
    {
        get
        {
            return prefabUnvisitedHexEffects;
        }
    }

    public Material MaterialPodiumUnvisited
    {
        get
        {
            return materialPodiumUnvisited;
        }
    }

    public Material MaterialPodiumExhausted
    {
        get
        {
            return materialPodiumExhausted;
        }
    }

    public AudioClip SoundEffectHexUnlocked
    {
        get
        {
            return soundEffectHexUnlocked;
        }
    }

    public AudioClip SoundEffectHexSelected
    {
        get
        {
            return soundEffectHexSelected;
        }
    }

    public AudioClip SoundEffectHexDeselected
    {
        get
        {
            return soundEffectHexDeselected;
        }
    }

    #endregion

    #region INodeResourcesCommon implementation


    #endregion

    #region INodeResourcesEncounter implementation

    /// <summary>
    /// Same pass-through pattern as above for the encounter-specific material and the grind sound
    /// clips.
    /// </summary>
    public Material MaterialPodiumGrind
    {
        get
        {
            return materialPodiumGrind;
        }
    }

    public AudioClip SoundEffectGrindMedallionSpawned
    {
        get
        {
            return soundEffectGrindMedallionSpawned;
        }
    }

    public AudioClip SoundEffectGrindEncounterBeaten
    {
        get
        {
            return soundEffectGrindEncounterBeaten;
        }
    }

    public AudioClip SoundEffectGrindMedallionHitUI
    {
        get
        {
            return soundEffectGrindMedallionHitUI;
        }
    }

    public AudioClip SoundEffectGrindChestAvailable
    {
        get
        {
            return soundEffectGrindChestAvailable;
        }
    }

    #endregion
}

/*
 * A match-grid tile that carries a list of tags, two lens managers whose lenses decide whether
 * matching or tapping it raises a timer, and an animator found on its art. Its nested factory
 * builds a tile from MMMTileData. TileFactory makes the base tile, art is either reused from a
 * per-TileID pool or instantiated fresh, and the logic prefab is instantiated through a per-tile
 * GameObjectContext so its injections resolve against the chosen combat equipment. Create ends by
 * calling Reactivate, which needs the animator to be set already. Return sends the art back to the
 * pool and removes the tile component.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using Zenject;

public class MMMTile : Tile
{
    public CharacterController characterOwner;
    public Animator animator;
    /// <summary>
    /// The "Art" parent object built by SetupArt; Return moves it into the pool, so it must be set
    /// before a tile is returned.
    /// </summary>
    private GameObject ArtComp;
    /// <summary>
    /// Copied from MMMTileData by the factory; Reactivate uses each flag to give the tile one fresh
    /// lens in the matching manager.
    /// </summary>
    public bool hasDefaultTimerOnMatchLens;
    public bool hasDefaultTimerOnTapLens;

	public List<TileTags> TileTags = new List<TileTags>();
    public IEnumerable<TileTags> DefaultTileTags = new List<TileTags>();
    public LensManager<Lens> increasesTimerOnMatch = new LensManager<Lens>();
    public LensManager<Lens> increasesTimerOnTap = new LensManager<Lens>();

	public override void Reactivate()
    {
        base.Reactivate();

        // Each default tag is added directly, without the duplicate check AddTag makes, and tags
        // already in TileTags are kept.
        foreach (TileTags tileTag in DefaultTileTags) { TileTags.Add(tileTag); }
        // Clearing first means a reactivated tile holds only the lenses created below, rather than
        // gaining one more on each reactivation.
        ClearTimerLenses();
        if (hasDefaultTimerOnMatchLens)
        {
			increasesTimerOnMatch.CreateLens();
        }
        if (hasDefaultTimerOnTapLens)
        {
			increasesTimerOnTap.CreateLens();
        }
        animator.Play("Idle");
    }

	private void ClearTimerLenses()
	{
		// Finishes the last lens until the list is empty; the loop ends only if Finish takes the
		// lens out of the manager's Lenses list.
		IList<ILens> lenses = increasesTimerOnMatch.Lenses;
		while (lenses.Count > 0)
		{
			lenses[lenses.Count - 1].Finish();
		}

		lenses = increasesTimerOnTap.Lenses;
		while (lenses.Count > 0)
		{
			lenses[lenses.Count - 1].Finish();
		}
	}

	public override IEnumerator AnimateMatchTile(string animationTrigger, Deferred matchFinishedDeferred)
    {
        animator.SetTrigger(animationTrigger);
        // The deferred resolves after a fixed 0.3 seconds, not when the triggered animation ends,
        // so anything chained on it runs on that timer.
        yield return new WaitForSeconds(0.3f);
        matchFinishedDeferred.Resolve();
    }

	/// <summary>
	/// The check keeps TileTags free of duplicates added through this method.
	/// </summary>
	public void AddTag(TileTags tag)
	{
		if (!HasTag(tag))
		{
			TileTags.Add(tag);
		}
	}

	public void RemoveTag(TileTags tag)
	{
		if (HasTag(tag))
		{
			TileTags.Remove(tag);
		}
	}

	public bool HasTag(TileTags tag)
	{
		return TileTags.Contains(tag);
	}

	/// <summary>
	/// True when at least one of the given tags is on the tile; an empty sequence gives false.
	/// </summary>
	public bool HasTag(IEnumerable<TileTags> tags)
	{
		return TileTags.Intersect(tags).Any();
	}

    public bool IncreasesTimerOnMatch
    {
        get
        {
			// True while the match manager holds a lens, such as the one Reactivate creates when
			// hasDefaultTimerOnMatchLens is set.
			return LensUtilities.AnyLensesExist(increasesTimerOnMatch);
        }
    }

    public bool IncreasesTimerOnTap
    {
        get
        {
			return LensUtilities.AnyLensesExist(increasesTimerOnTap);
        }
    }

    public class MMMTileCreationFactory : IFactory<Transform, MMMTileCreationInformation, MMMTile>
    {
        [SwitchBladeInject]
        private IInstantiator instantiator;
        [Inject]
        private TileFactory tileFactory;
        [SwitchBladeInject]
        private DiContainer diContainer;
        [SwitchBladeInject]
        private CombatEquipmentInstance.CombatWeaponInstanceFactory combatEquipmentInstanceFactory;

        private GameObject tileCreationPoolContainer;

        /// <summary>
        /// Idle art objects keyed by TileID, filled by Return and taken front-first by SetupArt, so
        /// art is only reused for tiles with the same ID.
        /// </summary>
        Dictionary<TileID, List<GameObject>> pooledTileArt = new Dictionary<TileID, List<GameObject>>();

        public MMMTileCreationFactory()
        {
            tileCreationPoolContainer = new GameObject("TileArtPool");
        }

        public MMMTile Create(Transform parent, MMMTileCreationInformation tileCreationInformation)
        {
            // Create the tile
            MMMTile mmmTile = tileFactory.Create(parent, tileCreationInformation.tileData.TileID, tileCreationInformation.tileData.DefaultTileSettings, tileCreationInformation.size);
            mmmTile.DefaultTileTags = tileCreationInformation.tileData.DefaultTileTags;
            mmmTile.hasDefaultTimerOnMatchLens = tileCreationInformation.tileData.IncreasesTimerOnMatch;
            mmmTile.hasDefaultTimerOnTapLens = tileCreationInformation.tileData.IncreasesTimerOnTap;
            // Create the art
            GameObject artPrefab = SetupArt(tileCreationInformation, mmmTile);

			var artComponent = artPrefab;
            mmmTile.ArtComp = artComponent;
            // The animator is taken from the art's children and must exist, since Reactivate at
            // the end of Create plays its Idle state.
            mmmTile.animator = artComponent.GetComponentInChildren<Animator>();

            // Setting up the Logic holder object
            GameObject tileLogicChild = instantiator.CreateEmptyGameObject("Logic");
            tileLogicChild.transform.SetParent(mmmTile.transform);
            tileLogicChild.transform.localPosition = Vector3.zero;
            tileLogicChild.transform.localRotation = Quaternion.identity;
            tileLogicChild.transform.localScale = Vector3.one;

            // Create the context object
            GameObject logicContainer = instantiator.CreateEmptyGameObject("Logic");
            logicContainer.transform.SetParent(mmmTile.transform);
            var context = logicContainer.AddComponent<GameObjectContext>();
            // Adding installer
            CombatEquipmentInstance combatEquipmentInstance;
             // Equipment supplied in the creation information is used as given; otherwise the
             // factory makes a new instance for this tile.
             if(tileCreationInformation.combatEquipmentInstance != null)
            {
                combatEquipmentInstance = tileCreationInformation.combatEquipmentInstance;
            }
            else
            {
                combatEquipmentInstance = combatEquipmentInstanceFactory.Create();
            }
            AbilityLogicInstaller installer = new AbilityLogicInstaller(combatEquipmentInstance);
            // The installer is added before Construct so its bindings exist in the context
            // container that instantiates the logic prefab below.
            context.AddNormalInstaller(installer);
            context.Construct(diContainer);

            // Context.Container created logic
            GameObject tileLogic = context.Container.InstantiatePrefab(tileCreationInformation.tileData.TileLogic, tileLogicChild.transform);
            tileLogic.transform.localPosition = Vector3.zero;
            tileLogic.transform.localRotation = Quaternion.identity;
            tileLogic.transform.localScale = Vector3.one;

            mmmTile.gameObject.layer = LayerMask.NameToLayer("Tile");
            mmmTile.gameObject.InitializeChildren(false);
            // return tile
            mmmTile.Reactivate();
            return mmmTile;
        }


        private GameObject SetupArt(MMMTileCreationInformation tileCreationInformation, MMMTile tile)
        {
            GameObject artParent;
            // Reuses the oldest pooled art for this TileID when there is one; pooled art keeps the
            // Tile layers it got when first built.
            if(pooledTileArt.ContainsKey(tile.TileID) && pooledTileArt[tile.TileID].Count > 0)
            {
                artParent = pooledTileArt[tile.TileID][0];

                pooledTileArt[tile.TileID].RemoveAt(0);
                artParent.gameObject.ReinitializeChildren();
                artParent.transform.SetParent(tile.transform);
                artParent.transform.localPosition = Vector3.zero;
                artParent.transform.localRotation = Quaternion.identity;
                artParent.transform.localScale = Vector3.one;
                artParent.SetActive(true);
            }
            else
            {
                // Setting up parent
                artParent = instantiator.CreateEmptyGameObject("Art");
                artParent.transform.SetParent(tile.transform);
                artParent.transform.localPosition = Vector3.zero;
                artParent.transform.localRotation = Quaternion.identity;
                artParent.transform.localScale = Vector3.one;

                // Instantiating art
                GameObject newArt = instantiator.InstantiatePrefab(tileCreationInformation.tileData.TileArt);
                newArt.transform.SetParent(artParent.transform);
                newArt.transform.localPosition = Vector3.zero;
                newArt.layer = LayerMask.NameToLayer("Tile");
                // GetComponentsInChildren includes newArt's own transform, so each object it
                // returns, the root included, ends up on the Tile layer.
                foreach(Transform child in newArt.GetComponentsInChildren<Transform>())
                {
                    child.gameObject.layer = LayerMask.NameToLayer("Tile");
                }
            }

            return artParent;
        }

        public void Return(MMMTile mmmTile)
        {
            TileID id = mmmTile.TileID;
            // The pool list for an ID is created the first time a tile with that ID is returned.
            if(!pooledTileArt.ContainsKey(id))
            {
                pooledTileArt.Add(id, new List<GameObject>());
            }

            GameObject art = mmmTile.ArtComp;
            art.transform.parent = tileCreationPoolContainer.transform;
			art.gameObject.SetActive(false);

            pooledTileArt[id].Add(art);
            // Destroy is given the MMMTile component, so only that component is removed; its
            // GameObject stays, and the art already sits under the pool container.
            MonoBehaviour.Destroy(mmmTile);
        }
    }
}

public struct MMMTileCreationInformation
{
    public float size;
    public CharacterController owner;
    public CombatEquipmentInstance combatEquipmentInstance;
    public MMMTileData tileData;

    /// <summary>
    /// Owner and equipment default to null; a null equipment makes Create build a new instance from
    /// the combat equipment factory.
    /// </summary>
    public MMMTileCreationInformation(float size, MMMTileData tileData, CharacterController owner = null, CombatEquipmentInstance combatEquipmentInstance = null)
    {
        this.size = size;
        this.tileData = tileData;
        this.owner = owner;
        this.combatEquipmentInstance = combatEquipmentInstance;
    }
}

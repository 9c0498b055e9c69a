using System.Collections;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

namespace DALRARA.SwitchBlade.GameSystems.TileMatchingSystem
{
    public class Tile : MonoBehaviour, ITile
    {
        public event AdjacentMatchDelegate OnAdjacentMatchHandler;
        public event SelfMatchDelegate OnSelfMatchHandler;
        public event SelfPreMatchDelegate OnSelfPreMatchHandler;
        public event TileTappedDelegate OnTileTappedHandler;
        public event TileSpawnedDelegate OnTileSpawnHandler;

        private TileID tileID;
        private TileSettings settings = new TileSettings();
        private bool matching;

        private LensManager<Lens> movementLocks = new LensManager<Lens>();
        private LensManager<Lens> cascadeLocks = new LensManager<Lens>();
        private LensManager<Lens> matchLocks = new LensManager<Lens>();
        private LensManager<Lens> tapLocks = new LensManager<Lens>();

        public TileID TileID => tileID;
        public bool IsMatching => matching;

        public bool Movable => settings.Movable && !matching && !movementLocks.AnyLensesExist();
        public bool Cascadable => settings.Cascadable && !matching && !cascadeLocks.AnyLensesExist();
        public bool Matchable => settings.Matchable && !matching && !matchLocks.AnyLensesExist();
        public bool Tappable => settings.Tappable && !matching && !tapLocks.AnyLensesExist();

        public void Setup(TileID tileID, TileSettings tileSettings, float tileSize)
        {
            this.tileID = tileID;
            settings = tileSettings ?? new TileSettings();
            transform.localScale = new Vector3(tileSize, tileSize, 1);
        }

        public virtual void Reactivate()
        {
            matching = false;
            FinishAll(movementLocks);
            FinishAll(cascadeLocks);
            FinishAll(matchLocks);
            FinishAll(tapLocks);
        }

        private static void FinishAll(LensManager<Lens> manager)
        {
            while (manager.Lenses.Count > 0)
            {
                manager.Lenses[manager.Lenses.Count - 1].Finish();
            }
        }

        public Lens RequestLockMovementLens()
        {
            return movementLocks.CreateLens();
        }

        public Lens RequestLockCascadeLens()
        {
            return cascadeLocks.CreateLens();
        }

        public Lens RequestLockMatchLens()
        {
            return matchLocks.CreateLens();
        }

        public Lens RequestLockTapLens()
        {
            return tapLocks.CreateLens();
        }

        public void Spawned()
        {
            OnTileSpawnHandler?.Invoke(this);
        }

        public void Tap()
        {
            if (Tappable)
            {
                OnTileTappedHandler?.Invoke(this);
            }
        }

        public void AdjacentMatch()
        {
            OnAdjacentMatchHandler?.Invoke(this);
        }

        public void MatchTile(string animationTrigger = "Finish")
        {
            if (matching)
            {
                return;
            }
            matching = true;
            OnSelfPreMatchHandler?.Invoke(this);
            var matchFinished = new Deferred();
            matchFinished.Done(() => OnSelfMatchHandler?.Invoke(this));
            if (isActiveAndEnabled)
            {
                StartCoroutine(AnimateMatchTile(animationTrigger, matchFinished));
            }
            else
            {
                matchFinished.Resolve();
            }
        }

        public virtual IEnumerator AnimateMatchTile(string animationTrigger, Deferred matchFinishedDeferred)
        {
            yield return null;
            matchFinishedDeferred.Resolve();
        }
    }
}

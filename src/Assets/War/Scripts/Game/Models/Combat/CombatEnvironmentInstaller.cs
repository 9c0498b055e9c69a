/*
 * Binds the inspector-assigned camera controller and match environment as single instances for
 * their interfaces, which is where CombatEnvironmentFacade's injected properties get them. A
 * nested factory loads an encounter's environment prefab, instantiates it through the injector,
 * statically batches its children and attaches it under a given parent.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class CombatEnvironmentInstaller : MonoInstaller
{
    #region Inspector Members

    [SerializeField]
    CombatEnvironmentCameraController combatEnvironmentCameraController;

    [SerializeField]
    MatchEnvironment matchEnvironment;

    #endregion Inspector Members

    public override void InstallBindings()
    {
        Container.Bind<ICombatEnvironmentCameraController>()
                 .FromInstance(combatEnvironmentCameraController)
                 .AsSingle();

        Container.Bind<IMatchEnvironment>()
                 .FromInstance(matchEnvironment)
                 .AsSingle();
    }

    /// <summary>
    /// The prefab is instantiated through IInstantiator so that its components receive injection.
    /// </summary>
    public class CombatEnvironmentFactory : IFactory<Transform, IEncounterEnvironment, CombatEnvironmentFacade>
    {
        [Inject]
        private DiContainer container;

        [Inject]
        private IInstantiator instantiator;

        [Inject]
        private IAssetRetrievalService assetRetrievalService;

        public CombatEnvironmentFacade Create(Transform parentTransform, IEncounterEnvironment encounterEnvironment)
        {
            var prefab = assetRetrievalService.LoadAssetFromWeakReference<GameObject>(encounterEnvironment.EnvironmentPrefabWeakReference);
            var combatEnvironmentFacade = instantiator.InstantiatePrefabForComponent<CombatEnvironmentFacade>(prefab);

            var objectsToCombine = new List<GameObject>();
            // Enumerating a Transform yields only its direct children. Children that carry
            // DoNotStaticallyBatch are left out, and deeper descendants are not added on their
            // own.
            foreach (Transform transform in combatEnvironmentFacade.transform)
            {
                if (transform.GetComponent<DoNotStaticallyBatch>() == null)
                    objectsToCombine.Add(transform.gameObject);
            }

            // Combining with the facade's object as the root lets that root move afterwards, which
            // the reparenting and reset below depend on.
            StaticBatchingUtility.Combine(objectsToCombine.ToArray(), combatEnvironmentFacade.gameObject);

            combatEnvironmentFacade.transform.SetParent(parentTransform);

            // Places the environment at the parent's origin with no rotation of its own.
            combatEnvironmentFacade.transform.localPosition = Vector3.zero;
            combatEnvironmentFacade.transform.localRotation = Quaternion.identity;

            return combatEnvironmentFacade;
        }
    }
}

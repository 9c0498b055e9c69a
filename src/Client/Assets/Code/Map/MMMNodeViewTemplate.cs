/*
 * Generic base for node views, where TView is the concrete view itself, so the nested Factory
 * returns the concrete type. The factory keeps views in a PoolingService. Create claims a view,
 * parents it and configures it with a node. ReturnToPool calls Cleanup before releasing the view,
 * so a reused view is set up again through Configure.
 */
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using Zenject;

public abstract class MMMNodeViewTemplate<TNode, TView> : MMMNodeView
    where TNode : MMMMapNode
    where TView : MMMNodeViewTemplate<TNode, TView>
{
    public virtual void Configure(TNode node)
    {
        Setup(node);
    }

    public class Factory : IFactory<TNode, Transform, TView>
    {
        private IInstantiator instantiator;
        private PoolingService pool;

        private Transform poolRoot;
        private GameObject template;

        public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot, GameObject template)
        {
            this.instantiator = instantiator;
            this.pool = pool;

            this.poolRoot = poolRoot;
            this.template = template;

            // Fifteen views are built when the factory is constructed, so the first Create calls
            // can claim existing instances.
            pool.Warm(Instantiate, 15);
        }

        public TView Create(TNode node, Transform inParent)
        {
            TView view = pool.Claim(Instantiate, poolRoot, Vector3.zero);
            // Passing false keeps local rather than world position when moving from poolRoot, and
            // scale is reset because reparenting can change it.
            view.transform.SetParent(inParent, false);
            view.transform.localScale = Vector3.one;
            view.Configure(node);

            return view;
        }

        public void ReturnToPool(TView view)
        {
            view.Cleanup();
            pool.Release(view);
        }
        
        private TView Instantiate()
        {
            TView view = instantiator.InstantiatePrefabForComponent<TView>(template);
            return view;
        }
    }
}

/*
 * Shows a row of breadcrumb badges, one per listener, each with its avatar and hidden unless its
 * listener's count is above zero. Configure resizes the badge list to the listener count by
 * cloning or destroying badges, pairs badges with listeners by index, and subscribes to every
 * count so that any change refreshes all badges. Panels come from a pool through the nested
 * Factory, and ReturnToPool unsubscribes, clears the badges and hands the panel back.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using Zenject;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;

public class BreadcrumbPanel : SwitchBladeInitializableBehaviour
{
    public RectTransform BadgeHolder;
    public BreadcrumbComp BreadcrumbComp; 

    PoolingService pool;
    /// <summary>
    /// Index-aligned with listeners; index 0 is the serialized template badge, which the trimming
    /// loop never removes.
    /// </summary>
    List<BreadcrumbComp> activeBreadcrumbs;
    List<BreadcrumbListener> listeners;

    [SwitchBladeInject]
    IInstantiator instantiator;

    protected override void Initialized()
    {
        activeBreadcrumbs = new List<BreadcrumbComp>();
        activeBreadcrumbs.Add(BreadcrumbComp);
    }

    public void Configure(List<BreadcrumbListener> listeners)
    {
        // Runs first so the list built in Initialized exists before it is resized.
        Initialize();

        this.listeners = listeners;
        // Trims from the end but keeps at least one badge as the clone source, e.g. 3 badges and 1
        // listener leaves only badge 0.
        while (listeners.Count < activeBreadcrumbs.Count && activeBreadcrumbs.Count > 1)
        {
            var toDestroy = activeBreadcrumbs[activeBreadcrumbs.Count - 1];
            activeBreadcrumbs.Remove(toDestroy);
            toDestroy.gameObject.GameplayDestroy();
        }
        while (listeners.Count > activeBreadcrumbs.Count)
        {
            // Clones badge 0 under BadgeHolder, so 1 badge and 3 listeners adds two copies.
            var newComp = instantiator.InstantiatePrefabForComponent<BreadcrumbComp>(activeBreadcrumbs[0], BadgeHolder);
            activeBreadcrumbs.Add(newComp);
        }

        for (var i = 0; i < listeners.Count; i++)
        {
            var currentListener = listeners[i];
            var currentComp = activeBreadcrumbs[i];
            currentComp.Configure(currentListener.Avatar);

            currentListener.NewCount.OnValueChanged += UpdateComps;

            UpdateComp(currentListener, currentComp);
        }
    }

    private void UpdateComps()
    {
        for (var i = 0; i < listeners.Count; i++)
        {
            var currentListener = listeners[i];
            var currentComp = activeBreadcrumbs[i];

            UpdateComp(currentListener, currentComp);
        }
    }

    private void UpdateComp(BreadcrumbListener listener, BreadcrumbComp comp)
    {
        var newCount = listener.NewCount.Current;
        // A count of zero or below hides the badge instead of showing a number.
        if (newCount > 0)
        {
            comp.gameObject.SetActive(true);
            comp.UpdateCount(newCount);
        }
        else
        {
            comp.gameObject.SetActive(false);
        }
    }

    public void ReturnToPool()
    {
        // Clear them all, just to be safe
        for (var i = 0; i < listeners.Count; i++)
        {
			listeners[i].NewCount.OnValueChanged -= UpdateComps;
        }
        foreach (var item in activeBreadcrumbs)
        {
            item.Clear();
        }
        pool.Release(this);
    }

    public class Factory : IFactory<RectTransform, List<BreadcrumbListener>, BreadcrumbPanel>
    {
        IInstantiator instantiator;
        PoolingService pool;
        Transform poolRoot;

        public Factory(PoolingService pool, IInstantiator instantiator, Transform poolRoot)
        {
            this.pool = pool;
            this.instantiator = instantiator;
            this.poolRoot = poolRoot;
            // Fills the pool up front with panels built by Instantiate.
            this.pool.Warm(Instantiate);
        }

        BreadcrumbPanel Instantiate()
        {
            var comp = instantiator.InstantiatePrefabResourceForComponent<BreadcrumbPanel>("Prefabs/UI/BreadcrumbPanel");
            // Each panel keeps the pool so ReturnToPool can release it.
            comp.pool = pool;
            return comp;
        }

        public BreadcrumbPanel Create(RectTransform parent, List<BreadcrumbListener> listeners)
        {
            var newPanel = pool.Claim(Instantiate, poolRoot);
            // Reparents without keeping world position and resets scale to one before the badges
            // are configured.
            newPanel.transform.SetParent(parent, false);
            newPanel.transform.localScale = Vector3.one;
            newPanel.Configure(listeners);
            return newPanel;
        }
    }
}

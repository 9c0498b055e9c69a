/*
 * Pooled layout slot for one entry of the battle ability queue. The nested Factory claims a slot
 * from PoolingService, parents it under the queue container and sets its sibling index, mirrored
 * from the end for the right side. Configure then pairs the slot with an AbilityQueueVisual,
 * parented one level higher, which follows the slot's position. Expected order: Create, then
 * UpdatePosition or UpdateMax while in use, then ReturnToPool, which sends the visual out and
 * releases the slot.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using Zenject;

public class AbilityQueuePlacement : MonoBehaviour
{
    public class Factory : IFactory<QueueSegmentVisualInstance, bool, int, Transform, AbilityQueuePlacement>
    {
        private readonly PoolingService pool;
        private readonly IInstantiator instantiator;
        private readonly Transform poolRoot;
        private GameObject template;
        
        public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot)
        {
            this.instantiator = instantiator;
            this.pool = pool;
            this.poolRoot = poolRoot;

            // Ten slots are created up front, when the factory is constructed.
            pool.Warm(Instantiate, 10);
        }
        
        public AbilityQueuePlacement Create(QueueSegmentVisualInstance instance, bool isRightSide, int siblingIndex, Transform parent)
        {
            var output = pool.Claim(Instantiate, poolRoot);
             // This is computed before SetParent, so childCount does not yet include the new slot.
             // With 3 children and siblingIndex 0 the result is 3, the last position once the slot
             // is added; siblingIndex 5 clamps to 0. The same value is also passed to Configure as
             // the visual's sorting index on either side.
             var siblingIndexFromEnd = Mathf.Max(0, parent.childCount - siblingIndex);
        
             output.transform.SetParent(parent);
             
             if (isRightSide)
             {
                output.transform.SetSiblingIndex(siblingIndexFromEnd);
             }
             else
             {
                 output.transform.SetSiblingIndex(siblingIndex);
             }
             
             output.transform.localPosition = Vector3.zero;
             output.transform.localScale = Vector3.one;
             // The instance is stored inside Configure, not here.
             output.Configure(instance, siblingIndexFromEnd, isRightSide);
             return output;
        }

        public AbilityQueuePlacement Instantiate()
        {
            if (template == null)
            {
                // The template is found once, as the first placement in the BattleHUD prefab, and
                // cached. Clones go through the instantiator so their injected fields are filled.
                var prefab = Resources.Load<GameObject>("Prefabs/UI/BattleHUD");
                template = prefab.GetComponentInChildren<AbilityQueuePlacement>().gameObject;
            }
            
            var output = instantiator.InstantiatePrefabForComponent<AbilityQueuePlacement>(template);
            return output;
        }
    }
    
    [SerializeField]
    private RectTransform rectTransform;

    public RectTransform RectTransform => rectTransform;
    
    public QueueSegmentVisualInstance Instance => instance;

    [SwitchBladeInject]
    private PoolingService pool;
    
    [SwitchBladeInject]
    private AbilityQueueVisual.Factory visualFactory;

    private AbilityQueueVisual visual;

    private QueueSegmentVisualInstance instance;
    
    // Configures underlying ability queue visual
    public void Configure(QueueSegmentVisualInstance instance, int sortingIndex, bool isRightSide)
    {
        visual = visualFactory.Create(this);
        visual.SetSide(isRightSide);
        // The visual is placed under the slot's grandparent rather than under the slot, and is
        // moved to the slot's world position instead of inheriting it.
        visual.transform.SetParent(transform.parent.parent);
        visual.transform.SetSiblingIndex(sortingIndex);
        visual.transform.localScale = Vector3.one;
        visual.transform.position = transform.position;
        visual.AnimateIn();

        // Setting this after AnimateIn works because AnimateInAnimation reads placement.Instance
        // only after yielding a frame.
        this.instance = instance;
    }

    public void UpdateMax(bool setTo)
    {
        visual.SetMax(setTo);
    }

    // Updates the background visual underneath the ability queue visual. Useful for when the UI transforms.
    public void UpdatePosition()
    {
        if (visual != null)
        {
            visual.UpdatePosition();
        }
    }
    
    // Returns the background image underneath the ability queue visual
    // and returns the placement to the pool.
    public void ReturnToPool()
    {
        if (visual != null)
        {
            visual.AnimateOutAndReturnToPool();
            // Clearing the field makes later UpdatePosition calls skip the visual, which now
            // finishes its out animation and releases itself.
            visual = null;
        }

        instance = null;
        
        pool.Release(this);
    }
}

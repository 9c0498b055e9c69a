/*
 * Pooled icon that animates in and out for one queue placement and eases toward that placement's
 * position. Its Animator uses the states AbilityQueueVisualOut and AbilityQueueVisualIdle and the
 * bools Active, Right and Max. There are two coroutine slots: activeAnimation for the in and out
 * animation, and motionAnimation for following the placement. The out animation releases the icon
 * to the pool once the animator reaches the out state.
 */
using System.Collections;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AbilityQueueVisual : SwitchBladeInitializableBehaviour
{
    public class Factory : IFactory<AbilityQueuePlacement, AbilityQueueVisual>
    {
        private readonly PoolingService pool;
        private Transform poolRoot;
        private readonly IInstantiator instantiator;
        private GameObject template;
        
        public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot)
        {
            this.instantiator = instantiator;
            this.pool = pool;
            this.poolRoot = poolRoot;
            pool.Warm(Instantiate, 10);
        }

        public AbilityQueueVisual Create(AbilityQueuePlacement placement)
        {
            // The placement is set on every claim, because a pooled icon may have served another
            // placement before.
            var output = pool.Claim(Instantiate, poolRoot);
            output.placement = placement;
            return output;
        }
        
        public AbilityQueueVisual Instantiate()
        {
            if (template == null)
            {
                var prefab = Resources.Load<GameObject>("Prefabs/UI/BattleHUD");
                template = prefab.GetComponentInChildren<AbilityQueueVisual>().gameObject;
            }
            
            var output = instantiator.InstantiatePrefabForComponent<AbilityQueueVisual>(template);
            return output;
        }
    }

    private AbilityQueuePlacement placement;
    
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private Image image;

    [SwitchBladeInject]
    private PoolingService pool;

    /// <summary>
    /// activeAnimation runs the in or out animation and motionAnimation runs the follow. Each holds
    /// at most one running coroutine.
    /// </summary>
    private Coroutine activeAnimation, motionAnimation;
    
    public void AnimateIn()
    {
        activeAnimation = StartCoroutine(AnimateInAnimation());
    }

    private IEnumerator AnimateInAnimation()
    {
        // Starting from the out state means a reused icon always animates in from hidden. The
        // one-frame wait lets Configure finish before Instance is read.
        animator.Play("AbilityQueueVisualOut");
        yield return null;

        image.sprite = placement.Instance.QueueSegmentVisual.Sprite;
        animator.SetBool("Active", true);
        transform.position = placement.transform.position;

        // This loops until the animator has settled in the idle state. While it plays, the icon
        // starts following if the placement is more than 0.01 units away.
        while (animator.IsInTransition(0) || !animator.GetCurrentAnimatorStateInfo(0).IsName("AbilityQueueVisualIdle"))
        {
            if (Vector3.Distance(transform.position, placement.transform.position) > 0.01f)
            {
                UpdatePosition();
            }
            
            yield return null;
        }

        activeAnimation = null;
    }

    public void SetSide(bool isRightSide)
    {
        animator.SetBool("Right", isRightSide);
    }

    public void SetMax(bool setTo)
    {
        animator.SetBool("Max", setTo);
    }

    public void AnimateOutAndReturnToPool()
    {
        if (activeAnimation != null)
        {
            // activeAnimation is not cleared here because it is reassigned to the out animation
            // below.
            StopCoroutine(activeAnimation);
        }

        if (motionAnimation != null)
        {
            // Stopping the follow keeps it from moving the icon while it animates out.
            StopCoroutine(motionAnimation);
            motionAnimation = null;
        }
        
        activeAnimation = StartCoroutine(AnimateOutAnimation());
    }

    public void UpdatePosition()
    {
        // Only one follow runs at a time. A repeated request is ignored, but the running follow
        // re-reads the placement's position every frame, so it still ends at the latest target.
        if (motionAnimation != null)
        {
            return;
        }

        motionAnimation = StartCoroutine(UpdatePositionAnimation());
    }

    private IEnumerator UpdatePositionAnimation()
    {
        yield return null;

        var velo = Vector3.zero;
        while (Vector3.Distance(transform.position, placement.transform.position) > 0.01f)
        {
            // SmoothDamp with a 0.05 second smooth time approaches the target. The loop stops
            // within 0.01 units and then snaps exactly into place.
            transform.position = Vector3.SmoothDamp(transform.position, placement.transform.position, ref velo, .05f);
            yield return null;
        }

        transform.position = placement.transform.position;

        motionAnimation = null;
    }

    private IEnumerator AnimateOutAnimation()
    {
        animator.SetBool("Active", false);
        
        while (animator.IsInTransition(0) || !animator.GetCurrentAnimatorStateInfo(0).IsName("AbilityQueueVisualOut"))
        {
            yield return null;
        }

        // The icon is released only once the out state is reached, so it is never pooled while
        // still visible.
        ReturnToPool();
        
        activeAnimation = null;
    }

    public void ReturnToPool()
    {
        pool.Release(this);
    }
}

/*
 * Provides a pooled shop entry button with a regular and a highlighted variant; it shows a name, a
 * cost, a description and an avatar, and runs a callback when clicked. The nested Factory loads
 * both prefabs from the ShopPanelFlow resource and warms a pool for each. Its Create method claims
 * from the pool that matches Config.IsHighlighted, links the shop panel and calls Configure.
 * ShowSelf and HideSelf drive the Animator in coroutines and resolve a promise once the idle or
 * off state is reached. Finish wipes the button and releases it, and it must run before the
 * instance is claimed again.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;


public class ShopPurchasableButton : SwitchBladeInitializableBehaviour, IShopPurchasableButton
{
    /// <summary>
    /// Holds the display data and the click callback for one entry. IsHighlighted only picks which
    /// prefab and pool the Factory uses.
    /// </summary>
    public class Config
    {
        public string LocalizedName;
        public string LocalizedCost;
        public string LocalizedDescription;

        public IAvatarLocator AvatarLocator;

        public Action OnClicked;

        public bool IsHighlighted;
    }

    public class Factory
    {
        private IInstantiator instantiator;
        private PoolingService pool;
        private Transform poolRoot;
        private ShopPurchasableButton regular;
        private ShopPurchasableButton highlighted;

        /// <summary>
        /// Both prefab references come from the same ShopPanelFlow resource. Each variant is warmed
        /// under its own PoolIdentifier, 15 regular and 1 highlighted, so the two kinds are claimed
        /// separately.
        /// </summary>
        public Factory(IInstantiator instantiator, PoolingService pool, Transform poolRoot)
        {
            regular = Resources.Load<ShopPanelFlow>("Prefabs/UI/ShopPanelFlow").ShopPurchasableButton;
            highlighted = Resources.Load<ShopPanelFlow>("Prefabs/UI/ShopPanelFlow").ShopPurchasableHighlightedButton;

            this.instantiator = instantiator;
            this.pool = pool;
            this.poolRoot = poolRoot;
            this.pool.Warm<ShopPurchasableButton>(Instantiate, 15, regular.PoolIdentifier);
            this.pool.Warm<ShopPurchasableButton>(InstantiateHighlighted, 1, highlighted.PoolIdentifier);
        }

        public ShopPurchasableButton Create(Config config, ShopPanelFlow shopPanel)
        {
            ShopPurchasableButton newButton;
            if (config.IsHighlighted)
            {
                newButton = pool.Claim<ShopPurchasableButton>(InstantiateHighlighted, poolRoot, Vector3.zero, highlighted.PoolIdentifier);
            }
            else
            {
                newButton = pool.Claim<ShopPurchasableButton>(Instantiate, poolRoot, Vector3.zero, regular.PoolIdentifier);
            }
            newButton.shopPanel = shopPanel;
            newButton.Configure(config, 0f);

            return newButton;
        }

        /// <summary>
        /// New instances are wiped with CleanButton so they enter the pool blank, with the Animator
        /// in its Off state.
        /// </summary>
        private ShopPurchasableButton Instantiate()
        {
            ShopPurchasableButton make = instantiator.InstantiatePrefabForComponent<ShopPurchasableButton>(regular);
            make.CleanButton();
            return make;
        }

        private ShopPurchasableButton InstantiateHighlighted()
        {
            ShopPurchasableButton make = instantiator.InstantiatePrefabForComponent<ShopPurchasableButton>(highlighted);
            make.CleanButton();
            return make;
        }
    }

    [SerializeField] 
    private string PoolId;

    public RectTransform PurchaseAvatarSlot;
    public TextMeshProUGUI PurchasableTitleText;
    public TextMeshProUGUI PurchasableDescriptionText;
    public TextMeshProUGUI PurchasablePriceText;
    public Button Button;
    public Animator Animator;

    [SwitchBladeInject]
    private PoolingService pool;
    [SwitchBladeInject]
    private FillableSlotAvatarSprite.Factory avatarFactory;
    private IFillableSlotAvatar slotAvatar;

    private ShopPanelFlow shopPanel;

    /// <summary>
    /// An empty or missing PoolId is handed to the pool as null rather than as an empty string.
    /// </summary>
    public object PoolIdentifier
    {
        get
        {
            return !string.IsNullOrEmpty(PoolId) ? PoolId : null;
        }
    }

    public RectTransform RectTransform
    {
        get
        {
            return GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// Each call adds one more click listener, and listeners are removed only in CleanButton.
    /// Configure must therefore follow creation or Finish, or OnClicked runs once per extra call.
    /// OnClicked must be non-null by the time of a click.
    /// </summary>
    public void Configure(Config config, float withDelay = 0f)
    {
        slotAvatar = avatarFactory.Create(config.AvatarLocator, PurchaseAvatarSlot);

        PurchasableTitleText.text = config.LocalizedName;
        PurchasableDescriptionText.text = config.LocalizedDescription;
        PurchasablePriceText.text = config.LocalizedCost;

        Button.onClick.AddListener(delegate
        {
            config.OnClicked.Invoke();
        });
    }

    public IPromise ShowSelf(bool immediate = false)
    {
        Deferred deferred = new Deferred();
        StartCoroutine(AnimationEnter(deferred, immediate));
        return deferred;
    }

    /// <summary>
    /// With immediate set, Idle is played directly, and the promise resolves before ShowSelf
    /// returns because a started coroutine runs up to its first yield. Otherwise it polls each
    /// frame until layer 0 is in Idle and not in a transition.
    /// </summary>
    private IEnumerator AnimationEnter(Deferred toResolve, bool immediate)
    {
        Animator.SetBool("Active", true);

        if (immediate)
        {
            Animator.Play("ShopPurchasableButtonIdle");
        }
        else
        {
            while (!Animator.GetCurrentAnimatorStateInfo(0).IsName("ShopPurchasableButtonIdle") || Animator.IsInTransition(0))
            {
                yield return null;
            }
        }
        toResolve.Resolve();
    }

    /// <summary>
    /// Cleaning comes first so the pooled instance keeps no avatar, text or listener from this
    /// entry.
    /// </summary>
    public void Finish()
    {
        CleanButton();
        pool.Release<ShopPurchasableButton>(this, PoolIdentifier);
    }

    /// <summary>
    /// Stopping the coroutines leaves any pending ShowSelf or HideSelf promise unresolved, so
    /// callers awaiting one need the object to stay enabled.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
    }

    public IPromise HideSelf()
    {
        Deferred deferred = new Deferred();
        StartCoroutine(AnimationExit(deferred));
        return deferred;
    }

    private IEnumerator AnimationExit(Deferred toResolve = null)
    {
        Animator.SetBool("Active", false);

        while (!Animator.GetCurrentAnimatorStateInfo(0).IsName("ShopPurchasableButtonOff") || Animator.IsInTransition(0))
        {
            yield return null;
        }

        if (toResolve != null)
        {
            toResolve.Resolve();
        }
    }

    private void CleanButton()
    {
        // The avatar goes back to its own pool and the field is nulled, so a later clean does not
        // return it a second time.
        if (slotAvatar != null)
        {
            slotAvatar.ReturnToPool();
            slotAvatar = null;
        }

        PurchasableTitleText.text = string.Empty;
        PurchasableDescriptionText.text = string.Empty;
        PurchasablePriceText.text = string.Empty;

        Animator.Play("ShopPurchasableButtonOff", 0);

        Button.onClick.RemoveAllListeners();
    }
}

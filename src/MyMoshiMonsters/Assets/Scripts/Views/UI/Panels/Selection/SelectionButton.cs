/*
 * Drives one pooled button in the selection list. It shows an element's avatar and info view,
 * tracks equipped and selected state through the animator, darkens its avatar, and shows a
 * pointing finger while highlighted. Configure starts with CleanButton, which releases the avatar,
 * info view, lenses, listener, finger and highlight subscription, so a claimed button never
 * carries its previous element. Because CleanButton drops the highlight, ConfigureHighlight has to
 * be called after Configure. In darkenLenses the lens with the highest Priority wins, and its
 * Value sets the avatar tint and is raised through OnEquipStateChange.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using System.Collections.Generic;
using Zenject;

public class SelectionButton : SwitchBladeInitializableBehaviour, IStarTierProvider, ISelectableElementProvider
{
	public Button Button;
	public RectTransform SpriteArtArea;

	FillableSlotAvatarSprite currentAvatar;
	public Animator Animator;
	public GameObject NewComp;
	public Image equippedComp;
	public RectTransform SelectionButtonInfoArea;

	ISelectionButtonInfo currentInfo;

    [SwitchBladeInject] PoolingService pool;
	[SwitchBladeInject] SelectableElementAssetService prefabService;
	ISelectableElement referenceElement;

	UnityEngine.Events.UnityAction listener;

	PriorityFloatLens equippedLens;
	PriorityFloatLens invalidEquipLens;

	readonly LensManager<PriorityFloatLens> darkenLenses = new LensManager<PriorityFloatLens>();

	[SwitchBladeInject] PointyFinger.Factory pointyFingerFactory;
	PointyFinger pointyFinger;

	CanvasCameraDepthHandler depthHandler;

	Canvas canvas;

	[SwitchBladeInject] MMMLocalizationHelper localizationHelper;

	public event Action<int> OnTierUpdate = delegate {};
	public event Action<float> OnEquipStateChange = delegate {};
	public event Action<ISelectableElement> OnElementUpdate = delegate {};

	IObservableValue<bool> isHighlight;
	bool isSelected;
	bool isMoving;

	public ISelectableElement ReferenceElement
	{ get { return referenceElement; }  }

	/// <summary>
	/// Reports 0 while no element is attached, for example after CleanButton.
	/// </summary>
	public int Current
	{
		get
		{
			if (referenceElement == null)
			{
				return 0;
			}
			return referenceElement.StarRating;
		}
	}

	public IObservableValue<bool> IsHighlight
	{	get { return isHighlight; }	}

	public void Configure(ISelectableElement withElement, CanvasCameraDepthHandler depthHandler, bool isValidToEquip)
	{
		CleanButton();

		this.canvas = depthHandler.Canvas;
		this.depthHandler = depthHandler;

		gameObject.name = localizationHelper.GetLocalizedString(withElement.LocalizationID + "_name", LocalizedTextCategory.content.ToString());

		referenceElement = withElement;
		// Raised before the avatar and info view exist, so handlers see the element but not its
		// views.
		OnElementUpdate (referenceElement);

		//Create Container
		currentAvatar = (FillableSlotAvatarSprite)prefabService.CreateAvatar(referenceElement, SpriteArtArea);
		currentInfo = prefabService.CreateSelectionButtonInfo(referenceElement, SelectionButtonInfoArea);		

		Animator.Play("SelectionButtonEquippedInactive", 0);
		NewComp.SetActive(withElement.IsNew);
		UpdateEquippedStatus();

		OnTierUpdate(Current);

		UpdatePointyFinger();

		this.equippedComp.sprite = Resources.Load<Sprite> (withElement.SelectionButtonSelected);

		// Invalid buttons get a separate lens with its own values, finished in CleanButton along
		// with the equipped lens.
		if (!isValidToEquip) 
		{
			invalidEquipLens = darkenLenses.CreateLens ();
			invalidEquipLens.LoadLens (0, 0.25f);
			UpdateDarkenState ();
			invalidEquipLens.Always (() => 
				{
					UpdateDarkenState ();
				});
		}
	}

	public void AddListener(UnityEngine.Events.UnityAction listener)
	{
		// Only one click listener is kept: the previous one is removed before the new one is
		// added.
		if (this.listener != null)
		{
			Button.onClick.RemoveListener(this.listener);
		}
		this.listener = listener;

		Button.onClick.AddListener(this.listener);
	}

	public void ReturnToPool()
	{
		CleanButton();
        // Released without a key, so buttons return to the default pool they were claimed from.
        pool.Release(this);
	}

	void CleanButton()
	{
		gameObject.name = "SelectionButton";

		referenceElement = null;
		canvas = null;

		if (isHighlight != null) {
			isHighlight.OnValueChanged -= UpdatePointyFinger;
			isHighlight = null;
		}

		if (listener != null)
		{
			Button.onClick.RemoveListener(listener);
			listener = null;
		}

		if (pointyFinger != null)
		{
			pointyFinger.EndPointyFinger ();
			pointyFinger = null;
		}

		if (equippedLens != null)
		{
			equippedLens.Finish ();
			equippedLens = null;
		}

		if (invalidEquipLens != null)
		{
			invalidEquipLens.Finish ();
			invalidEquipLens = null;
		}

		if (currentAvatar != null)
		{
			currentAvatar.ReturnToPool();
			currentAvatar = null;
		}

		if (currentInfo != null)
		{
			currentInfo.ReturnToPool();
			currentInfo = null;
		}
	}

	void UpdatePointyFinger()
	{
		if ((isHighlight != null) && isHighlight.Current)
		{
			// The third ancestor bounds the visible list. Unity gives world corners as
			// bottom-left, top-left, top-right, bottom-right, so corners[0].y and corners[1].y are
			// its bottom and top.
			var parent = transform.parent.parent.parent.GetComponent<RectTransform>();
			Vector3[] corners = new Vector3[4];
			parent.GetWorldCorners(corners);

			// Example: with the ancestor spanning y 100 to 500, a button at y 520 is outside and
			// any finger is ended, while at y 300 the finger may be shown.
			bool isRightPosition = (transform.position.y > corners [0].y) && (transform.position.y < corners [1].y);
			if (!isSelected && ! isMoving && isRightPosition) {
				// Created only once while the conditions hold, one layer above the depth handler's
				// layer, so repeated updates do not stack fingers.
				if (pointyFinger == null) {
					pointyFinger = pointyFingerFactory.Create(
						canvas.worldCamera, SpriteArtArea,
						depthHandler.Layer + 1);
				}
			} else {
				if (pointyFinger != null) {
					pointyFinger.EndPointyFinger ();
					pointyFinger = null;
				}
			}

		}
		else
		{
			if (pointyFinger != null)
			{
				pointyFinger.EndPointyFinger ();
				pointyFinger = null;
			}
		}
	}

	public void UpdateEquippedStatus()
	{
		// The equipped lens is created on the first in-use update and finished when the element
		// stops being in use. Repeated calls while in use keep the one lens.
		if (referenceElement.InUse)
		{
			if (equippedLens == null)
			{
				equippedLens = darkenLenses.CreateLens();
				equippedLens.LoadLens(0, 0.7f);
				UpdateDarkenState();

				equippedLens.Always(
					() => {
						UpdateDarkenState();
					}
					);
			}
		}
		else
		{
			if (equippedLens != null)
			{
				equippedLens.Finish();
				equippedLens = null;
			}
		}

		Animator.SetBool("Equipped", referenceElement.InUse);
	}

	public void UpdateDarkenState()
	{
		Color darkness = Color.white;
		float severity = 1;

		if (darkenLenses.AnyLensesExist())
		{
			PriorityFloatLens winningLens = null;
			IList<PriorityFloatLens> lenses = darkenLenses.TypedLenses;
			// A tie keeps the earlier lens, because the comparison is strict.
			foreach (var lens in lenses)
			{
				if ((winningLens == null) || (winningLens.Priority < lens.Priority))
				{
					winningLens = lens;
				}
			}

			severity = winningLens.Value;
			// Example: a winning Value of 0.7 tints the avatar to Color(0.7, 0.7, 0.7). With no
			// lenses the tint stays white and severity is 1.
			darkness = new Color(severity, severity, severity);
		}

		currentAvatar.SetSpriteColor(darkness);
		OnEquipStateChange(severity);
	}

	public void SetSelected(bool setTo)
	{
		isSelected = setTo;
		Animator.SetBool("Selected", isSelected);
		UpdatePointyFinger();

		// Selecting a new element marks it old and hides the new badge; deselecting never brings
		// the badge back.
		if (isSelected && referenceElement.IsNew)
		{
			referenceElement.FlagAsOld();
			NewComp.SetActive(referenceElement.IsNew);
		}
	}

	public void UpdateCachedMoving(bool setTo)
	{
		isMoving = setTo;
		UpdatePointyFinger();
	}

	public void ConfigureHighlight(IObservableValue<bool> toObservable)
	{
		// The old observable is unsubscribed before the swap. A null observable is allowed and
		// ends any finger.
		if (isHighlight != null) {
			isHighlight.OnValueChanged -= UpdatePointyFinger;
		}
		isHighlight = toObservable;

		UpdatePointyFinger();

		if (isHighlight != null) {
			isHighlight.OnValueChanged += UpdatePointyFinger;
		}
	}

    // Create pool of SelectionButtons
	public class Factory : IFactory<ISelectableElement, CanvasCameraDepthHandler, bool, SelectionButton>
	{
		private IInstantiator instantiator;
		private PoolingService pool;
		private Transform poolRoot;
		private GameObject template;

		public Factory(PoolingService pool, IInstantiator instantiator, Transform test)
		{
			this.pool = pool;
			this.instantiator = instantiator;
			this.poolRoot = test;
			pool.Warm(this.Instantiate, 30);
		}

		public SelectionButton Create(ISelectableElement withElement, CanvasCameraDepthHandler depthHandler, bool isValidToEquip)
		{
			SelectionButton o = pool.Claim(this.Instantiate, poolRoot, Vector3.zero); // Spawn SelectionButton from pool
			o.Configure(withElement, depthHandler, isValidToEquip);
			return o;
		}

		private SelectionButton Instantiate()
		{
            // The template is the first SelectionButton found inside the SelectionPanel prefab,
            // loaded once and cached for later instances.
            if (template == null)
            {
                SelectionButton eh = Resources.Load<GameObject>("Prefabs/UI/SelectionPanel").GetComponentInChildren<SelectionButton>();
                template = eh.gameObject;
            }

            SelectionButton o = this.instantiator.InstantiatePrefabForComponent<SelectionButton>(template);
            // Puts the fresh copy in the same cleared state that ReturnToPool leaves, before it
            // first enters the pool.
            o.CleanButton();

            return o;
		}
	}
}

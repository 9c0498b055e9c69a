/*
 * A pooled, sequenced panel that plays a crystal unlock. The factory claims a panel, sets the
 * element and calls SetupAnimation, which creates the crystal avatar, builds the icon animators
 * once and starts UnlockAnimation. That coroutine holds the icons frozen until the first
 * AdvancePanel. It then spins them down from speed 8 to 0 and calls TapPanel. CleanPanel returns
 * the avatar and the panel to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class UnlockPanel : SequencePanel
{
	[SwitchBladeInject]
	private PoolingService pool;

	[SwitchBladeInject]
	private SelectableElementAssetService prefabService;

	[SwitchBladeInject]
	private CanvasCameraDepthHandler depthHandler;

	[SwitchBladeInject]
	private AudioPlayer audioPlayer;

	private ISelectableElement forElement;

	public RectTransform CrystalAvatarArea;

	private FillableSlotAvatarCrystal currentAvatar;

	[SerializeField]
	private Animator IconCompTemplate;

	private List<Animator> iconAnimators;

	[SerializeField]
	private Animator rouletteBG;

	[SwitchBladeInject]
	private IInstantiator instantiator;

	[SerializeField]
	private TextMeshProUGUI text;

	[SerializeField]
	private int icons;

	[SerializeField]
	private AudioClip spinSoundClip;

	[SerializeField]
	private AudioClip unlockStinger;

	[SerializeField]
	private AudioClip crystalShatter;

	private UnlockPanelState state;

	private float animationSpeed;

	[SerializeField]
	private AnimationSpeedSequencePanelConfig LensConfig;

	public void SetupAnimation()
	{
		if (forElement != null)
		{
			currentAvatar = (FillableSlotAvatarCrystal)prefabService.CreateAvatar(forElement, CrystalAvatarArea, depthHandler, true);
		}
		// Icons are built only on first use and then kept across pool reuse. The template counts
		// as icon 0, so icons = 5 makes four clones.
		if (iconAnimators == null)
		{
			iconAnimators = new List<Animator>();
			for (int i = 0; i < icons; i++)
			{
				if (i == 0)
				{
					iconAnimators.Add(IconCompTemplate);
				} else
				{
					Animator newIconAnimator = instantiator.InstantiatePrefabForComponent<Animator>(IconCompTemplate, IconCompTemplate.transform.parent);
					iconAnimators.Add(newIconAnimator);
				}
			}
		}
		StartCoroutine(UnlockAnimation());
	}

	public void AdvancePanel()
	{
		switch (state)
		{
			// The first advance ends the idle wait; later advances during the spin only show
			// LensConfig.
			case UnlockPanelState.IDLE:
				state = UnlockPanelState.ANIMATING;
				break;
			case UnlockPanelState.ANIMATING:
				LensConfig.gameObject.SetActive(true);
				break;
		}
	}

	private enum UnlockPanelState
	{
		IDLE,
		ANIMATING
	}

	private IEnumerator UnlockAnimation()
	{
		Lens muteBackgroundMusicLens = audioPlayer.RequestBackgroudMusicMuteLens();
		audioPlayer.PlayClip(unlockStinger, AudioMixerGroup.Stinger);
		text.gameObject.SetActive(true);
		SetAnimationSpeed(0f);
		LensConfig.gameObject.SetActive(false);
		state = UnlockPanelState.IDLE;
		// The Play calls wait until the first icon's animator is initialized.
		while (!iconAnimators[0].isInitialized)
		{
			yield return null;
		}
		for (int i = 0; i < iconAnimators.Count; i++)
		{
			// Spreads the rotation phase evenly; for example, 4 icons start at 0, 0.25, 0.5 and
			// 0.75 of the loop. At speed 0 they hold these poses.
			float normTime = (i * 1f) / iconAnimators.Count;
			iconAnimators[i].Play("UnlockPanelIconCompRotating", 0, normTime);
			iconAnimators[i].Play("UnlockPanelIconCompBounceIdle", 1, 0);
		}
		while (state == UnlockPanelState.IDLE)
		{
			yield return null;
		}
			
		Lens loopingSpin = audioPlayer.PlayLoopingClip(spinSoundClip, AudioMixerGroup.Menu);
		text.gameObject.SetActive(false);
		PanelAnimator.SetTrigger("End");
		currentAvatar.PlayEndAnimation();
		SetAnimationSpeed(8);
		while (animationSpeed > 0)
		{
			// Speed falls by 2 × speedMultiplier per second. With a multiplier of 1 the drop from
			// 8 takes four seconds, and Mathf.Max stops it exactly at 0 so the loop ends.
			SetAnimationSpeed(Mathf.Max(animationSpeed - (Time.deltaTime * speedMultiplier) * 2 , 0));
			yield return null;
		}
		TapPanel();
		PanelAnimator.SetTrigger("Clear");
		// Finishing both lenses ends the background music mute and the looping spin sound.
		muteBackgroundMusicLens.Finish();
		loopingSpin.Finish();
		audioPlayer.PlayClip(crystalShatter, AudioMixerGroup.Menu);
	}

	private void SetAnimationSpeed(float setTo)
	{
		animationSpeed = setTo;
		foreach (Animator animator in iconAnimators)
		{
			animator.speed = animationSpeed;
		}
		rouletteBG.speed = animationSpeed;
	}

	public override void CleanPanel()
	{
		base.CleanPanel();
		if (currentAvatar != null)
		{
			currentAvatar.ReturnToPool();
			currentAvatar = null;
		}
		forElement = null;
		// Animators are reset to normal speed before the panel is pooled, since the spin leaves
		// them at 0.
		SetAnimationSpeed(1f);
		pool.Release(this);
	}

	public class Factory : IFactory<SelectableCrystalWrapper, UnlockPanel>
	{
		[SwitchBladeInject] private IInstantiator instantiator;
		[SwitchBladeInject] private PoolingService pool;
		[SwitchBladeInject] private Transform poolRoot;

		public UnlockPanel Create(SelectableCrystalWrapper forElement)
		{
			var item = pool.Claim<UnlockPanel>(Instantiate, poolRoot);
			item.transform.SetParent(null);
			item.forElement = forElement;
			item.SetupAnimation();
			return item;
		}

		public UnlockPanel Instantiate()
		{
			var item = instantiator.InstantiatePrefabResourceForComponent<UnlockPanel>("Prefabs/UI/UnlockPanel");
			return item;
		}
	}
}

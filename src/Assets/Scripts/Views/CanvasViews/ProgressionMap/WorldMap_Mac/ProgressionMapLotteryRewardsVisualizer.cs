/*
 * Cycles through the possible lottery outcomes, showing each chance as a percentage along with its
 * reward avatars, then fades a currency group in and out after each full pass. Configure resets
 * the display and starts the cycle. Each entry's coroutine ends by starting the coroutine for the
 * next entry, and lotteryRewardVisualization always holds the latest one so Clear can stop it.
 * Avatars come from the pooled factory and go back through CleanAvatars.
 */
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// One lottery outcome: the rewards it grants and its chance as a fraction.
/// </summary>
public struct LotteryChanceRewardComp
{
	public List<IUIItemResource> Rewards;
	public float Chance;

	public LotteryChanceRewardComp(List<IUIItemResource> Rewards, float Chance)
	{
		this.Rewards = Rewards;
		this.Chance = Chance;
	}
}

public class ProgressionMapLotteryRewardsVisualizer : SwitchBladeInitializableBehaviour
{
	[SerializeField]
	private Animator animator;

	[SerializeField]
	private TMPro.TextMeshProUGUI textMesh;

	[SerializeField]
	private ProgressionMapLotteryAvatar avatarTemplate;
	private Transform avatarHolder;

	[SerializeField]
	private float waitBetweenCrystals = 0.5f;
	[SerializeField]
	private float waitAtEnd = 3;
	[SerializeField]
	private CanvasGroup currencyComp;

	[SwitchBladeInject]
	RewardManager rewardManager;

	List<LotteryChanceRewardComp> lotteryRewards;

	[SwitchBladeInject]
	ProgressionMapLotteryAvatar.Factory avatarFactory;

	List<ProgressionMapLotteryAvatar> activeAvatars;

	Coroutine lotteryRewardVisualization;

	int index;
	bool skip;

	protected override void Initialized()
	{
		avatarHolder = avatarTemplate.transform.parent;
		// This is the avatar's own SetActive, so besides having no sprite the template is also
		// released to the pool.
		avatarTemplate.SetActive(false);

		activeAvatars = new List<ProgressionMapLotteryAvatar>();
	}

	public void Configure(ILotteryRewards lotteryRewards)
	{
		Clear();
		this.lotteryRewards = rewardManager.GetPossibleLotteryChancesAndRewards(lotteryRewards);
		index = 0;
		// With no lottery entries the currency group shows at once and no cycle starts.
		if (this.lotteryRewards.Count == 0)
		{
			currencyComp.alpha = 1f;
		}
		else
		{
			currencyComp.alpha = 0f;
			lotteryRewardVisualization = StartCoroutine(RunNextLotteryVisualization());
		}
	}

	public void Clear()
	{
		if (lotteryRewardVisualization != null)
		{
			StopCoroutine(lotteryRewardVisualization);
			lotteryRewardVisualization = null;
		}
		animator.Play("ProgressionMapLotteryRewardsVisualizerInActive");
		animator.SetBool("Active", false);
		currencyComp.alpha = 0f;
		CleanAvatars();
	}

	private IEnumerator RunNextLotteryVisualization()
	{
		skip = false;
		// The index wraps to 0 so the cycle repeats.
		if (index >= lotteryRewards.Count)
		{
			index = 0;
		}

		var toVisualize = lotteryRewards[index];

		// Chance is a fraction, for example 0.3 shows as "30%".
		textMesh.text = Mathf.RoundToInt(toVisualize.Chance * 100).ToString() + "%";
		
		foreach (var reward in toVisualize.Rewards)
		{
			// Avatars are created without a sprite at the holder's origin; they are revealed one
			// by one below.
			var avatarInst = avatarFactory.Create(reward);
			avatarInst.transform.SetParent(avatarHolder, false);
			avatarInst.transform.localScale = Vector3.one;
			avatarInst.transform.localPosition = Vector3.zero;	
			activeAvatars.Add(avatarInst);
		}

		animator.Play("ProgressionMapLotteryRewardsVisualizerInActive");
		animator.SetBool("Active", true);

		// Waits one frame so the animator picks up the Active flag before its state is polled.
		yield return null;

		int visualIndex = 0;
		// Blocks until the active state is fully reached, with no transition in progress.
		while (animator.IsInTransition(0) || !animator.GetCurrentAnimatorStateInfo(0).IsName("ProgressionMapLotteryRewardsVisualizerActive"))
		{
			yield return null;
		}

		while (visualIndex < toVisualize.Rewards.Count)
		{
			// One avatar is revealed every waitBetweenCrystals seconds, in list order.
			activeAvatars[visualIndex].SetActive(true);
			visualIndex++;
			yield return new WaitForSeconds(waitBetweenCrystals);
		}

		yield return new WaitForSeconds(waitAtEnd);

		animator.SetBool("Active", false);
		while (animator.IsInTransition(0) || !animator.GetCurrentAnimatorStateInfo(0).IsName("ProgressionMapLotteryRewardsVisualizerInActive"))
		{
			yield return null;
		}

		CleanAvatars();
		index++;

		// After the last entry, alpha rises by 2 per second (about 0.5 s to full), holds for
		// waitAtEnd, then falls the same way.
		if (index >= lotteryRewards.Count)
		{
			while (currencyComp.alpha <1f)
			{
				currencyComp.alpha += Time.deltaTime * 2;
				yield return null;
			}
			yield return new WaitForSeconds(waitAtEnd);
			while (currencyComp.alpha > 0)
			{
				currencyComp.alpha -= Time.deltaTime * 2;
				yield return null;
			}
		}
		// The handle is replaced with the new coroutine so Clear stops whichever entry is running.
		lotteryRewardVisualization =  StartCoroutine(RunNextLotteryVisualization());
	}

	void CleanAvatars()
	{
		// Avatars are removed from the end; each SetActive(false) returns its sprite and releases
		// the avatar to the pool.
		while (activeAvatars.Count > 0)
		{
			int ind = activeAvatars.Count - 1;
			var item = activeAvatars[ind];
			activeAvatars.RemoveAt(ind);
			item.SetActive(false);
		}
	}
}

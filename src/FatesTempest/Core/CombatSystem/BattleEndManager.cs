/*
 * Settles a finished combat once. It resolves the encounter, grants rewards and starts the reward
 * display. StartBattleEnd takes a deferred-save lens from the save manager and finishes it before
 * raising OnBattleEndReward on every path that processes the encounter. A player win merges the
 * encounter's fixed and lottery rewards with combat-earned currency and collects them against the
 * highest enemy level. Any other winner gets the configured defeat reward. The returned promise
 * comes from the reward display sequence; it resolves at once on withdrawal and is rejected if the
 * encounter was already resolved.
 */
using DALRARA.SwitchBlade.Util.Promise;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class BattleEndManager : SwitchBladeInitializableBehaviour
{
	public delegate void BattleEndRewardDelegate(EncounterOutcome encounterOutcome, CollectedRewards collectedRewards);
	/// <summary>
	/// Starts with an empty handler, so the event can be raised without a null check even when
	/// nobody has subscribed.
	/// </summary>
	public event BattleEndRewardDelegate OnBattleEndReward = (a, b) => { };
	[SwitchBladeInject]
	private RewardManager rewardManager;
	[SwitchBladeInject]
	private CombatShowRewardSequence.Factory combatShowRewardSequenceFactory;
	[SerializeField]
	private BaseDispatcher combatShowRewardFinishedDispatcher; // Not injected because it is unique per instance of BattleEndManager

	[SwitchBladeInject]
	private MMMSaveManager mmmSaveManager;

	[SwitchBladeInject]
	private GameConstantsScriptable gameConstants;

	[SwitchBladeInject]
	private CombatCurrencyRewardManager combatCurrencyReward;

	[SwitchBladeInject]
	private EconTransactionFactory econTransactionFactory;

	[SwitchBladeInject]
	private IEconTransactionAnalyticsReporter econTransactionAnalyticsReporter;

	public IPromise StartBattleEnd(CombatResults combatResults)
	{
		var encounterOutcome = combatResults.outcome;
		var encounterInstance = combatResults.encounterInstance;

        // Guards against processing the same encounter twice; a second call falls through to the
        // rejected promise at the end.
        if (encounterInstance.CompletionPromise.IsPending())
		{
			var mmmLens = mmmSaveManager.RequestDeferredSave();

			// The encounter is resolved before the withdrawal check, so a withdrawn battle still
			// completes its encounter, only with empty rewards.
			encounterInstance.Resolve(new EncounterResult(encounterOutcome));
			if (encounterOutcome == EncounterOutcome.withdrew)
			{
				mmmLens.Finish();
				OnBattleEndReward(encounterOutcome, new CollectedRewards());
				return new Deferred().Resolve();
			}
			var combatShowRewardSequence = combatShowRewardSequenceFactory.Create();

			PendingRewards winPendingRewards = null;
			CollectedRewards combatRewards = null;
			bool playerVictory = true;

			var econTransaction = econTransactionFactory.Create();

			// Only a Player winning team counts as a victory; any other team type takes the defeat
			// branch.
			if (combatResults.winningTeam.TeamType == TeamType.Player)
			{
				List<string> playersThatWon = new List<string>();
				foreach (CombatCharacterInstance characterInstance in combatResults.winningTeam.GetAllCombatCharacters())
				{
					// Dead members of the winning team are left out of the ids passed to
					// CollectRewards.
					if (characterInstance.IsCharacterDead())
					{
						continue;
					}
					playersThatWon.Add(characterInstance.InstanceID);
				}

				// Takes the highest current level across every losing character, dead or alive,
				// starting from 1. For example, enemies at levels 3, 7 and 5 give 7, and an empty
				// losing team gives 1.
				int highestEnemyLevel = 1;

				foreach (CombatCharacterInstance characterInstance in combatResults.losingTeam.GetAllCombatCharacters())
				{
					// level is 1 based
					if (highestEnemyLevel < characterInstance.Progress.Level.Current)
					{
						highestEnemyLevel = characterInstance.Progress.Level.Current;
					}
				}

				var fixedRewards = combatResults.encounterInstance.FixedRewards;
				var lotteryRewards = combatResults.encounterInstance.LotteryRewards;
	
				winPendingRewards = rewardManager.GetRewards(fixedRewards, lotteryRewards, null);

				var additionalBasicCurrency = combatCurrencyReward.CurrencyRewardCollection[CurrencyType.BasicCurrency];
				int additionalBasicCurrencyReward = additionalBasicCurrency;

				// Adds combat-earned currency on top of what the encounter already pays: 50
				// pending plus 20 earned gives 70. Without an existing entry, the 20 becomes a new
				// entry.
				if (winPendingRewards.pendingCurrencyRewards.ContainsKey(CurrencyType.BasicCurrency))
				{
					winPendingRewards.pendingCurrencyRewards[CurrencyType.BasicCurrency] += additionalBasicCurrencyReward;
				}
				else
				{
					winPendingRewards.pendingCurrencyRewards.Add(CurrencyType.BasicCurrency, additionalBasicCurrencyReward);
				}

				var additionalPremiumCurrency = combatCurrencyReward.CurrencyRewardCollection[CurrencyType.PremiumCurrency];
				int additionalPremiumCurrencyReward = additionalPremiumCurrency;

				if (winPendingRewards.pendingCurrencyRewards.ContainsKey(CurrencyType.PremiumCurrency))
				{
					winPendingRewards.pendingCurrencyRewards[CurrencyType.PremiumCurrency] += additionalPremiumCurrencyReward;
				}
				else
				{
					winPendingRewards.pendingCurrencyRewards.Add(CurrencyType.PremiumCurrency, additionalPremiumCurrencyReward);
				}

				// Called after the pending rewards were amended in place; the same transaction is
				// then handed to the analytics report.
				combatRewards = rewardManager.CollectRewards(econTransaction, highestEnemyLevel, playersThatWon.ToArray());

				// Game modes other than the listed ones report no transaction.
				switch (combatResults.encounterInstance.EncounterSource.GameMode)
				{
					case GameMode.QuickPlay:
						econTransactionAnalyticsReporter.ReportQuickPlayWinTransaction(econTransaction);
						break;
					case GameMode.WorldMapEvent:
					case GameMode.WorldMapStory:
						econTransactionAnalyticsReporter.ReportWorldMapEncounterWinTransaction(
							econTransaction,
							!combatResults.encounterInstance.HasBeatenBefore);
						break;
				}
			}
			else
			{
				playerVictory = false;
				
				winPendingRewards = rewardManager.GetRewards(gameConstants.DefeatReward, null, null);
				// A loss collects with level 0 and no winning players.
				combatRewards = rewardManager.CollectRewards(econTransaction, 0, new string[0]);
				
				switch (combatResults.encounterInstance.EncounterSource.GameMode)
				{
					case GameMode.QuickPlay:
						econTransactionAnalyticsReporter.ReportQuickPlayLossTransaction(econTransaction);
						break;
					case GameMode.WorldMapEvent:
					case GameMode.WorldMapStory:
						econTransactionAnalyticsReporter.ReportWorldMapEncounterLossTransaction(
							econTransaction);
						break;
				}
			}
			mmmLens.Finish();

            OnBattleEndReward(encounterOutcome, combatRewards);
			
			return combatShowRewardSequence.ShowSequence(playerVictory, combatRewards);
		}
		return new Deferred().Reject(new Exception("Battle End Manager cannot process end battle: Encounter has already been resolved"));
	}
}

/*
 * Runs reward presentation sequences as coroutines and reports their end through a Deferred
 * promise. Crystal and battle sequences first show their own panel until it reports complete, then
 * hand the collected item IDs to DoRewardSequence. DoRewardSequence shows one reward panel per
 * item in order, then one coin panel if any currency was collected, then resolves the promise. The
 * shared isInSequence flag keeps an optional base panel in sequence mode through
 * HoldSequenceActive. HUD currency display lenses are requested up front and passed on to the coin
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using Zenject;

public class SequencePanelService : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    private UnlockPanel.Factory unlockPanelFactory;
    [SwitchBladeInject]
    private RewardPanel.Factory rewardPanelFactory;
    [SwitchBladeInject]
    private CoinRewardPanel.Factory coinRewardPanelFactory;
    [SwitchBladeInject]
    private BattleResultPanel.Factory victoryPanelFactory;
    [SwitchBladeInject]
    private InventoryUI inventoryUI;
    [SwitchBladeInject]
    private BreadcrumbManager breadcrumbManager;
    [SwitchBladeInject]
    private GameHud gameHud;

    private bool isInSequence = false;

    /// <summary>
    /// Returns at once; the promise resolves when the reward part of the sequence ends.
    /// </summary>
    public IPromise OpenCrystalSequence(SelectableCrystalWrapper crystal, CollectedRewards rewards, IPanel basePanel = null)
    {
        Deferred deferred = new Deferred();
        StartCoroutine(DoCrystalUnlockSequence(crystal, rewards, basePanel, deferred));
        return deferred;
    }

    public IPromise RewardSequence(CollectedRewards rewards, IPanel basePanel = null)
    {
        Deferred deferred = new Deferred();
        // Each instance ID becomes a wrapped inventory lens, which DoRewardSequence finishes after
        // that item's panel completes.
        List<string> listIDs = new List<string>(rewards.GetAllInstanceID()); 
        List<ILens<ISelectableElement>> inventoryElements = new List<ILens<ISelectableElement>>();

        foreach (string ID in listIDs)
        {
            inventoryElements.Add(inventoryUI.GetWrappedItem(ID));
        }

        List<Lens> currencyOverrides = new List<Lens>();
        // Inserting at 0 reverses the order: for currencies A then B, the list holds B's lens
        // first, then A's.
        for (int i = 0; i < rewards.collectedCurrencyReward.Count; ++i)
        {
            currencyOverrides.Insert(0, gameHud.RequestCurrencyDisplayLens(1, rewards.collectedCurrencyReward[i].Amount, rewards.collectedCurrencyReward[i].Type, true));               
        }

        StartCoroutine(DoRewardSequence(inventoryElements, rewards.collectedCurrencyReward, deferred, currencyOverrides, false, basePanel));
        return deferred;
    }


    /// <summary>
    /// No currencies are passed on from here, so no coin panel follows the result panel.
    /// </summary>
    public IPromise BattleResultSequence(bool isWin, CollectedRewards collectedRewards)
    {
        Deferred deferred = new Deferred();
        StartCoroutine(DoBattleEndSequence(isWin, collectedRewards, deferred));
        return deferred;
    }


    /// <summary>
    /// Polls the shared flag each frame; the base panel leaves sequence mode on the first frame the
    /// flag is false.
    /// </summary>
    private IEnumerator HoldSequenceActive(IPanel basePanel)
    {
        basePanel.SetSequence(true);

        while (isInSequence)
        {
            yield return null;
        }

        basePanel.SetSequence(false);
    }
        
    /// <summary>
    /// Waiting for IsFullyActive before IsComplete means completion is only checked once the panel
    /// has fully entered.
    /// </summary>
    private IEnumerator DoCrystalUnlockSequence(SelectableCrystalWrapper crystal, CollectedRewards rewards, IPanel basePanel, Deferred deferred)
    {
        isInSequence = true;

        if (basePanel != null)
        {
            StartCoroutine(HoldSequenceActive(basePanel));
        }

        ISequencePanel currentSequencePanel = unlockPanelFactory.Create(crystal);
        currentSequencePanel.SetActive(true);

        List<Lens> currencyOverrides = new List<Lens>();
        for (int i = 0; i < rewards.collectedCurrencyReward.Count; ++i)
        {
            currencyOverrides.Insert(0, gameHud.RequestCurrencyDisplayLens(1, rewards.collectedCurrencyReward[i].Amount, rewards.collectedCurrencyReward[i].Type, true));
        }

        while (!currentSequencePanel.IsFullyActive())
        {
            yield return null;
        }

        while (!currentSequencePanel.IsComplete())
        {
            yield return null;
        }

        currentSequencePanel.SetActive(false);
        currentSequencePanel = null;

        List<string> listIDs = new List<string>(rewards.GetAllInstanceID());
        List<ILens<ISelectableElement>> inventoryElements = new List<ILens<ISelectableElement>>();

        foreach (string ID in listIDs)
        {
            inventoryElements.Add(inventoryUI.GetWrappedItem(ID));
        }            

        // Passes true for the white snap and no base panel, since the hold started above already
        // covers it.
        yield return StartCoroutine(DoRewardSequence(inventoryElements, rewards.collectedCurrencyReward, deferred, currencyOverrides, true));

        isInSequence = false;
    }

    /// <summary>
    /// Consumes the caller's list from the front, pairing each element with a breadcrumb override
    /// lens requested in the same order.
    /// </summary>
    private IEnumerator DoRewardSequence(List<ILens<ISelectableElement>> rewards, List<Currency> currencies, Deferred deferred, List<Lens> coinLenses, bool snapToWhiteForCharacterReward = false, IPanel basePanel = null)
    {

        List<Lens> overrides = new List<Lens>();

        for (int i = 0; i < rewards.Count; i ++)
        {
            overrides.Add(breadcrumbManager.RequestOverrideLens(rewards[i].Data));
        }

        isInSequence = true;

        if (basePanel != null)
        {
            StartCoroutine(HoldSequenceActive(basePanel));
        }

        while (rewards.Count > 0)
        {
            ILens<ISelectableElement> toShow = rewards[0];
            rewards.RemoveAt(0);

            // The override lenses were built in reward order, so removing index 0 from both lists
            // keeps them aligned.
            Lens toFinish = overrides[0];
            overrides.RemoveAt(0);

            RewardPanel currentSequencePanel = rewardPanelFactory.Create(toShow.Data, toFinish, snapToWhiteForCharacterReward);
            currentSequencePanel.SetActive(true);

            // Each panel must complete before the next one is created, so rewards show one at a
            // time.
            while (!currentSequencePanel.IsComplete())
            {
                yield return null;
            }

            // Releases the wrapped inventory lens once its panel is done.
            toShow.Finish();

            currentSequencePanel.SetActive(false);
        }

        // The HUD lenses go to the coin panel; this coroutine does not finish them.
        if (currencies.Count > 0)
        {
            CoinRewardPanel currentSequencePanel = coinRewardPanelFactory.Create(currencies, coinLenses);
            currentSequencePanel.SetActive(true);

            while (!currentSequencePanel.IsComplete())
            {
                yield return null;
            }

            currentSequencePanel.SetActive(false);
        }           

        // The flag is cleared before resolving, so HoldSequenceActive ends the base-panel hold on
        // its next frame.
        isInSequence = false;
        deferred.Resolve();
    }

    private IEnumerator DoBattleEndSequence(bool isWin, CollectedRewards collectedRewards, Deferred deferred)
    {
        // This path waits only on IsComplete, not on IsFullyActive.
        ISequencePanel currentSequencePanel = victoryPanelFactory.Create(isWin, collectedRewards);
        currentSequencePanel.SetActive(true);

        while (!currentSequencePanel.IsComplete())
        {
            yield return null;
        }

        currentSequencePanel = null;

        List<string> listIDs = new List<string>(collectedRewards.GetAllInstanceID());
        List<ILens<ISelectableElement>> inventoryElements = new List<ILens<ISelectableElement>>();

        foreach (string ID in listIDs)
        {
            inventoryElements.Add(inventoryUI.GetWrappedItem(ID));
        }

        // Empty currency and lens lists mean only per-item reward panels are shown before the
        // promise resolves.
        yield return StartCoroutine(DoRewardSequence(inventoryElements, new List<Currency>(), deferred, new List<Lens>()));
    }


}

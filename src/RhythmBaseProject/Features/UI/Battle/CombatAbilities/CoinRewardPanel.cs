/*
 * Sequence panel that lists reward currencies and plays each one's coin count-down in turn. The
 * factory takes a panel from the pool, initializes it, sizes and configures one
 * CoinRewardCurrencyComp per currency, and stores the lenses. Once the panel is fully active, a
 * coroutine waits, then finishes one lens while starting one row's animation at each step. It
 * waits for the last animation's promise, pauses, and then taps the panel itself. CleanPanel
 * clears the particles and returns the panel to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class CoinRewardPanel : SequencePanel
{
    [SerializeField] CoinRewardCurrencyComp currencyAmountTemplate;
    List<CoinRewardCurrencyComp> activeCurrencyAmounts;
    List<Currency> currencies;
    
    [SwitchBladeInject] PoolingService pool;
    [SwitchBladeInject] IInstantiator instantiator;
    [SerializeField] AnimationSpeedSequencePanelConfig LensConfig;
    
    public float initialWaitTime = 0.1f;
    public float waitBetweenCoinAnimations = 0.1f;
    public float waitBeforeFinish = 0.5f;

    List<Lens> currencyOverrides;
    protected override void Initialized()
    {
        base.Initialized();
        activeCurrencyAmounts = new List<CoinRewardCurrencyComp>();
        // The template in the prefab becomes the first row, so a single currency needs no new
        // instance.
        activeCurrencyAmounts.Add(currencyAmountTemplate);
    }
    Coroutine animationRoutine;

    void ConfigurePanel(List<Currency> withCurrencies)
    {
        currencies = withCurrencies;
        // Trims or grows the row list to match: 3 rows and 1 currency destroys rows 2 then 1; 1
        // row and 3 currencies instantiates 2 copies under the template's parent.
        if (activeCurrencyAmounts.Count > currencies.Count)
        {
            for (int i = activeCurrencyAmounts.Count - 1; i >= currencies.Count; i--)
            {
                var elementToDestroy = activeCurrencyAmounts[i];
                activeCurrencyAmounts.RemoveAt(i);
                elementToDestroy.gameObject.GameplayDestroy();
            }
        }
        else if (activeCurrencyAmounts.Count < currencies.Count)
        {
            for (int i = currencies.Count - activeCurrencyAmounts.Count; i > 0; i--)
            {
                var elementToAdd = instantiator.InstantiatePrefabForComponent<CoinRewardCurrencyComp>(currencyAmountTemplate, currencyAmountTemplate.transform.parent);
                activeCurrencyAmounts.Add(elementToAdd);
            }
        }
        
        for (int i = 0; i < currencies.Count; i++)
        {
            activeCurrencyAmounts[i].Configure(currencies[i]);
        }
        
    }

    public override void OnFullyActive()
    {
        animationRoutine = StartCoroutine(DoCurrencyReward());
    }

    IEnumerator DoCurrencyReward()
    {
        var timer = 0f;
        while (timer < initialWaitTime)
        {
            timer+= Time.deltaTime * speedMultiplier;
            // Any speed multiplier above 1 ends this wait on its first frame.
            if (speedMultiplier > 1)
            {
                timer = initialWaitTime;
            }
            yield return null;
        }
        
        float speed = UserInterfaceConstants.CurrencyAnimationSpeed;
        IPromise finalAnimation = null;
        while (currencyOverrides.Count > 0)
        {
            
            timer = 0f;
            int last = currencyOverrides.Count - 1;
            // Lenses are finished from the end of the list while rows are animated from the start:
            // with 3 lenses and 3 rows, last runs 2, 1, 0 and the rows animated are 0, 1, 2.
            currencyOverrides[last].Finish();
            currencyOverrides.RemoveAt(last);
            if (currencyOverrides.Count == 0)
            {
                // Only the promise of the row started with the final lens is kept, and the
                // coroutine waits on that one alone.
                finalAnimation = activeCurrencyAmounts[activeCurrencyAmounts.Count - 1 - last].StartCoinAnimation(speed);
            }
            else
            {
                activeCurrencyAmounts[activeCurrencyAmounts.Count - 1 - last].StartCoinAnimation(speed);
            }
            
            while (timer < waitBetweenCoinAnimations)
            {
                timer+= Time.deltaTime * speedMultiplier;
                yield return null;
            }
        }
        while (!finalAnimation.IsResolved())
        {
            yield return null;
        }
        
        timer = 0f;
        while (timer < waitBeforeFinish)
        {
            timer+= Time.deltaTime * speedMultiplier;
            if (speedMultiplier > 1)
            {
                timer = waitBeforeFinish;
            }
            yield return null;
        }
        // The panel taps itself to move the sequence on.
        TapPanel();
        animationRoutine = null;
    }
    
    public override void CleanPanel()
    {
        base.CleanPanel();
        foreach (var element in activeCurrencyAmounts)
        {
            element.Clear();
        }
        pool.Release(this);
    }

    public class Factory : IFactory<List<Currency>, List<Lens>, CoinRewardPanel>
    {
        [SwitchBladeInject] IInstantiator instantiator;
        [SwitchBladeInject] PoolingService pool;
        [SwitchBladeInject] Transform poolRoot;
        public CoinRewardPanel Create(List<Currency> currencies, List<Lens> lenses)
        {
            // Claim reuses a pooled panel or falls back to Instantiate, which loads the prefab
            // from Resources.
            var panelInstance = pool.Claim(Instantiate, poolRoot);
            panelInstance.transform.SetParent(null);
            // Initialize runs before ConfigurePanel because ConfigurePanel relies on the row list
            // that Initialized creates.
            panelInstance.Initialize();
            panelInstance.ConfigurePanel(currencies);
            panelInstance.currencyOverrides = lenses;
            panelInstance.LensConfig.gameObject.SetActive(false);
            
            return panelInstance;
        }

        public CoinRewardPanel Instantiate()
        {
            var coinRewardPanel = instantiator.InstantiatePrefabResourceForComponent<CoinRewardPanel>("Prefabs/UI/CoinRewardPanel");
            return coinRewardPanel;
        }
    }
}

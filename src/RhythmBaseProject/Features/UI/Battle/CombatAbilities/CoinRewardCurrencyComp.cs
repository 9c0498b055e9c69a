/*
 * Shows one reward currency line: a "+ amount" label styled by the currency type, a particle burst
 * whose profile depends on the type, and a count-down animation. StartCoinAnimation returns a
 * promise that the coroutine resolves once the displayed amount reaches zero. Its pace combines
 * the caller's speed with the sequence panel speed, which is refreshed whenever the speed
 * controller reports a change.
 */
using System.Collections;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;
using DALRARA.SwitchBlade.Util.Promise;
using TMPro;

public class CoinRewardCurrencyComp : SwitchBladeInitializableBehaviour
{
    [SerializeField] TextMeshProUGUI textMesh;
    [SerializeField] BaseDispatcher burstDispatcher;
    [SerializeField] OnActionCreateParticleEffect particleCreator;
    [SerializeField] AudioClip gainCoinClip;
    [SwitchBladeInject] AudioPlayer audioPlayer;

    Currency currency;
    [SwitchBladeInject] InterfaceAnimationSpeedController speedController;
    float speedMultiplier;

    ParticleEffectScriptable premiumScriptable;
    ParticleEffectScriptable basicScriptable;
    
    protected override void Initialized()
    {
        
        premiumScriptable = Resources.Load<ParticleEffectScriptable>("ScriptableObjects/ParticleEffects/MoneyBurst");
        basicScriptable = Resources.Load<ParticleEffectScriptable>("ScriptableObjects/ParticleEffects/CoinBurst");
        
        speedController.onSeqencePanelSpeedChange += UpdateAnimationSpeed;
        UpdateAnimationSpeed();
    }

    void UpdateAnimationSpeed()
    {
        speedMultiplier = speedController.GetSequencePanelSpeed();
    }

    void OnDestroy()
    {
        speedController.onSeqencePanelSpeedChange -= UpdateAnimationSpeed;
    }

    public void Configure(Currency currency)
    {
        this.currency = currency;
        particleCreator.Profile = GetProfile(currency.Type);
        SetText(currency.Amount);
    }
    public void SetText(int amount)
    {
        // The TextMeshPro style tag takes its name from the currency type, so each type needs a
        // matching style.
        textMesh.text = $"+ <style=\"{currency.Type.ToString()}\">" + amount + "</style>";
    }

    public IPromise StartCoinAnimation(float speed)
    {
        var deferred = new Deferred();
        StartCoroutine(CoinAnimation(speed, deferred));
        return deferred;
    }

    IEnumerator CoinAnimation(float speed, Deferred deferred)
    {
        Burst();
        audioPlayer.PlayClip(gainCoinClip, AudioMixerGroup.Menu);
        float currencyPercent = 0;
        while (currencyPercent < 1)
        {
            // Progress grows by deltaTime times speed times speedMultiplier and is clamped to 1,
            // so with both at 1 the count-down takes one second.
            currencyPercent = Mathf.Clamp(currencyPercent + (Time.deltaTime * speed * speedMultiplier), 0, 1);
            // Shows the remaining amount: 100 coins at 25% progress display 75.
            SetText(Mathf.RoundToInt(currency.Amount * (1-currencyPercent)));
            yield return null;
        }
        deferred.Resolve();
    }

    ParticleEffectScriptable GetProfile(CurrencyType fromType)
    {
        // Makes sure the Resources-loaded scriptables are in place even when Configure arrives
        // before initialization has run.
        Initialize();
        switch (fromType)
        {
            case CurrencyType.BasicCurrency:
                return basicScriptable;
            case CurrencyType.PremiumCurrency:
                return premiumScriptable;
        }
        // Any other currency type gets a null profile.
        return null;
    }
    
    public void Burst()
    {
        burstDispatcher.Dispatch();
    }

    public void Clear()
    {
        particleCreator.Clear();
    }
}

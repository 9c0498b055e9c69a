/*
 * Plays the warp particle effect for a given duration and deactivates it shortly afterwards.
 */
using System.Collections;
using UnityEngine;
using DALRARA.SwitchBlade;

public class WorldMapCameraTravelEffects : SwitchBladeInitializableBehaviour
{
    [SerializeField]
    private ParticleSystem particlesWarpEffect;

    private Coroutine coroutineDisableWarpEffects;

    protected override void Initialized()
    {
        particlesWarpEffect.Stop();
        particlesWarpEffect.gameObject.SetActive(false);
    }

    public void ShowWarpEffect(bool forward, float seconds)
    {
        // A pending disable from an earlier call is stopped so it cannot switch off this newer
        // effect early.
        if (coroutineDisableWarpEffects != null)
        {
            StopCoroutine(coroutineDisableWarpEffects);
        }

        particlesWarpEffect.Stop();
        var main = particlesWarpEffect.main;
        main.duration = seconds;
        main.loop    = false;
        particlesWarpEffect.gameObject.SetActive( true );
        particlesWarpEffect.Play();

        // Example: seconds = 0.6 disables the object after 0.85 seconds, a quarter second after
        // the non-looping run ends.
        coroutineDisableWarpEffects = StartCoroutine( DisableParticlesAfterDelay( seconds + 0.25f ) );
    }

    private IEnumerator DisableParticlesAfterDelay( float seconds )
    {
        yield return new WaitForSeconds( seconds );
        particlesWarpEffect.Stop();
        particlesWarpEffect.gameObject.SetActive( false );
        coroutineDisableWarpEffects = null;
    }
}

/*
 * Spawns particle effects on this panel, first lifting its canvas layer above any higher layer.
 * Positions come in normalized to the panel's rect and are converted to local coordinates around
 * its centre.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using Zenject;

/// <summary>
/// Bind as NonLazy Single
/// </summary>
public class ParticleEffectsPanel : SwitchBladeInitializableBehaviour
{
    [SwitchBladeInject]
    CanvasCameraDepthManager depthManager;

    [SwitchBladeInject]
    ParticleEffectLibrary library;

    public CanvasCameraDepthHandler depthHandler;
    public RectTransform rectTransform;

    public void DoParticleEffect(ParticleEffectScriptable profile, Vector3 position)
    {
        // The layer is raised only when another layer is strictly higher; for example, a maximum
        // of 4 and a layer of 3 give 5, while equal values leave the layer unchanged.
        if (depthManager.GetCurrentMaxLayer(true) > depthHandler.Layer)
        {
            depthHandler.Layer = depthManager.GetCurrentMaxLayer(true) + 1;
        }

        var factory = library.GetFactoryForProfile(profile);
        var particleEffect = factory.Create(transform, depthHandler.Layer, 5);

        // Converts normalized position to local space around the centre: with a width of 800, x
        // 0.5 gives 0, x 0 gives -400 and x 1 gives 400; z is always 0.
        particleEffect.transform.localPosition = new Vector3(
            position.x * rectTransform.rect.width - rectTransform.rect.width / 2,
            position.y * rectTransform.rect.height - rectTransform.rect.height / 2,
            0);
    }
}

/*
 * Spawns a one-shot hit effect. The factory instantiates the prefab from resources, Setup stores
 * the speed and places the skeleton at a random offset, and PlayHit starts a randomly numbered hit
 * animation at that speed. The object destroys itself when the animation completes.
 */
using DALRARA.SwitchBlade;
using UnityEngine;
using Zenject;

public class CharacterHitEffects : SwitchBladeInitializableBehaviour
{
    [SerializeField] Spine.Unity.SkeletonAnimation hitEffectSkeletonAnimation;
    [SerializeField] string hitAnimation;
    [SerializeField] int hitAnimationAmount;
    [SerializeField] float xVariation = 3f;
    [SerializeField] float yVariation = 3f;
    float speed = 1;

    void Setup(float speed)
    {
        this.speed = speed;
        // The offset is drawn within plus or minus xVariation and yVariation around the parent.
        hitEffectSkeletonAnimation.transform.localPosition = new Vector3(Random.Range(-xVariation, xVariation), Random.Range(-yVariation, yVariation));
    }

    void PlayHit()
    {
        // Random.Range with ints excludes its upper bound, so the suffix runs from 1 to
        // hitAnimationAmount inclusive. For example, an amount of 3 picks 1, 2 or 3.
        var track = hitEffectSkeletonAnimation.state.SetAnimation(0, hitAnimation + Random.Range(1, hitAnimationAmount + 1), false);
        track.TimeScale = speed;
        track.Complete += TrackEntry_Complete;
    }

    void TrackEntry_Complete(Spine.TrackEntry trackEntry)
    {
        Destroy(gameObject);
    }

    public class Factory : IFactory<float, CharacterHitEffects>
    {
        [SwitchBladeInject] IInstantiator instantiator;
        string characterHitEffectResourceLocation = "Prefabs/CombatSystem/HitFX";

        public CharacterHitEffects Create(float speed)
        {
            CharacterHitEffects characterHitEffect = instantiator.InstantiatePrefabResourceForComponent<CharacterHitEffects>(characterHitEffectResourceLocation);
            // Setup must come before PlayHit, because PlayHit reads the stored speed.
            characterHitEffect.Setup(speed);
            characterHitEffect.PlayHit();
            return characterHitEffect;
        }
    }
}

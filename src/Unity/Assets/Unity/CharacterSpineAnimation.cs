/*
 * Drives a Spine character's animation and tint. Animation requests are lenses kept in a list
 * sorted by priority; the highest one plays on track 0, and when none is left the looping default
 * animation returns. Colour requests work the same way, but the lowest priority value wins, and
 * the chosen colour is pushed to the renderers every frame. Damage and healing events pick hit,
 * death or block reactions and spawn hit effects. Setup configures mixes, the weapon render
 * separator and ghost trails.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules;
using UnityEngine;
using Zenject;
using AnimationState = Spine.AnimationState;

public class CharacterSpineAnimation : SwitchBladeInitializableBehaviour {
    #region Variables
    public SkeletonAnimation CharacterSkeletonAnimation;
    public string defaultAnimation;

    public SpineAnimationLens CurrentLens;
    private SpineAnimationLens    hitAnimationLens;
    private SpineAnimationLens    deathAnimationLens;


    private List<SpineAnimationLens> AnimationLenses = new List<SpineAnimationLens>();
    private List<SpineColourLens> FadeLenses = new List<SpineColourLens>();

    [SerializeField]
    private MeshRenderer myMeshRenderer;

    [SerializeField]
    private Shader skeletonGhostShader;

    public string hitAnimation = "Hit";
    public string defenceAnimation = "Block1";

    public int hitAnimationAmount    = 6;
    public int attackAnimationAmount = 3;
    #region RegEx

    /// <summary>
    /// Hit and attack-in names must be the prefix followed only by digits, such as Hit3 or
    /// AttackIn2; the third pattern captures the digits in group 2 to find the matching AttackOut
    /// name.
    /// </summary>
    static readonly Regex    hitRegex               = new Regex(@"^Hit\d+$");
    static readonly Regex    attackRegex            = new Regex(@"^AttackIn\d+$");
    static readonly Regex    attackInAnimationRegex = new Regex(@"(AttackIn)(\d+)");
    #endregion

    [Inject]
    private CharacterSpeedSystem characterSpeedSystem;
    [Inject]
    private CharacterController characterSystem;
    [Inject]
    private CharacterHitEffects.Factory characterHitEffectFactory;
    [Inject]
    private EquipmentSystem equipmentSystem;
    [Inject]
    private IInstantiator instantiator;

    [Inject]
    private SpineGhostController spineGhostController;
    private SkeletonRenderSeparator     skeletonRenderSeparator;
    private MaterialPropertyBlock materialPropertyBlock;
    /// <summary>
    /// This is the lowest possible int, so in the descending sort of CheckNewPriority any other
    /// request outranks a hit or death animation.
    /// </summary>
    private int hitPriority = int.MinValue;

    #endregion

    #region ObservableVariables
    /// <summary>
    /// Starts as opaque white, the same colour UpdateFadeAmount falls back to when no colour lens
    /// is active.
    /// </summary>
    private readonly  ObservableStruct<Color> currentSpineColor   = new ObservableStruct<Color>(new Color(1, 1, 1, 1));
    #endregion

    protected override void Initialized()
    {
        base.Initialized();
        // The damage and healing reactions below only fire once these subscriptions exist.
        characterSystem.OnCharacterTakesDamage    += CharacterSystem_OnCharacterTakesDamage;
        characterSystem.OnCharacterReceivesHealing += CharacterSystem_OnCharacterReceivesHealing;
        
        // A change of the chosen colour is pushed to the renderers straight away, besides the
        // per-frame push in Update.
        this.currentSpineColor.OnValueChanged     += SetFade;
    }

    public void EquipWeapon(CombatWeaponArt combatWeaponArt)
    {
        // The weapon object is made to follow the skeleton bone named WeaponBone, copying its
        // rotation, scale, flip and depth.
        var boneFollower = combatWeaponArt.gameObject.AddComponent<BoneFollower>();
        boneFollower.SkeletonRenderer = CharacterSkeletonAnimation;
        boneFollower.followBoneRotation = true;
        boneFollower.followLocalScale = true;
        boneFollower.followSkeletonFlip = true;
        boneFollower.followZPosition = true;
        boneFollower.boneName = "WeaponBone";
        boneFollower.Initialize();
    }
    private void CharacterSystem_OnCharacterReceivesHealing(int health)
    {
        // Healing finishes a death animation that is still running; unlike the hit animation, it
        // is not ended by loop completion.
        if (deathAnimationLens != null && !deathAnimationLens.IsFinished)
        {
            deathAnimationLens.Finish();
        }

    }

    void Setup()
    {
        var trackEntry = CharacterSkeletonAnimation.state.SetAnimation(0, defaultAnimation, true);
        trackEntry.TimeScale = 1f;
        var myMeshRenderer = GetComponent<MeshRenderer>();
        // One property block is shared by the main renderer and every separator part, so SetFade's
        // colour reaches all of them.
        materialPropertyBlock = new MaterialPropertyBlock();
        myMeshRenderer.SetPropertyBlock(materialPropertyBlock);
        ParseSkeletonData();

        UpdateFadeAmount();
        SetFade();
        CreateSeperator();
    }

    void CreateSeperator()
    {
        // With a WeaponSlot, the skeleton is split around that slot into separate part renderers;
        // without one, a single ghost effect goes on this object.
        var separatorSlot = CharacterSkeletonAnimation.skeleton.FindSlot("WeaponSlot");
        if (separatorSlot != null)
        {
            if (!CharacterSkeletonAnimation.separatorSlots.Contains(separatorSlot))
            {
                CharacterSkeletonAnimation.separatorSlots.Add(separatorSlot);
            }
            // Remembered so that a repeated Setup, such as after ChangeSkeletonDataAsset, reuses
            // the separator and does not add ghost effects twice.
            var createdSeparator = skeletonRenderSeparator == null;
            if (createdSeparator)
            {
                skeletonRenderSeparator = SkeletonRenderSeparator.AddToSkeletonRenderer(CharacterSkeletonAnimation, 0, 0, 5, 0);
            }
            // Disabling and re-enabling runs the component's OnDisable and OnEnable again for the
            // current skeleton and slots.
            skeletonRenderSeparator.enabled = false;
            skeletonRenderSeparator.enabled = true;
            skeletonRenderSeparator.partsRenderers[0].MeshRenderer.SetPropertyBlock(materialPropertyBlock);
            skeletonRenderSeparator.partsRenderers[1].MeshRenderer.SetPropertyBlock(materialPropertyBlock);
            if (createdSeparator)
            {
                foreach (var partsRenderer in this.skeletonRenderSeparator.partsRenderers)
                {
                    this.CreateGhostEffect(partsRenderer.gameObject);
                }
            }
        }
        else if (this.GetComponent<SkeletonGhost>() == null)
        {
            //No Need For Seperator
            this.CreateGhostEffect(this.gameObject);
        }
    }

    void CreateGhostEffect(GameObject gameObjectToCreateGhostEffectOn)
    {
        // An additive, blue-tinted trail: one ghost every 0.05 seconds, at most 10 at once;
        // registering it gives spineGhostController a handle on it.
        var spineGhost = gameObjectToCreateGhostEffectOn.AddComponent<SkeletonGhost>();
        spineGhost.additive = true;
        spineGhost.spawnRate = 0.05f;
        spineGhost.maximumGhosts = 10;
        spineGhost.fadeSpeed = 10f;
        spineGhost.textureFade = 1;
        spineGhost.color = new Color32(0, 118, 225, 0);
        spineGhost.ghostShader = this.skeletonGhostShader;
        this.spineGhostController.AddSkeletonGhost(spineGhost);
    }
    private void CharacterSystem_OnCharacterTakesDamage(CharacterController.DamageResult result)
    {
        // A hit that dealt damage plays hit or death depending on remaining health, and it always
        // spawns a hit effect; only a hit that dealt no damage but blocked some takes the block
        // path.
        if (result.DamageDealt > 0)
        {
            if (result.HealthRemaining > 0)
            {
                PlayHitAnimation();
            }
            else
            {
                PlayDeathAnimation();
            }



            var characterHitEffects = characterHitEffectFactory.Create(1f);
            characterHitEffects.transform.SetParent(transform);
            characterHitEffects.transform.localPosition = Vector3.zero;
            characterHitEffects.transform.localRotation = Quaternion.identity;
        }
        else if (result.DamageBlocked > 0)
        {
            PlayDefenceAnimation();
        }


    }

    public void SetLayer(int layer)
    {
        CharacterSkeletonAnimation.GetComponent<MeshRenderer>().sortingOrder = layer;

    }

    public SpineColourLens RequestSpineColorLens(Color color, float priority)
    {
        var fadeLens = new SpineColourLens(color, priority);
        fadeLens.SpineColour.OnValueChanged += UpdateFadeAmount;
        FadeLenses.Add(fadeLens);
        fadeLens.Always(() =>
        {
            FadeLenses.Remove(fadeLens);
            fadeLens.SpineColour.OnValueChanged -= UpdateFadeAmount;
            UpdateFadeAmount();
        });
        UpdateFadeAmount();
        return fadeLens;
    }

    void UpdateFadeAmount()
    {
        // Ascending sort, so the lens with the smallest Priority wins: with lenses at 1 and 5, the
        // one at 1 sets the colour, and with none the colour resets to opaque white.
        FadeLenses.Sort((lens1, lens2) => lens1.Priority.CompareTo(lens2.Priority));
        if (FadeLenses.Count > 0)
        {
            currentSpineColor.UpdateValue(FadeLenses[0].SpineColour.Current);
        }
        else
        {
            currentSpineColor.UpdateValue(new Color(1, 1, 1, 1));
        }
    }

    void Update()
    {
        SetFade();
    }

    void SetFade()
    {
        // With a separator, the shared property block is reapplied to each part; otherwise the
        // colour goes on myMeshRenderer's material, which Unity returns as an instance owned by
        // that renderer.
        if (this.skeletonRenderSeparator != null)
        {
            materialPropertyBlock.SetColor("_Color", this.currentSpineColor.Current);
            foreach (var partsRenderer in this.skeletonRenderSeparator.partsRenderers)
            {
                partsRenderer.MeshRenderer.SetPropertyBlock(materialPropertyBlock);
            }
        }
        else
        {
            Material material = myMeshRenderer.material;
            material.SetColor("_Color", this.currentSpineColor.Current);
        }

    }

    public void ChangeSkeletonDataAsset(SkeletonDataAsset skeletonDataAsset)
    {
        // Old lenses are dropped without being finished; if one settles later, its Remove finds
        // nothing and CheckNewPriority just re-evaluates the remaining list.
        CharacterSkeletonAnimation.skeletonDataAsset = skeletonDataAsset;
        CharacterSkeletonAnimation.Initialize(true);
        CharacterSkeletonAnimation.skeleton.SetToSetupPose();
        AnimationLenses.Clear();
        Setup();
    }

    public void ParseSkeletonData()
    {
        var skeletonDataAsset = CharacterSkeletonAnimation.SkeletonDataAsset;
        
        var animations = skeletonDataAsset.GetSkeletonData(true).Animations;
        // Counts names of the form AttackIn followed by digits; the query is lazy and is evaluated
        // again by the foreach below.
        var amountOfHitAnimations = animations.Where( characterAnimation =>
        {
            var match = attackRegex.IsMatch(characterAnimation.Name);
            if (match)
            {
                return true;
            }
            return false;
        });
        attackAnimationAmount = amountOfHitAnimations.Count();

        var hitAnimations = animations.Where(characterAnimation =>
        {
            var match = hitRegex.IsMatch(characterAnimation.Name);
            if (match)
            {
                return true;
            }
            return false;
        });
        // Likewise for names like Hit4; PlayHitAnimation picks from Hit1 up to this count.
        hitAnimationAmount = hitAnimations.Count();
        var animationStateData = CharacterSkeletonAnimation.skeletonDataAsset.GetAnimationStateData();

        // Every pair of hit animations, including an animation with itself, gets a zero mix, so
        // one hit can replace another instantly.
        foreach (var animation in hitAnimations)
        {
            foreach (var animation2 in hitAnimations)
            {
                animationStateData.SetMix(animation, animation2, 0.0f);
            }
        }
        foreach (var attackInAnimation in amountOfHitAnimations)
        {
            // For AttackIn2, group 2 is "2", so AttackIn2 to AttackOut2 gets a zero mix; SetMix by
            // name needs an AttackOut animation with the same number.
            var match = attackInAnimationRegex.Match(attackInAnimation.Name);
            var attackAnimationIndex = match.Groups[2].Value;
            var attackInAnimationName = "AttackIn" + attackAnimationIndex;
            var attackOutAnimationName = $"AttackOut{attackAnimationIndex}";

            animationStateData.SetMix(attackInAnimationName, attackOutAnimationName, 0.0f);
        }
    }

    public SpineAnimationLens AddAnimation(string animationName, int priority, IObservableValue<float> speed = null)
    {
        if (speed == null)
        {
            speed = characterSpeedSystem.ActionSpeed;
        }
        var lens = new SpineAnimationLens(animationName, priority, speed);
        AnimationLenses.Add(lens);
        // When the lens's promise settles either way, the lens leaves the list and the next
        // request or the default loop takes over.
        lens.Promise.Always(() =>
        {
            AnimationLenses.Remove(lens);
            CheckNewPriority();
        });
        CheckNewPriority();
        return lens;
    }

    public void CheckNewPriority()
    {
        // Descending sort: with requests at 5 and 2, the one at 5 plays. A new top lens restarts
        // track 0, while an unchanged top keeps playing untouched.
        AnimationLenses.Sort((lens1, lens2) => lens2.Priority.CompareTo(lens1.Priority));
        if (AnimationLenses.Count > 0)
        {

            if (CurrentLens != AnimationLenses[0])
            {
                CurrentLens = AnimationLenses[0];
                PlayLens(CurrentLens);
            }
        }
        else
        {
            // With no requests left, the default animation loops at normal speed; CurrentLens
            // keeps the last lens, and callers check its IsFinished state.
            var trackEntry = CharacterSkeletonAnimation.state.SetAnimation(0, defaultAnimation, true);
            trackEntry.TimeScale = 1f;
        }
    }

    void PlayLens(SpineAnimationLens lens)
    {
        // Played once, not looped; the lens takes the track entry so it can follow speed changes
        // and raise its events.
        var trackEntry = CharacterSkeletonAnimation.state.SetAnimation(0, lens.AnimationName, false);
        lens.SetTrackEntry(trackEntry);
    }
    #region FlipXSkeleton
    public void FlipX()
    {
        CharacterSkeletonAnimation.skeleton.FlipX = true;
    }
    #endregion

    #region Play Hit Animation

    public void PlayHitAnimation()
    {
        if ((CurrentLens == null || CurrentLens.IsFinished) || CurrentLens.Priority >= hitPriority)
        {
            // A running hit is finished first, so only one hit lens is active at a time.
            if (hitAnimationLens != null && !hitAnimationLens.IsFinished)
            {
                hitAnimationLens.Finish();
            }
            // Random.Range with int bounds excludes the upper bound: with hitAnimationAmount 6,
            // this picks Hit1 to Hit6 at a fixed speed of 1, and the lens ends itself after one
            // full play.
            hitAnimationLens = AddAnimation(this.hitAnimation + UnityEngine.Random.Range(1, hitAnimationAmount + 1), this.hitPriority, new ObservableStruct<float>(1f));
            hitAnimationLens.OnAnimationLoopCompleted += () =>
            {
                hitAnimationLens.Finish();
            };
        }
    }
    #endregion

    #region Play Death Animation

    public void PlayDeathAnimation()
    {
        if (deathAnimationLens != null && !deathAnimationLens.IsFinished)
        {
            deathAnimationLens.Finish();
        }
        // Death reuses a random hit animation at hit priority, but it is not ended on loop
        // completion, so it stays in the list until healing or another death finishes it.
        deathAnimationLens = AddAnimation(this.hitAnimation + UnityEngine.Random.Range(1, hitAnimationAmount + 1), this.hitPriority, new ObservableStruct<float>(1f));
    }
    #endregion

    #region Play Defence Animation

    public void PlayDefenceAnimation()
    {
    }
    #endregion
}

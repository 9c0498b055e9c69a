/*
 * Drives one encounter hex on the world map. It builds the node's reward information, shows an
 * avatar of the highest-value fixed reward, and fades a tutorial pointing finger in and out.
 * Whether the finger shows is decided in one place, UpdatePointyFinger. That method is re-run
 * whenever the tutorial requirement changes, the world map action queue starts or finishes
 * running, the node is selected or deselected, or the view is configured. Inside
 * UpdatePointyFinger each branch stops the opposite fade coroutine before starting its own, so two
 * fades never run together.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class MMMNodeViewEncounter : MMMNodeViewTemplate<MMMMapNodeEncounter, MMMNodeViewEncounter> {

    [SwitchBladeInject]
    private ProgressionMapPanel nodePanel;

    [SwitchBladeInject]
    private NodeRewardGenerator nodeRewardGenerator;

    [SwitchBladeInject]
    private IWorldMapStructureProvider worldMapStructureProvider;

    [SwitchBladeInject]
    private MMMWorldMapActionQueue actionQueue;

    [SwitchBladeInject]
    private IWorldMapCameraSourceProvider cameraProvider;

    [SerializeField]
    private Material shineMaterial;

    [SwitchBladeInject]
    private RewardManager rewardManager;

    private MMMMapNodeEncounter encounterNode;
    public MMMMapNodeEncounter EncounterNode { get { return encounterNode; } }

    [SwitchBladeInject]
    private TutorialTracker tracker;

    public SkeletonGraphic pointyFinger;
    private ObservableStruct<bool> isHighlight = new ObservableStruct<bool>(false);

    private Coroutine displayPointyFinger;
    private Coroutine hidePointyFinger;

    [SwitchBladeInject]
    private FillableSlotAvatarSprite.Factory spriteFactory;

    private FillableSlotAvatarSprite rewardVisualizer;
    public RectTransform rewardAvatarArea;
    public CanvasGroup rewardGroup;

    private bool isSelected;

    protected override void OnEnable()
    {
        base.OnEnable();
        tracker.CurrentRequirement.OnValueChanged += ConfigureHighlight;
        actionQueue.OnWillStartExecution += UpdatePointyFinger;
        actionQueue.OnFinishedExecution += UpdatePointyFinger;
        UpdatePointyFinger();
    }

    public override void Configure(MMMMapNodeEncounter encounterNode)
    {
        // A pooled view can be configured again for another node, so the old node's completion
        // handler is detached first; otherwise finishing the old node would rebuild this view's
        // rewards.
        if (this.encounterNode != null)
        {
            this.encounterNode.OnNodeCompletedInternal -= ConfigureRewardVisualizer;
        }

        this.encounterNode = encounterNode;

        // The finger starts fully transparent and inactive, so any later fade-in begins from alpha
        // 0.
        pointyFinger.color = new Color(1, 1, 1, 0);
        pointyFinger.gameObject.SetActive(false);
        ConfigureHighlight();
        UpdatePointyFinger();

        // Rewards are built now and rebuilt when the node completes, at which point the first-time
        // flag is recomputed from the node's state.
        ConfigureRewardVisualizer();
        encounterNode.OnNodeCompletedInternal += ConfigureRewardVisualizer;

        base.Configure(encounterNode);
    }

    private void ConfigureHighlight()
    {
        TutorialBegCompleteWorldMapEncounter completeBeg = tracker.GetActiveBeg<TutorialBegCompleteWorldMapEncounter>();
        // The view is highlighted only while the active tutorial beg of this type targets exactly
        // this node's id; with no such beg the highlight is cleared.
        if(completeBeg != null && completeBeg.NodeId == EncounterNode.Id)
        {
            isHighlight.UpdateValue(true);
        }
        else
        {
            isHighlight.UpdateValue(false);
        }

        UpdatePointyFinger();
    }

    private void ConfigureRewardVisualizer()
    {
        // The third argument is true while the node is not Complete, which makes
        // NodeRewardGenerator prefer the node's first-time rewards.
        encounterNode.SetRewardInformation(nodeRewardGenerator.GenerateRewardInformation(worldMapStructureProvider.GetZone(encounterNode.ParentZoneId).ZoneData,
                                                                                          encounterNode.EncounterData,
                                                                                          encounterNode.State != WorldMapNodeState.Complete));

        // The previous avatar sprite goes back to the pool before a new one is made, so repeated
        // calls do not stack sprites in rewardAvatarArea.
        if (rewardVisualizer != null)
        {
            rewardVisualizer.ReturnToPool();
            rewardVisualizer = null;    
        }

        // Only the single highest-value fixed reward is shown. When there is none, the group is
        // hidden by setting its alpha to 0 rather than by deactivating it.
        IUIItemResource highestRewardResource = rewardManager.GetHighestValueFixedReward(encounterNode.RewardInformation.fixedReward);
        if (highestRewardResource != null)
        {
            rewardVisualizer = spriteFactory.Create(highestRewardResource.AvatarResourcePath, rewardAvatarArea, true);
            rewardVisualizer.SetMaterial(shineMaterial);
            rewardGroup.alpha = 1;
        }
        else
        {
            rewardGroup.alpha = 0;
        }
    }

    /// <summary>
    /// Mirrors the subscriptions made in OnEnable. It stops any running fade and snaps the finger
    /// to hidden, so the view starts clean when it is enabled again.
    /// </summary>
    private void OnDisable()
    {
        tracker.CurrentRequirement.OnValueChanged -= ConfigureHighlight;
        actionQueue.OnWillStartExecution -= UpdatePointyFinger;
        actionQueue.OnFinishedExecution -= UpdatePointyFinger;

        if (hidePointyFinger!=null)
        {
            StopCoroutine(hidePointyFinger);
            hidePointyFinger = null;
        }

        if (displayPointyFinger != null)
        {
            StopCoroutine(displayPointyFinger);
            displayPointyFinger = null;
        }
        pointyFinger.color = new Color(1, 1, 1, 0);
        pointyFinger.gameObject.SetActive(false);
    }

    /// <summary>
    /// While selected the finger is hidden. Always runs on deselection whatever the reason, and
    /// hands that reason to the panel's CloseFocus.
    /// </summary>
    protected override void OnSelected(Deferred<NodeDeselectionReason> selectionPromise)
    {
        nodePanel.FocusOnEncounter(encounterNode);
        isSelected = true;
        UpdatePointyFinger();
        
        selectionPromise.Always(() =>
        {
            isSelected = false;
            UpdatePointyFinger();
            nodePanel.CloseFocus(selectionPromise.Result);
        });
    }

    /// <summary>
    /// Alpha moves by deltaTime / 0.25 per frame, so a full fade takes a quarter second; at 60 fps
    /// that is about 0.067 per frame, roughly 15 frames. The object is activated before either fade
    /// and deactivated only after a fade-out reaches 0.
    /// </summary>
    IEnumerator ShowHidePointyFinger(bool show) 
    {
        float changeRate = 0.25f;
        float targetAlpha = 0;

        if(show)
        {
            targetAlpha = 1;
        }

        pointyFinger.gameObject.SetActive(true);
        if(show)
        {
            while(pointyFinger.color.a < targetAlpha) 
            {
                float newAlpha = Mathf.Min(pointyFinger.color.a + Time.deltaTime / changeRate, targetAlpha);
                pointyFinger.color = new Color(1, 1, 1, newAlpha);
                yield return null;
            }
        } 
        else
        {
            while(pointyFinger.color.a > targetAlpha) 
            {
                float newAlpha = Mathf.Max(pointyFinger.color.a - Time.deltaTime / changeRate, targetAlpha);
                pointyFinger.color = new Color(1, 1, 1, newAlpha);
                yield return null;
            }

            pointyFinger.gameObject.SetActive(false);
        }

        // Clearing the handles at the end lets UpdatePointyFinger start a new fade later.
        displayPointyFinger = null;
        hidePointyFinger = null;
    }

    /// <summary>
    /// There are three cases. If the node is highlighted and nothing is busy, the finger fades in.
    /// If it is highlighted but the node is selected or the action queue has work, the finger fades
    /// out. If it is not highlighted, the finger fades out.
    /// </summary>
    private void UpdatePointyFinger()
    {
        if(isHighlight.Current)
        {
            if(isSelected || actionQueue.HasPending || actionQueue.IsExecuting)
            {
                // Fades out only if some alpha is showing; a finger already at 0 is left alone in
                // this busy case.
                if (pointyFinger.color.a != 0 && isHighlight.Current)
                {
                    if (displayPointyFinger != null)
                    {
                        StopCoroutine(displayPointyFinger);
                        displayPointyFinger = null;
                    }

                    if (hidePointyFinger == null)
                    {
                        hidePointyFinger = StartCoroutine(ShowHidePointyFinger(false));
                    }
                }
            }
            else
            {
                if(hidePointyFinger!=null)
                {
                    StopCoroutine(hidePointyFinger);
                    hidePointyFinger = null;    
                }

                // Starts a fade-in only if the finger is not already fully visible and no fade-in
                // is running.
                if(pointyFinger.color.a != 1 && displayPointyFinger == null)
                {
                    displayPointyFinger = StartCoroutine(ShowHidePointyFinger(true));    
                }
            }
        }
        else
        {
            if (displayPointyFinger != null)
            {
                StopCoroutine(displayPointyFinger);
                displayPointyFinger = null;
            }

            // This runs even when alpha is already 0. The coroutine then skips its loop and just
            // deactivates the finger object.
            if (hidePointyFinger == null)
            {
                hidePointyFinger = StartCoroutine(ShowHidePointyFinger(false));
            }
        }
    }
}

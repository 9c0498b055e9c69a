/*
 * Encounter variant of MMMMapNode: its NodeData, and so its Id, comes from the injected encounter
 * scriptable. It shows a pooled view from the injected factory, laid out in the map area's
 * NodeLayout.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Debugging;
using DALRARA.SwitchBlade.Util.Services;
using UnityEngine;

public class MMMMapNodeEncounter : MMMMapNode
{
  [SwitchBladeInject]
  private WorldMapNodeEncounterScriptable encounterData;
  [SwitchBladeInject]
  private ProgressionMapArea mapArea;
  [SwitchBladeInject]
  private MMMNodeViewTemplate<MMMMapNodeEncounter, MMMNodeViewEncounter>.Factory viewFactory;

  private MMMNodeViewEncounter currentView;
  private RewardInformation rewardInformation;

  public WorldMapNodeEncounterScriptable EncounterData
  {
    get
    {
      return encounterData;
    }
  }

  public RewardInformation RewardInformation
  {
    get
    {
      return rewardInformation;
    }
  }

  public override BaseWorldMapNodeScriptable NodeData
  {
    get
    {
      return encounterData;
    }
  }

  public void SetRewardInformation(RewardInformation rewardInformation)
  {
    this.rewardInformation = rewardInformation;
  }

  protected override void ShowView()
  {
    if (currentView == null)
    {
      // Creates a view only when none is held, so repeated ShowView calls keep a single view.
      currentView = viewFactory.Create(this, mapArea.NodeLayout);
    }
  }

  protected override void HideView()
  {
    if (currentView != null)
    {
      // The view goes back to the pool and the reference is cleared, so the next ShowView creates
      // a fresh one.
      viewFactory.ReturnToPool(currentView);
      currentView = null;
    }
  }
}

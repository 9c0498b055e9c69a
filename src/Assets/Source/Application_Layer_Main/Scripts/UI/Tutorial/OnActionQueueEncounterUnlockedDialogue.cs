using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Dialog;
using UnityEngine;

/// <summary>
/// This class is used in the event that you want to define dialogue in a json that will play when an encounter has just been
/// unlocked on the world map. To add unlocked dialogue to a given encounter once you have defined it in json, just add this class
/// to the "OnNodeCurrentStatusUnlocked" event, and set the priority as needed.
/// </summary>
public class OnActionQueueEncounterUnlockedDialogue : MonoBehaviour, IQueueableActionResponder
{
    [SerializeField] private int priority;

    [SwitchBladeInject]
    private RenroRiaDialogService dialogueService;

    [SwitchBladeInject]
    private MMMNodeViewEncounter encounterNodeView;

    public void DispatchEvent(NodeDispatchTrigger trigger, IPriorityActionQueue actionQueue, ISwitchBladeWrapper provider = null)
    {
        // Nothing is queued when the encounter has no unlocked dialog id, so such encounters add
        // no step to the queue.
        if (actionQueue != null && !string.IsNullOrEmpty(encounterNodeView.EncounterNode.EncounterData.NodeUnlockedDialogId))
        {
            var action = new SimplePrioritizedAction("dialogue", priority);
            action.OnStart += () =>
            {
                var dialog = dialogueService.StartDialog(encounterNodeView.EncounterNode.EncounterData.NodeUnlockedDialogId);
                // The action keeps the queue held until the dialog's HasFinished callback runs.
                dialog.HasFinished.Always(() =>
                {
                    action.Finish();
                });
            };

            actionQueue.Enqueue(action);
        }
    }
}

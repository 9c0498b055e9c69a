/*
 * Runs the dialogue named by dialogueKey while the component is enabled, and asks it to finish on
 * disable.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Dialog;

public class BlockedDialogueConfig : SwitchBladeInitializableBehaviour {

    [SwitchBladeInject]private RenroRiaDialogService dialogueService;
    [SerializeField]private string dialogueKey;

    private IPendingDialog activeDialogue;

    protected override void OnEnable() {
        // An earlier dialog that is still running is finished first, so re-enabling never leaves
        // two of them open.
        if (activeDialogue != null && !activeDialogue.HasFinished.IsResolved()) {
            activeDialogue.RequestFinish();
        }
        activeDialogue = dialogueService.StartDialog(dialogueKey);
    }

    public void OnDisable() {
        if (activeDialogue != null && !activeDialogue.HasFinished.IsResolved()) {
            activeDialogue.RequestFinish();
        }
    }
}

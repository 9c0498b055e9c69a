/*
 * When dispatched, starts the dialogue named by dialogueKey. If an OnFinish dispatcher is set, it
 * dispatches once the dialog's finish promise settles, whether resolved or rejected.
 */
using UnityEngine;
using DALRARA.SwitchBlade;

public class OnActionTriggerDialogue : MonoBehaviour, IActionResponder {
    [SwitchBladeInject]
    private RenroRiaDialogService dialogService;
    [SerializeField] private string dialogueKey;
    [SerializeField] private BaseDispatcher OnFinish;
    
    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
        var pendingDialog = dialogService.StartDialog(dialogueKey);
        if(OnFinish != null) {
            pendingDialog.HasFinished.Always(() => {
                OnFinish.Dispatch();
            });
        }
    }
}

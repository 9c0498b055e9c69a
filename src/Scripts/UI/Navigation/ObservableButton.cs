/*
 * A Button that reports whether it can be interacted with as an observable value, refreshed on
 * every visual state transition.
 */
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using UnityEngine.UI;

public class ObservableButton : Button
{
    ObservableStruct<bool> currentInteractionState;

    public ObservableStruct<bool> CurrentInteractionState
    {
        get
        {
            // Created on first access with the current interactable state, so reading it before
            // any transition still gives a correct value.
            if(currentInteractionState == null)
            {
                currentInteractionState = new ObservableStruct<bool>(IsInteractable());
            }

            return currentInteractionState;
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);

        // Runs after the base transition on each state change and pushes the current
        // IsInteractable result into the observable.
        this.CurrentInteractionState.UpdateValue(this.IsInteractable());
    }
}

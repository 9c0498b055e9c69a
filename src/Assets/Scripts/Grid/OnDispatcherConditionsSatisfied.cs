/*
 * Combines every IDispatcherCondition on the same GameObject into one observable bool that is true
 * only while all of them report true. It dispatches whenever that bool is true and firing is still
 * allowed. Each condition's change event feeds CheckDispatcherConditionsSatisfied, and the
 * aggregate's own change event drives DispatchIfAllConditionsSatisfied.
 */
using System.Linq;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using UnityEngine;


/// <summary>
/// Dispatches this <c>OnDispatcherConditionsSatisfied</c> when all <see cref="IDispatcherCondition"/>'s
/// attached are satisfied.
/// </summary>
/// <remarks>
/// If this <c>OnDispatcherConditionsSatisfied</c> should only fire once
/// set the <c>fireOnce</c> property to <code>true</code>.
/// </remarks>
public class OnDispatcherConditionsSatisfied : BaseDispatcher
{
	private IDispatcherCondition[] dispatcherConditions;

    private ObservableStruct<bool> allConditionsSatisfied 
        = new ObservableStruct<bool>(false);

    private bool canFire = true;

    [SerializeField]
    private bool fireOnce;

    protected override void Initialized()
    {
        base.Initialized();

        gameObject.InitializeChildren(false);

        dispatcherConditions = gameObject.GetComponents<IDispatcherCondition>();

        foreach (var condition in dispatcherConditions)
        {
            condition.ObservableCondition.OnValueChanged += CheckDispatcherConditionsSatisfied;
        }

        // The aggregate is computed before its change handler is attached. The explicit call after
        // attaching then handles conditions that are already satisfied at initialization.
        CheckDispatcherConditionsSatisfied();

        allConditionsSatisfied.OnValueChanged += DispatchIfAllConditionsSatisfied;

        DispatchIfAllConditionsSatisfied();
    }

    private void CheckDispatcherConditionsSatisfied()
    {
        // All over an empty array is true, so a GameObject with no conditions dispatches during
        // initialization.
        allConditionsSatisfied.UpdateValue(dispatcherConditions.All(x => x.ObservableCondition.Current == true));
    }

    private void DispatchIfAllConditionsSatisfied()
    {
        if (canFire &&
            allConditionsSatisfied.Current)
        {
            Dispatch();

            if (fireOnce)
            {
                canFire = false;

                allConditionsSatisfied.OnValueChanged -= DispatchIfAllConditionsSatisfied;
            }
        }
    }
}

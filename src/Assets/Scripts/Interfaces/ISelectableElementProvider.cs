/*
 * Holds a reference element and raises an event carrying an updated element.
 */
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.CoroutineManagement;

public interface ISelectableElementProvider
{
    event System.Action<ISelectableElement> OnElementUpdate;

    ISelectableElement ReferenceElement { get; }
}

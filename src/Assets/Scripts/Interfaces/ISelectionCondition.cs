/*
 * Observable lists of the characters allowed as capture targets and as active targets.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;

public interface ISelectionCondition
{
    IObservableValue<IList<CharacterController>> PermissibleCaptureTargets { get; }
    IObservableValue<IList<CharacterController>> PermissibleActiveTargets { get; }
}

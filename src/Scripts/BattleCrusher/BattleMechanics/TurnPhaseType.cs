/*
 * Four turn phase markers: the begin and end of prepare and the begin and end of execute.
 */
using DALRARA.SwitchBlade.Util;

public enum TurnPhaseType {
	BeginPrepare,
	EndPrepare,
	BeginExecute,
	EndExecute
}

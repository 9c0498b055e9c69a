/*
 * Sequence step that exposes promises for its start and finish, plus a method that finishes it.
 */
using DALRARA.SwitchBlade.Util.Promise;

public interface IWorldMapSequenceItem {

	IPromise PromiseOnStart { get; }

	IPromise PromiseOnFinish { get; }

	void Finish();
}

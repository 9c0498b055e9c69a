using DALRARA.SwitchBlade.Util.Promise;

namespace DALRARA.SwitchBlade.Util {
	public interface ISequenceItem {
		string ItemName { get; }
		int OrderInSequence { get; }
		IPromise PromiseOnStart { get; }
		IPromise PromiseOnFinish { get; }
		void Finish();
	}
}

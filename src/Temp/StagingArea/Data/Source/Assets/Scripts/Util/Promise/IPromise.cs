using System;

namespace DALRARA.SwitchBlade.Util.Promise {

	/// <summary>
	/// The consumer's view of a Deferred: attach callbacks and query the state, but never resolve or reject.
	/// </summary>
	public interface IPromise {

		Exception Error { get; }

		IPromise Done(Action callback);

		IPromise Fail(Action<Exception> callback);

		IPromise Always(Action callback);

		bool IsResolved();

		bool IsPending();

		bool IsRejected();
	}
}

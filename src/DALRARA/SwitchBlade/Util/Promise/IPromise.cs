using System;

namespace DALRARA.SwitchBlade.Util.Promise {
	public interface IPromise {
		Exception Error { get; }

		object DebugObject { get; set; }

		IPromise Done(Action callback);

		IPromise Fail(Action<Exception> callback);

		IPromise Always(Action callback);

		bool IsResolved();

		bool IsPending();

		bool IsRejected();
	}
}

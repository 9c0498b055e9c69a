using System;

namespace DALRARA.SwitchBlade.Util.Promise {
	public interface IPromise<TResult> : IPromise {
		TResult Result { get; }

		IPromise<TResult> Done(Action<TResult> callback);

		new IPromise<TResult> Fail(Action<Exception> callback);

		new IPromise<TResult> Always(Action callback);
	}
}

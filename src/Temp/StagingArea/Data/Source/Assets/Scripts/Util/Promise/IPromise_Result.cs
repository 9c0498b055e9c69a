using System;

namespace DALRARA.SwitchBlade.Util.Promise {

	/// <summary>
	/// A promise that resolves with a result value.
	/// </summary>
	public interface IPromise<TResult> : IPromise {

		TResult Result { get; }

		IPromise<TResult> Done(Action<TResult> callback);

		new IPromise<TResult> Fail(Action<Exception> callback);

		new IPromise<TResult> Always(Action callback);
	}
}

using UnityEngine;

namespace DALRARA.SwitchBlade.Util.Promise {

	/// <summary>
	/// Lets a coroutine wait on a promise: keeps waiting while the promise is pending.
	/// </summary>
	public class PromiseYieldInstruction : CustomYieldInstruction {

		private readonly IPromise promise;

		public PromiseYieldInstruction(IPromise promise) {
			this.promise = promise;
		}

		public override bool keepWaiting {
			get { return promise != null && promise.IsPending(); }
		}
	}
}

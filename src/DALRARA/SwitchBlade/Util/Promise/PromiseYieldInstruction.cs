using UnityEngine;

namespace DALRARA.SwitchBlade.Util.Promise {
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

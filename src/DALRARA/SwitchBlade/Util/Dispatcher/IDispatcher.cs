using System;

namespace DALRARA.SwitchBlade.Util.Dispatcher {
	public interface IDispatcher {
		void Invoke(Action fn);
	}
}

using UnityEngine;

namespace DALRARA.SwitchBlade.Util {
	public interface IScreenResolutionService {
		Resolution TargetScreenResolution { get; }
	}
}

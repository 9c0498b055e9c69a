using System;
using UnityEngine;

namespace DALRARA.SwitchBlade.Util {
	public class AssetTypeAttribute : PropertyAttribute {
		public Type Type;

		public AssetTypeAttribute(Type type) {
			Type = type;
		}
	}
}

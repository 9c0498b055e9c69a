/*
 * Describes a weapon definition through its identifiers, equipment, weapon type, damage type and
 * tier power curve, plus the UI resource paths it inherits.
 */
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public interface IWeaponBase : IUIItemResource {

	string BaseID {
		get;
	}

	string LocalizedID {
		get;
	}

	Equipment Equipment {
		get;
	}

	WeaponType WeaponType {
		get;
	}

	DamageType DamageType {
		get;
	}

	AnimationCurve PowerCurveForTier {
		get;
	}
}

/*
 * Read-only view of a weapon definition edited as a Unity asset. Private serialized fields are set
 * in the inspector and exposed through IWeaponBase and IUIItemResource getters. The power curve
 * sits above the first header group. Tags, type, assets, equipment and UI placement are grouped
 * with Header and Space attributes.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Inventory/Weapons")]
public class WeaponBaseScriptable : ScriptableObject, IWeaponBase, IUIItemResource
{
	[SerializeField]
	private AnimationCurve _powerCurveForTier;

	[Header("IDs & Tags")]
	[SerializeField]
	private string _baseID;

	[SerializeField]
	private string _localizedID;

	[SerializeField]
	private List<WeaponRewardTag> _rewardTag;


	[Space(15)]
	[SerializeField]
	private WeaponType _weaponType;

	[SerializeField]
	private DamageType _damageType;


	[Space(5)]
	[Header("Assets")]
	[SerializeField]
	private string _avatarResourcePath;

	[SerializeField]
	private string _complexResourcePath;


	[Space(5)]
	[Header("Logic")]
	[SerializeField]
	[DALRARA.SwitchBlade.Util.ScriptableObject("Assets")]
	[FormerlySerializedAs("_abilities")]
	private Equipment equipment;


	[Space(5)]
	[Header("UI")]
	[SerializeField]
	private NavigablePanelScriptable _flowLocation;

	public string BaseID
	{
		get { return _baseID; }
	}

	public string AvatarResourcePath
	{
		get { return _avatarResourcePath; }
	}

	public string LocalizedID
	{
		get { return _localizedID; }
	}

	public string ComplexAssetPath
	{
		get { return _complexResourcePath; }
	}

	public Equipment Equipment
	{
		get { return equipment; }
	}

	public IList<WeaponRewardTag> RewardTag
	{
		// Wraps the serialized list read-only. Callers can read the tags but cannot change them
		// through this property.
		get { return _rewardTag.AsReadOnly(); }
	}

	public NavigablePanelScriptable LocationInFlow
	{
		get { return _flowLocation; }
	}

	public WeaponType WeaponType
	{
		get { return _weaponType; }
	}

	public DamageType DamageType
	{
		get { return _damageType; }
	}

	public AnimationCurve PowerCurveForTier
	{
		get { return _powerCurveForTier; }
	}
}

using UnityEngine;
using System.Collections.Generic;
using DALRARA.SwitchBlade.Util;

[CreateAssetMenu(menuName = "Inventory/Character")]
public class CharacterBaseScriptable : ScriptableObject, ICharacterBase, IUIItemResource
{
	[Header("IDs & Tags")]
	[SerializeField]
	private string _baseID;

	[SerializeField]
	private string _localizedID;

	[SerializeField]
	private List<CharacterRewardTag> _rewardTag = new List<CharacterRewardTag>();

	[Space(5)]
	[Header("Assets")]
	[SerializeField]
	private string _avatarResourcePath;

	[SerializeField]
	private string _complexResourcePath;

	[SerializeField]
	private string _spineResourcePath;

	[SerializeField]
	private Vector2 _spineOffsetUI;

	[SerializeField]
	private float _spineZoomUI = 1f;

	[SerializeField]
	private Vector2 _spineOffsetFullUI;

	[SerializeField]
	private float _spineZoomFullUI = 1f;

	[SerializeField]
	private float _spineScaleCombat = 1f;

	[SerializeField]
	private WeakAssetReference _backgroundMusic = new WeakAssetReference();

	[Space(5)]
	[Header("Stats")]
	[SerializeField]
	private CombatBaseStatGroupScriptable _combatBaseStatGroup;

	[SerializeField]
	private CombatBaseStatGrowthScriptable _healthStatGrowth;

	[SerializeField]
	private CombatBaseStatGrowthScriptable _redDamageStatGrowth;

	[SerializeField]
	private CombatBaseStatGrowthScriptable _greenDamageStatGrowth;

	[SerializeField]
	private CombatBaseStatGrowthScriptable _blueDamageStatGrowth;

	[SerializeField]
	private CombatBaseStatGrowthScriptable _purpleDamageStatGrowth;

	[SerializeField]
	private CombatBaseStatGrowthScriptable _maxAttackStatGrowth;

	[SerializeField]
	private CombatTierStatBonusesScriptable _combatTierBonuses;

	[Space(5)]
	[Header("Weapons")]
	[SerializeField]
	private List<WeaponSlotInformation> _weaponSlots = new List<WeaponSlotInformation>();

	public string BaseID => _baseID;
	public string LocalizedID => _localizedID;
	public IList<CharacterRewardTag> RewardTag => _rewardTag.AsReadOnly();
	public string AvatarResourcePath => _avatarResourcePath;
	public string ComplexAssetPath => _complexResourcePath;
	public string SpineResourcePath => _spineResourcePath;
	public Vector2 SpineOffsetUI => _spineOffsetUI;
	public float SpineZoomUI => _spineZoomUI;
	public Vector2 SpineOffsetFullUI => _spineOffsetFullUI;
	public float SpineZoomFullUI => _spineZoomFullUI;
	public float SpineScaleCombat => _spineScaleCombat;
	public IWeakAssetReference CharacterBackgroundMusicWeakReference => _backgroundMusic;
	public CombatBaseStatGroupScriptable CombatBaseStatGroup => _combatBaseStatGroup;
	public ICombatBaseStatGrowth HealthStatGrowth => _healthStatGrowth;
	public ICombatBaseStatGrowth RedDamageStatGrowth => _redDamageStatGrowth;
	public ICombatBaseStatGrowth GreenDamageStatGrowth => _greenDamageStatGrowth;
	public ICombatBaseStatGrowth BlueDamageStatGrowth => _blueDamageStatGrowth;
	public ICombatBaseStatGrowth PurpleDamageStatGrowth => _purpleDamageStatGrowth;
	public ICombatBaseStatGrowth MaxAttackStatGrowth => _maxAttackStatGrowth;
	public CombatTierStatBonusesScriptable CombatTierBonuses => _combatTierBonuses;

	public IList<IWeaponSlotInformation> WeaponSlotInformation
	{
		get { return _weaponSlots.ConvertAll((slot) => (IWeaponSlotInformation)slot); }
	}
}

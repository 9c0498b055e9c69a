/*
 * Read-only view of a crystal definition edited as a Unity asset. The fields are serialized
 * privately and set in the inspector. The getters expose them through ICrystalBase and
 * IUIItemResource, so code elsewhere reads crystal data through those interfaces and not through
 * the asset type. The Header and Space attributes only group the fields in the inspector. The
 * initializer values act as defaults for newly created assets. Assets that are already saved keep
 * their stored values.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Inventory/Crystal")]
public class CrystalBaseScriptable : ScriptableObject, ICrystalBase, IUIItemResource
{
	[Header("IDs & Tags")]
	[SerializeField]
	private string _baseID;

	[SerializeField]
	private string _localizedID;

	[SerializeField]
	private List<CrystalRewardTag> _rewardTag;

	[SerializeField]
	private int _priority;


	[Space(5)]
	[Header("Assets")]
	[SerializeField]
	private string _avatarResourcePath;

	[SerializeField]
	private string _complexResourcePath;


	[Space(5)]
	[Header("Timer Info")]
	[SerializeField]
	private double _timeToUnlock;

	[Space(5)]
	[Header("Reward Info")]
	[SerializeField]
	private LotteryRewards _lotteryRewards;

	[SerializeField]
	private FixedRewards _fixedRewards;


	[Space(5)]
	[Header("UI")]
	[SerializeField]
	private NavigablePanelScriptable _flowLocation;

	/// <summary>
	/// Defaults to true, so a new crystal's timer can be skipped unless the asset turns this off.
	/// </summary>
	[SerializeField]
	private bool _timerSkippable = true;
	
	
	[Space(5)]
	[Header("Drop Rate Modifiers")]

	[SerializeField]
	private float _dropRateModifierContribution = 0.02f;

	[SerializeField]
	private bool _willResetDropRateModifier = true;
	
	public string BaseID
	{
		get { return _baseID; }
	}

	public string LocalizedID
	{
		get { return _localizedID; }
	}

	public string ComplexAssetPath
	{
		get { return _complexResourcePath; }
	}

	public double TimeToUnlock
	{
		get { return _timeToUnlock; }
	}

	public bool IsTimerSkippable
	{
		get { return _timerSkippable; }
	}

	public string AvatarResourcePath
	{
		get { return _avatarResourcePath; }
	}

	/// <summary>
	/// AsReadOnly wraps the serialized list, so callers cannot add or remove tags through this
	/// property. If the list were null, the call would throw.
	/// </summary>
	public IList<CrystalRewardTag> RewardTag
	{
		get { return _rewardTag.AsReadOnly(); }
	}

	/// <summary>
	/// Returns the serialized object typed as its interface, so callers see only ILotteryRewards
	/// members.
	/// </summary>
	public ILotteryRewards LotteryRewards
	{
		get { return _lotteryRewards; }
	}

	public IFixedRewards FixedRewards
	{
		get { return _fixedRewards; }
	}

	public float DropRateModifierContribution
	{
		get { return _dropRateModifierContribution; }
	}

	public bool WillResetDropRateModifier
	{
		get { return _willResetDropRateModifier; }
	}
	
	public NavigablePanelScriptable LocationInFlow
	{
		get { return _flowLocation; }
	}

	public int Priority
	{
		get { return _priority; }
	}
}

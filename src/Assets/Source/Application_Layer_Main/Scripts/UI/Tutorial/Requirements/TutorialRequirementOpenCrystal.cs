/*
 * Tutorial step for opening a crystal of a given base type. It counts as met once the player owns
 * no crystal of that base, and forcing it grants the rewards of those crystals and removes them.
 */
using DALRARA.SwitchBlade.Util.Lenses;

public class TutorialRequirementOpenCrystalDescriptor : BaseTutorialRequirementDescriptor
{
	public CrystalBaseScriptable CrystalBase;
}

public class TutorialRequirementOpenCrystal : TutorialRequirement
{
	public TutorialRequirementOpenCrystal(TutorialRequirementOpenCrystalDescriptor descriptor,
											Inventory inventory,
											RewardManager rewardManager,
											MMMSaveManager saveManager,
											MMMNavigablePanelDatabase panelDatabase,
											RenroRiaSceneDatabase sceneDatabase) : base(descriptor)
	{
		CrystalBaseId = descriptor.CrystalBase.BaseID;
		this.inventory = inventory;
		this.rewardManager = rewardManager;
		this.saveManager = saveManager;
		AddBeg(new TutorialBegNavigateToScene(sceneDatabase.Menu));
		AddBeg(new TutorialBegNavigateToMenuTab(panelDatabase.Home));
		AddBeg(new TutorialBegOpenCrystal(CrystalBaseId));
		SetAvailable();
	}

	public string CrystalBaseId { get; private set; }

	public override void UpdateSatisfaction()
	{
		if (!IsSatisfied.Current)
		{
			var ownedCrystals = inventory.GetAllCrystals();
			var hasCrystalInInventory = false;
			// Base ids compare case-insensitively. One owned match means the crystal is still
			// unopened, so the requirement stays unsatisfied.
			foreach (var crystal in ownedCrystals)
			{
				if (string.Compare(crystal.CrystalBase.BaseID, CrystalBaseId, true) == 0)
				{
					hasCrystalInInventory = true;
					break;
				}
			}

			if (!hasCrystalInInventory)
			{
				SetSatisfied();
			}
		}
	}

	protected override void DoSatisfy()
	{
		// All reward grants and deletions happen between requesting the deferred save and
		// finishing it.
		var deferredSave = saveManager.RequestDeferredSave();
		var ownedCrystals = inventory.GetAllCrystals();
		foreach (var crystal in ownedCrystals)
		{
			if (string.Compare(crystal.CrystalBase.BaseID, CrystalBaseId, true) == 0)
			{
				// Each matching crystal has its fixed and lottery rewards granted and collected,
				// then is deleted from the inventory, which is what UpdateSatisfaction later
				// checks for.
				rewardManager.GetRewards(crystal.FixedRewards, crystal.LotteryRewards, null);
				rewardManager.CollectRewards(null, 0);

				inventory.DeleteCrystal(crystal.InstanceID);
			}
		}

		deferredSave.Finish();
	}

	private Inventory inventory;
	private RewardManager rewardManager;
	private MMMSaveManager saveManager;
}

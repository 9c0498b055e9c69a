/*
 * Tutorial step that is met while at least the descriptor's number of characters are equipped. It
 * steers the player to the Team tab and can equip characters itself when forced.
 */
using UnityEngine;

public class TutorialRequirementEquipNumCharactersDescriptor : BaseTutorialRequirementDescriptor
{
	public int NumCharactersToEquip;
}

public class TutorialRequirementEquipNumCharacters : TutorialRequirement
{
	public TutorialRequirementEquipNumCharacters(TutorialRequirementEquipNumCharactersDescriptor descriptor,
													Inventory inventory,
													RenroRiaSceneDatabase sceneDatabase,
													MMMNavigablePanelDatabase panelDatabase) : base(descriptor)
	{
		numRequiredEquippedCharacters = descriptor.NumCharactersToEquip;
		this.inventory = inventory;
		AddBeg(new TutorialBegNavigateToScene(sceneDatabase.Menu));
		AddBeg(new TutorialBegNavigateToMenuTab(panelDatabase.Team));
		AddBeg(new TutorialBegEquipNumCharacters(numRequiredEquippedCharacters));
		SetAvailable();
	}

	/// <summary>
	/// Unlike the other requirements here, this one can revert. With 3 required, 2 equipped stays
	/// unsatisfied, 3 sets it satisfied, and dropping back to 2 clears it again.
	/// </summary>
	public override void UpdateSatisfaction()
	{
		var numEquippedCharacters = inventory.GetNumEquippedCharacters();
		if (IsSatisfied.Current)
		{
			if (numEquippedCharacters < numRequiredEquippedCharacters)
			{
				SetUnsatisfied();
			}
		}
		else
		{
			if (numEquippedCharacters >= numRequiredEquippedCharacters)
			{
				SetSatisfied();
			}
		}
	}

	protected override void DoSatisfy()
	{
		var equippedCharacters = inventory.GetNumEquippedCharacters();
		if (equippedCharacters < numRequiredEquippedCharacters)
		{
			var allCharacters = inventory.GetAllCharacters();
			// Slots are filled only when the inventory owns at least the required number of
			// characters. Otherwise it logs an error and equips nothing.
			if (allCharacters.Count >= numRequiredEquippedCharacters)
			{
				var loadout = inventory.GetCharacterLoadOut();
				// Walks the loadout slots, equipping unequipped characters into empty slots, and
				// stops as soon as the equipped count reaches the requirement.
				for (int i = 0; i < loadout.Count; i++)
				{
					if (string.IsNullOrEmpty(loadout[i].SlottedItem))
					{
						foreach (var character in allCharacters)
						{
							if (!inventory.IsCharacterEquipped(character.ItemInformation.InstanceID))
							{
								inventory.EquipCharacter(loadout[i].SlotIndex, character.ItemInformation.InstanceID);
							}
						}
					}

					if (inventory.GetNumEquippedCharacters() >= numRequiredEquippedCharacters)
					{
						break;
					}
				}
			}
			else
			{
				Snitch.LogError("Not enough characters in inventory to equip required amount!");
			}
		}
	}

	/// <summary>
	/// The default of 1 is replaced by the descriptor value in the constructor.
	/// </summary>
	private int numRequiredEquippedCharacters = 1;
	private Inventory inventory;
}

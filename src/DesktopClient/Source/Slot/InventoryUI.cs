using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;

public class InventoryUI
{
    [SwitchBladeInject]
    private Inventory inventory;
    [SwitchBladeInject]
    private SequencePanelService sequencePanelService;
    [SwitchBladeInject]
    private SelectableCharacterWrapperFactory characterWrapperFactory;
    [SwitchBladeInject]
    private SelectableWeaponWrapperFactory weaponWrapperFactory;
    [SwitchBladeInject]
    private SelectableCrystalWrapperFactory crystalWrapperFactory;
    [SwitchBladeInject]
    private UICharacterSlotFactory characterSlotFactory;
    [SwitchBladeInject]
    private UICrystalSlotFactory crystalSlotFactory;
    [SwitchBladeInject]
    private UIWeaponSlotFactory weaponSlotFactory;

    private List<IUISlot> characterLoadOut;
    private IUISlot crystalLoadOut;

    public ILens<ISelectableElement> GetWrappedItem(string instanceID)
    {
        if (string.IsNullOrEmpty(instanceID))
        {
            return null;
        }

        ISelectableElement element = null;
        var character = inventory.GetCharacter(instanceID);
        if (character != null)
        {
            element = characterWrapperFactory.Create(character, sequencePanelService);
        }
        var weapon = element == null ? inventory.GetWeapon(instanceID) : null;
        if (weapon != null)
        {
            element = weaponWrapperFactory.Create(weapon, sequencePanelService);
        }
        var crystal = element == null ? inventory.GetCrystal(instanceID) : null;
        if (crystal != null)
        {
            element = crystalWrapperFactory.Create(crystal, sequencePanelService);
        }
        return Wrap(element);
    }

    private static ILens<ISelectableElement> Wrap(ISelectableElement element)
    {
        if (element == null)
        {
            return null;
        }

        var lens = new MutableLens<ISelectableElement>();
        lens.SetData(element);
        lens.FinishDelegate = (finished) => finished.Data.Cleanup();
        return lens;
    }

    public IList<ILens<ISelectableElement>> GetAllCharacters()
    {
        var result = new List<ILens<ISelectableElement>>();
        foreach (var character in inventory.GetAllCharacters())
        {
            result.Add(Wrap(characterWrapperFactory.Create(character, sequencePanelService)));
        }
        return result;
    }

    public IList<ILens<ISelectableElement>> GetAllWeapons()
    {
        var result = new List<ILens<ISelectableElement>>();
        foreach (var weapon in inventory.GetAllWeapons())
        {
            result.Add(Wrap(weaponWrapperFactory.Create(weapon, sequencePanelService)));
        }
        return result;
    }

    public IList<ILens<ISelectableElement>> GetAllCrystals()
    {
        var result = new List<ILens<ISelectableElement>>();
        foreach (var crystal in inventory.GetAllCrystals())
        {
            result.Add(Wrap(crystalWrapperFactory.Create(crystal, sequencePanelService)));
        }
        return result;
    }

    public IList<IUISlot> GetCharacterLoadOut()
    {
        if (characterLoadOut == null)
        {
            characterLoadOut = new List<IUISlot>();
            foreach (var slot in inventory.GetCharacterLoadOut())
            {
                characterLoadOut.Add(characterSlotFactory.Create(slot));
            }
            for (int i = 0; i < characterLoadOut.Count; i++)
            {
                characterLoadOut[i].ConfigureSiblings(
                    characterLoadOut[(i + characterLoadOut.Count - 1) % characterLoadOut.Count],
                    characterLoadOut[(i + 1) % characterLoadOut.Count]);
            }
        }
        return characterLoadOut;
    }

    public IUISlot GetCrystalLoadOut()
    {
        if (crystalLoadOut == null)
        {
            crystalLoadOut = crystalSlotFactory.Create(inventory.GetCrystalLoadOut());
        }
        return crystalLoadOut;
    }

    public IUISlot GetWrappedSlottedItem(string instanceID)
    {
        if (string.IsNullOrEmpty(instanceID))
        {
            return null;
        }
        foreach (UICharacterSlot slot in GetCharacterLoadOut())
        {
            if (slot.Slot.SlottedItem == instanceID)
            {
                return slot;
            }
        }
        if (inventory.IsCrystalEquipped(instanceID))
        {
            return GetCrystalLoadOut();
        }
        foreach (var character in inventory.GetAllCharacters())
        {
            foreach (var weaponSlot in character.EquippedWeapons)
            {
                if (weaponSlot.SlottedItem == instanceID)
                {
                    return weaponSlotFactory.Create(weaponSlot);
                }
            }
        }
        return null;
    }
}

using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using Zenject;

public abstract class UISlotBase : IUISlot
{
    [SwitchBladeInject]
    protected InventoryUI inventoryUI;
    [SwitchBladeInject]
    protected Inventory inventory;

    private ILens<ISelectableElement> element;
    private string elementID;

    public event SlotChanged SlotChanged = delegate { };

    protected abstract string SlottedItem { get; }

    public ILens<ISelectableElement> Element
    {
        get
        {
            if (elementID != SlottedItem)
            {
                if (element != null)
                {
                    element.Finish();
                }
                elementID = SlottedItem;
                element = inventoryUI.GetWrappedItem(elementID);
            }
            return element;
        }
    }

    public IUISlot NextSlot { get; private set; }

    public IUISlot PreviousSlot { get; private set; }

    public abstract void SetElement(ILens<ISelectableElement> value);

    public void ConfigureSiblings(IUISlot previousSlot, IUISlot nextSlot)
    {
        PreviousSlot = previousSlot;
        NextSlot = nextSlot;
    }

    protected void OnSlotChanged()
    {
        SlotChanged();
    }

    protected static string IDOf(ILens<ISelectableElement> value)
    {
        return value == null || value.Data == null ? string.Empty : value.Data.InstanceID;
    }

    public virtual void Cleanup()
    {
        if (element != null)
        {
            element.Finish();
            element = null;
        }
        elementID = null;
    }
}

public abstract class UILoadoutSlot : UISlotBase
{
    public ISlot Slot { get; private set; }

    protected UILoadoutSlot(ISlot slot)
    {
        Slot = slot;
        Slot.SlotChanged += OnSlotChanged;
    }

    protected override string SlottedItem { get { return Slot.SlottedItem; } }
}

public class UICharacterSlot : UILoadoutSlot
{
    public UICharacterSlot(ISlot slot) : base(slot)
    {
    }

    public override void SetElement(ILens<ISelectableElement> value)
    {
        if (Slot.IsEditable)
        {
            inventory.EquipCharacter(Slot.SlotIndex, IDOf(value));
        }
    }
}

public class UICrystalSlot : UILoadoutSlot
{
    public UICrystalSlot(ISlot slot) : base(slot)
    {
    }

    public override void SetElement(ILens<ISelectableElement> value)
    {
        var slot = Slot as Slot;
        if (slot != null && Slot.IsEditable)
        {
            slot.Set(IDOf(value));
        }
    }
}

public class UIWeaponSlot : UISlotBase
{
    public IWeaponSlot Slot { get; private set; }

    public UIWeaponSlot(IWeaponSlot slot)
    {
        Slot = slot;
        Slot.SlotChanged += OnSlotChanged;
    }

    public WeaponType WeaponType { get { return Slot.WeaponType; } }

    public DamageType DamageType { get { return Slot.DamageType; } }

    protected override string SlottedItem { get { return Slot.SlottedItem; } }

    public override void SetElement(ILens<ISelectableElement> value)
    {
        string id = IDOf(value);
        if (id.Length > 0)
        {
            inventory.EquipWeapon(Slot.Owner, Slot.SlotIndex, id);
            return;
        }
        var slot = Slot as WeaponSlot;
        if (slot != null && slot.SlottedItem.Length > 0)
        {
            slot.Set(string.Empty);
            inventory.WriteToSaveFile();
        }
    }

    public override void Cleanup()
    {
        Slot.SlotChanged -= OnSlotChanged;
        base.Cleanup();
    }
}

public class UICharacterSlotFactory : Factory<ISlot, UICharacterSlot>
{
}

public class UICrystalSlotFactory : Factory<ISlot, UICrystalSlot>
{
}

public class UIWeaponSlotFactory : Factory<IWeaponSlot, UIWeaponSlot>
{
}

public class SelectableCharacterWrapperFactory : Factory<IInventoryCharacterInstance, SequencePanelService, SelectableCharacterWrapper>
{
}

public class SelectableWeaponWrapperFactory : Factory<IInventoryWeaponInstance, SequencePanelService, SelectableWeaponWrapper>
{
}

public class SelectableCrystalWrapperFactory : Factory<ICrystalInstance, SequencePanelService, SelectableCrystalWrapper>
{
}

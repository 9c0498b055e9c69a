/// <summary>
/// Holds one item instance ID per slot position, starting as an empty string. Set overwrites the ID
/// and raises SlotChanged on every call, even when the ID is unchanged; the event starts with an
/// empty delegate, so raising it with no subscribers does not throw. Slot also carries an
/// IsEditable flag that Set does not check. WeaponSlot carries an owner, weapon type and damage
/// type, all fixed at construction.
/// </summary>
public delegate void SlotChanged();
public delegate string ItemOperation(string instanceId);

public class Slot : ISlot
{
    private int _index;
    private string _slottedItem = string.Empty;
    private bool _isEditable = true;

    public event SlotChanged SlotChanged = delegate {};

    public Slot(int index, bool isEditable = true)
    {
        _index = index;
        _isEditable = isEditable;
    }

    public int SlotIndex 
    { 
        get { return _index; } 
    }

    public string SlottedItem 
    { 
        get { return _slottedItem; } 
    }


    public bool IsEditable
    {
        get { return _isEditable; }
    }
    
    public void Set(string instanceID)
    {
        _slottedItem = instanceID;
        SlotChanged();
    }
}

public class WeaponSlot : IWeaponSlot
{
    private string _owner;
    private int _index;
    private WeaponType _weaponType;
    private DamageType _damageType;
    private string _slottedItem = string.Empty;    

	public event SlotChanged SlotChanged = delegate {};
	
    public WeaponSlot(int index, string owner, WeaponType weaponType, DamageType damageType)
    {
        _index = index;
        _owner = owner;
        _weaponType = weaponType;
        _damageType = damageType;
    }
	
    public string Owner 
    { 
    	get { return _owner; } 
	}
	
	public int SlotIndex 
	{ 
		get { return _index; } 
	}

	public string SlottedItem 
	{ 
		get { return _slottedItem; } 
	}

	public WeaponType WeaponType 
	{ 
		get { return _weaponType; } 
	}
	
	public DamageType DamageType
	{
		get { return _damageType; }
	}
	
	public void Set(string instanceID)
	{
		_slottedItem = instanceID;
		SlotChanged();	
	}
}

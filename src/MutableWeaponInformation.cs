/// <summary>
/// Holds a weapon's owner string, set at construction and changeable afterwards through Owner.
/// </summary>
public class MutableWeaponInformation : IWeaponInformation    
{
  private string _owner;

  public MutableWeaponInformation(string owner)
  {
    this._owner = owner;
  }

  public string Owner
  {
    get => _owner;
    set => _owner = value;
  }

}

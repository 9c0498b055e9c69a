/*
 * Base for placeholder nodes; it finds and caches the nearest MMMPlaceholderMapZone up the
 * hierarchy on first access, and a null result is searched again on the next access.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Serializable.Validation;
using UnityEngine;

public abstract class MMMPlaceholderMapNodeBase : MonoBehaviour
{
  private MMMPlaceholderMapZone _parentZone;

  public abstract string Id { get; }

  public MMMPlaceholderMapZone ParentZone
  {
    get
    {
      if (_parentZone == null)
      {
        _parentZone = GetComponentInParent<MMMPlaceholderMapZone>();
      }
      return _parentZone;
    }
  }
}

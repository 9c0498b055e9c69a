/*
 * Editor-made asset holding a shop tab's ID, localization key, sprite and order.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Shop/Shop Tab Scriptable")]
public class ShopTabScriptable : ScriptableObject
{
    public string TabID;
    public string LocalizatedID;
    public Sprite TabAvatar;
    public int OrderIndex;
}

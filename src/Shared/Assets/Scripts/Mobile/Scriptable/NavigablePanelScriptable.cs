/*
 * Editor-made asset describing a navigable panel: a localized ID, sort index, breadcrumb types,
 * the panel prefab and its icon sprites.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Navigable Panel Scriptable")]
public class NavigablePanelScriptable : ScriptableObject
{
	[SerializeField]
	private string localizedID;

	public int SortingIndex;
    [SerializeField]
    private List<BreadcrumbType> notifyForValue;

    [Space(5)]
	[Header("Assets")]
	public GameObject PanelPrefab;
	public Sprite Icon;
	public Sprite IconPressed;
	public Sprite IconSelected;

    /// <summary>
    /// Returns the serialized list itself, not a read-only wrapper, so changes made by callers
    /// alter the asset's list.
    /// </summary>
    public List<BreadcrumbType> NotifyForValue
    {
        get { return notifyForValue; }
    }

    public string LocalizedID
    {
        get { return localizedID; }
    }
}

using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Inventory/Equipment")]
public class Equipment : ScriptableObject
{
	[SerializeField]
	private List<ScriptableObject> boardEquipments = new List<ScriptableObject>();
}

using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Inventory/Equipment")]
public class Equipment : ScriptableObject
{
	[SerializeField]
	private List<ScriptableObject> boardEquipments = new List<ScriptableObject>();

	public IEnumerable<IBoardEquipment> GetBoardEquipments()
	{
		foreach (ScriptableObject boardEquipment in boardEquipments)
		{
			IBoardEquipment equipment = boardEquipment as IBoardEquipment;
			if (equipment != null)
			{
				yield return equipment;
			}
		}
	}
}

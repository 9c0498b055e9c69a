using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Inventory/Equipment")]
public class Equipment : ScriptableObject
{
	[SerializeField]
	private List<MonoBehaviour> boardEquipments = new List<MonoBehaviour>();

	public IEnumerable<IBoardEquipment> GetBoardEquipments()
	{
		foreach (MonoBehaviour boardEquipment in boardEquipments)
		{
			IBoardEquipment equipment = boardEquipment as IBoardEquipment;
			if (equipment != null)
			{
				yield return equipment;
			}
		}
	}
}

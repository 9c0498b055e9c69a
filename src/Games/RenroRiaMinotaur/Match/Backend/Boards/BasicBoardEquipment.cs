/*
 * Exposes three inspector-set values read-only through IBoardEquipment: the damage type as Colour,
 * the match count as Cost, and the tile data to spawn.
 */
using UnityEngine;
using DALRARA.SwitchBlade;

public class BasicBoardEquipment : MonoBehaviour, IBoardEquipment
{
	[SerializeField]
	private DamageType tileColour;

	[SerializeField]
	private int matchesToSpawn;

	[SerializeField]
	private MMMTileData tileToSpawn;

	public DamageType Colour
	{
		get { return tileColour; }
	}

	public int Cost
	{
		get { return matchesToSpawn; }
	}

	public MMMTileData TileToSpawn
	{
		get { return tileToSpawn; }
	}
}

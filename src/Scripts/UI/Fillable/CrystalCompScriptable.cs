using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Crystal Comp")]
public class CrystalCompScriptable : ScriptableObject
{
	public GameObject CrystalPrefab;
	public List<Texture> ColourRamps = new List<Texture>();
	public List<Material> OverrideMaterials = new List<Material>();
}

/*
 * When dispatched, assigns the configured Material as the TextMeshPro text's shared font material.
 */
using DALRARA.SwitchBlade;
using TMPro;
using UnityEngine;

public class OnActionSetMaterialTextMeshPro : MonoBehaviour, IActionResponder {

    public TextMeshProUGUI TextMesh;
    public Material Material;
    
    public void DispatchEvent(ISwitchBladeWrapper provider = null) {
		TextMesh.fontSharedMaterial = Material;
	}
}

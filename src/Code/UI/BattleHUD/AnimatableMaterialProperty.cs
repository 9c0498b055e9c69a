/*
 * Every frame, writes setTo into the float shader property named fieldToSet on each listed
 * material slot of the renderer, so any change to setTo, such as one made by an animation, reaches
 * those materials.
 */
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using UnityEngine;

public class AnimatableMaterialProperty : SwitchBladeInitializableBehaviour
{
    [SerializeField]
    private Renderer rendererToSet;

    [SerializeField]
    private List<int> materialsToSet;
    
    [SerializeField]
    private string fieldToSet;

    [SerializeField]
    private float setTo;
    
    private void Update()
    {
        foreach (var m in materialsToSet)
        {
            rendererToSet.materials[m].SetFloat(fieldToSet, setTo);
        }
    }
}

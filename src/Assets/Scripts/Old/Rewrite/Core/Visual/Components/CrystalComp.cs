/*
 * Applies per-slot material overrides and ramp textures to every renderer under this object.
 * Configure calls Initialize first so the renderer list is gathered.
 */
using System.Linq;
using DALRARA.SwitchBlade;
using System.Collections.Generic;
using UnityEngine;

public class CrystalComp:SwitchBladeInitializableBehaviour {
    private List<Renderer> renderers;

    protected override void Initialized ()
    {
        this.renderers = this.gameObject.GetComponentsInChildren<Renderer>().ToList();
    }

    public void Configure(List<Texture> withTextures,List<Material> materialOverrides){
        Initialize();
        // Index i is a material slot; null entries leave that slot unchanged.
        for(int i = 0; i < materialOverrides.Count; i++){
            if(materialOverrides[i] != null){
                foreach(var renderer in renderers){
                    // A single-material renderer takes every non-null override regardless of i, so
                    // the last one wins.
                    if(renderer.materials.Length == 1){
                        renderer.material = materialOverrides[i];
                    }else{
                        // The materials array is a copy, so the edit only applies once the array
                        // is assigned back.
                        Material[] mats = renderer.materials;
                        mats[i] = materialOverrides[i];
                        renderer.materials = mats;
                    }
                }
            }
        }
        foreach(var renderer in renderers){
            // Texture index tex maps to material slot tex and is written to the "_ramp" shader
            // property.
            for(int tex = 0; tex < withTextures.Count; tex++){
                Material mat = renderer.materials[tex];
                mat.SetTexture("_ramp",withTextures[tex]);
            }
        }
    }
}

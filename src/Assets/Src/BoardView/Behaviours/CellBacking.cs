/*
 * Fades the cell's backing sprite in while its injected cell is selected and out otherwise,
 * changing alpha by fadeSpeed per second and clamping it to the 0 to 1 range.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.GameSystems.TileMatchingSystem;
using UnityEngine;

public class CellBacking : SwitchBladeInitializableBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRenderer;
    [SwitchBladeInject]
    private Cell myCell;
    
    /// <summary>
    /// At 10 per second, a full fade from 0 to 1 takes about 0.1 seconds.
    /// </summary>
    private float fadeSpeed = 10;

    private void Update()
    {
        Color newColor = spriteRenderer.color;

        if (myCell.Selected)
        {
            newColor.a += (Time.deltaTime * fadeSpeed);
            newColor.a = Mathf.Min(newColor.a, 1);
        }
        else
        {
            newColor.a -= (Time.deltaTime * fadeSpeed);
            newColor.a = Mathf.Max(newColor.a, 0);
        }
        var computedColor = new Color(newColor.r, newColor.g, newColor.b, newColor.a);
        spriteRenderer.color = computedColor;
    }


    protected override void Initialized()
    {
        base.Initialized();
    }
}

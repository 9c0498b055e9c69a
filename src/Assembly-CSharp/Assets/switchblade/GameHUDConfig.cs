/*
 * Keeps one HUD configuration lens from GameHud, built from this component's serialized priority,
 * visibility and interactability, while the component is active and enabled, and finishes that
 * lens when it is disabled.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;

public class GameHUDConfig : SwitchBladeInitializableBehaviour
{
    private GameHUDLens lens = null;

    [SerializeField]
    private int Priority;
    [SerializeField]
    private bool IsVisible;
    [SerializeField]
    private bool IsInteractable;
    [SwitchBladeInject]
    private GameHud GameHud;

    protected override void Initialized()
    {
        if (isActiveAndEnabled)
        {
            InitializedThenEnabled();
        }
    }

    protected override void InitializedThenEnabled()
    {
        // The null check keeps repeated calls from stacking a second lens for the same component.
        if (lens == null)
        {
            lens = GameHud.RequestLens(Priority, IsVisible, IsInteractable);
        }
    }

    private void OnDisable()
    {
        if (lens != null)
        {
            lens.Finish();
            // Clearing the field lets the next InitializedThenEnabled call request a fresh lens.
            lens = null;
        }
    }
}

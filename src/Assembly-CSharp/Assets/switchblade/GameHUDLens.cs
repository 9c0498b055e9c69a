/*
 * Holds one requester's HUD priority, visibility and interactability settings.
 */
using DALRARA.SwitchBlade.Util.Lenses;

public class GameHUDLens : Lens
{
    public int Priority = -1;
    public bool IsVisible = true;
    public bool IsInteractable = true;
}

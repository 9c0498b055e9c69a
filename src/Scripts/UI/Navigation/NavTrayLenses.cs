using DALRARA.SwitchBlade.Util.Lenses;

public class NavTrayOverrideLens : Lens
{
    public int Priority;
    public bool ShowTray;
    public bool IsInteractable;
}

public class NavTrayButtonFocusLens : Lens
{
    public int Priority;
    public NavigablePanelScriptable Target;
}

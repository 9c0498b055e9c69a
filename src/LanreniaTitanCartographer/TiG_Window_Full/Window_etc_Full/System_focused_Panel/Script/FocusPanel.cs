/*
 * A base info panel: ConfigurePanel does nothing here and is left for subclasses, and ReturnToPool
 * brings both side rects back.
 */
using DALRARA.SwitchBlade;
using UnityEngine;

public class FocusPanel : SwitchBladeInitializableBehaviour, IFocusInfoPanel
{
    public RectTransform RightSide { get { return rightSide; } }
    public RectTransform LeftSide { get { return leftSide; } }
    public FocusComp CurrentFocusComp { get { return currentFocusComp; } set { currentFocusComp = value; } }

    [SerializeField]
    private RectTransform rightSide;
    [SerializeField]
    private RectTransform leftSide;

    private FocusComp currentFocusComp;


    public virtual void ConfigurePanel(ISelectableElement withElement)
    {

    }

    public virtual void ReturnToPool()
    {
        // Puts each side rect back under this panel at unit scale, keeping its local layout
        // values.
        RightSide.SetParent(transform, false);
        RightSide.localScale = Vector3.one;

        LeftSide.SetParent(transform, false);
        LeftSide.localScale = Vector3.one;
    }
}

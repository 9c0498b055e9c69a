using System;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

public class BackButtonController : MonoBehaviour
{
    private LensManager<Lens> hideLenses = new LensManager<Lens>();

    public event Action OnHiddenChanged = delegate { };

    public bool IsHidden
    {
        get { return hideLenses.Lenses.Count > 0; }
    }

    public Lens RequestLens()
    {
        var lens = hideLenses.CreateLens();
        lens.Always(() => OnHiddenChanged());
        OnHiddenChanged();
        return lens;
    }
}

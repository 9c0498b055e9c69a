/*
 * Pairs an observable count of new items with the avatar sprite that a breadcrumb badge shows.
 */
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public class BreadcrumbListener
{
    public IObservableValue<int> NewCount;
    public Sprite Avatar;

    public BreadcrumbListener(IObservableValue<int> NewCount, Sprite Avatar)
    {
        this.NewCount = NewCount;
        this.Avatar = Avatar;
    }
}

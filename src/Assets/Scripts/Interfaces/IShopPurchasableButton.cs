/*
 * A shop button with its RectTransform, promise-returning show and hide methods, and Finish.
 */
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public interface IShopPurchasableButton
{
    RectTransform RectTransform { get; }

    IPromise ShowSelf(bool immediate = false);
    IPromise HideSelf();
    void Finish();
}

/*
 * Attempts to restore purchases and returns a promise of a string list.
 */
using DALRARA.SwitchBlade.Util.Promise;
using System.Collections.Generic;

namespace DALRARA.SwitchBlade.IAP
{
    public interface IRestorePurchasesService
    {
        IPromise<List<string>> TryRestorePurchases();
    }
}

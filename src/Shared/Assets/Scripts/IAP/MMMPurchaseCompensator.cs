/*
 * Turns a purchased product into rewards. It looks up the product's sku in the purchase database
 * and opens one transaction from the factory. For each unit of quantity it loads the sku's fixed
 * rewards into the reward manager and collects them. It then raises OnCompensatedForPurchase and
 * returns true. An unknown sku is logged and returns false.
 */
using DALRARA.SwitchBlade.IAP;
using System;

public class MMMPurchaseCompensator : IPurchaseCompensator
{
    private RewardManager rewardManager;
    private MMMPurchaseDatabase purchaseDb;
    private EconTransactionFactory econTransactionFactory;

    public MMMPurchaseCompensator(RewardManager rewardManager, MMMPurchaseDatabase purchaseDb, EconTransactionFactory econTransactionFactory)
    {
        this.rewardManager = rewardManager;
        this.purchaseDb = purchaseDb;
        this.econTransactionFactory = econTransactionFactory;
    }

    public event Action<IPurchasedProduct, CollectedRewards[], EconTransaction> OnCompensatedForPurchase;

    public bool CompensateForPurchase(IPurchasedProduct product, ILocalPurchaseInfo compensation, bool isDefaultCompensation = false)
    {
        var purchaseInfo = purchaseDb.GetRealCurrencyPurchaseInfoForSku(product.Sku);

        EconTransaction txn = econTransactionFactory.Create();

        if (purchaseInfo != null)
        {
            // The array has one slot per unit. A quantity of 0 gives an empty array, and the
            // method still returns true.
            CollectedRewards[] rewards = new CollectedRewards[product.Quantity];

            for(int i=0; i < product.Quantity; ++i)
            {
                // Each pass loads the rewards and then collects them into the same txn. A quantity
                // of 3 therefore gives three entries, all recorded in one transaction.
                rewardManager.GetRewards(purchaseInfo.FixedRewards, null, null);
                CollectedRewards reward = rewardManager.CollectRewards(txn, 0, new string[0]);
                rewards[i] = reward;
            }

            // With no subscribers the event is null, so raising it without this check would throw.
            if(OnCompensatedForPurchase != null)
            {
                OnCompensatedForPurchase(product, rewards, txn);
            }

            return true;
        }
        else
        {
            Snitch.LogError("Invalid sku for purchased product: '" + product.Sku + "'", null);
            return false;
        }
    }
}

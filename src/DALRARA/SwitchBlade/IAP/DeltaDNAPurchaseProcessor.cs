using System.Collections.Generic;

namespace DALRARA.SwitchBlade.IAP
{
    public class DeltaDNAPurchaseProcessor : IPurchaseCompleteProcessor
    {
        private readonly DeltaDNAService deltaDNA;

        public DeltaDNAPurchaseProcessor(DeltaDNAService deltaDNA)
        {
            this.deltaDNA = deltaDNA;
        }

        public void ProcessPurchase(IPurchasedProduct product)
        {
            deltaDNA.RecordEvent("transaction", new Dictionary<string, object>
            {
                { "transactionName", "IAP - " + product.Sku },
                { "transactionType", "PURCHASE" },
                { "productID", product.Sku },
                { "transactionID", product.TransactionIdentifier },
                { "transactionReceipt", product.RawTransactionReceipt },
                { "realCurrencyType", product.ISOCurrencyCode },
                { "realCurrencyAmount", (int)(product.LocalizedPrice * 100) },
                { "productAmount", product.Quantity },
                { "receiptValidation", (int)product.LocalReceiptValidationResult }
            });
        }
    }
}

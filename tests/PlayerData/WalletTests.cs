using Xunit;

public class WalletTests : EngineTest
{
    [Fact]
    public void DepositAndWithdrawByCurrencyTypeAndRefuseOverdraft()
    {
        var container = PlayerDataBoot.Start();
        var inventory = container.Resolve<Inventory>();
        var transaction = container.Resolve<EconTransactionFactory>().Create();
        int changes = 0;
        inventory.WalletChanged += () => changes++;

        Assert.True(inventory.DepositCurrency(transaction, CurrencyType.PremiumCurrency, 30));
        Assert.True(inventory.WithdrawCurrency(transaction, CurrencyType.BasicCurrency, 200));
        Assert.False(inventory.WithdrawCurrency(transaction, CurrencyType.PremiumCurrency, 51));
        Assert.False(inventory.DepositCurrency(transaction, CurrencyType.BasicCurrency, -5));

        Assert.Equal(300, inventory.GetCurrency(CurrencyType.BasicCurrency));
        Assert.Equal(50, inventory.GetCurrency(CurrencyType.PremiumCurrency));
        Assert.Equal(2, changes);
        Assert.Equal(30, transaction.ItemsReceived.PremiumCurrency);
        Assert.Equal(200, transaction.ItemsSpent.StandardCurrency);
        Assert.Equal(0, transaction.ItemsSpent.PremiumCurrency);
    }
}

using UnityEngine;
using Xunit;

public class PointVaultTests : EngineTest
{
    private static PointVaultBehaviour NewVault(GameObject host)
    {
        return host.AddComponent<PointVaultBehaviour>();
    }

    [Fact]
    public void DepositsAndWithdrawalsThroughTheVaultResponders()
    {
        var host = new GameObject("logic");
        var vault = NewVault(host);
        var filter = new PointVaultFilter { RedMultiplier = 2f, BlueMultiplier = 0f };
        vault.PerformOperation(PointVaultOperationType.Addition, DamageType.Red, filter.FilterDamage(DamageType.Red, 5));
        vault.PerformOperation(PointVaultOperationType.Addition, DamageType.Blue, filter.FilterDamage(DamageType.Blue, 5));
        vault.PerformOperation(PointVaultOperationType.Addition, DamageType.Green, filter.FilterDamage(DamageType.Green, 4));
        Assert.Equal(10m, vault.PointVault.GetObservableCount(DamageType.Red).Current);
        Assert.Equal(0m, vault.PointVault.GetObservableCount(DamageType.Blue).Current);
        Assert.Equal(14m, vault.PointVault.TotalCount.Current);

        var scale = host.AddComponent<OnActionScaleVaultContents>();
        scale.PointVault = vault;
        scale.Multiplier = 1.5f;
        scale.DispatchEvent();
        Assert.Equal(15m, vault.PointVault.GetObservableCount(DamageType.Red).Current);
        Assert.Equal(6m, vault.PointVault.GetObservableCount(DamageType.Green).Current);

        var subtract = host.AddComponent<OnActionSubtractFromVaultContents>();
        subtract.PointVault = vault;
        subtract.ToSubtract = 8;
        subtract.DispatchEvent();
        Assert.Equal(13m, vault.PointVault.TotalCount.Current);
        Assert.Equal(10m, vault.PointVault.GetObservableCount(DamageType.Red).Current);
        Assert.Equal(3m, vault.PointVault.GetObservableCount(DamageType.Green).Current);

        vault.PerformOperation(PointVaultOperationType.Division, DamageType.Red, 2m);
        vault.PerformOperation(PointVaultOperationType.Subtraction, DamageType.Green, 1m);
        Assert.Equal(5m, vault.PointVault.GetObservableCount(DamageType.Red).Current);
        Assert.Equal(2m, vault.PointVault.GetObservableCount(DamageType.Green).Current);
    }

    [Fact]
    public void WithdrawingMoreThanHeldTakesWhatIsThereAndTheEmptyConditionFollows()
    {
        var host = new GameObject("logic");
        var vault = NewVault(host);
        var condition = host.AddComponent<PointVaultIsEmptyCondition>();
        Set(condition, "pointVault", vault);
        condition.Initialize();
        Assert.True(condition.ObservableCondition.Current);

        vault.PointVault.Deposit(DamageType.Purple, 3m);
        vault.PointVault.Deposit(DamageType.Red, 0m);
        vault.PointVault.Deposit(DamageType.Red, -2m);
        Assert.False(condition.ObservableCondition.Current);
        Assert.Equal(0m, vault.PointVault.TryWithdraw(1m, DamageType.Red));
        Assert.Equal(3m, vault.PointVault.TryWithdraw(10m));
        Assert.True(condition.ObservableCondition.Current);

        vault.PointVault.Deposit(DamageType.Red, 2m);
        vault.PointVault.Deposit(DamageType.Blue, 4m);
        vault.PointVault.Deposit(DamageType.Red, 1m);
        var taken = vault.PointVault.WithdrawAll(DamageType.Red);
        Assert.Single(taken);
        Assert.Equal(3m, taken[0].Amount);
        Assert.Equal(4m, vault.PointVault.TotalCount.Current);
        Assert.Equal(0m, vault.PointVault.GetObservableCount(DamageType.Red).Current);
        Assert.Equal(4m, vault.PointVault.WithdrawAll()[0].Amount);
        Assert.True(condition.ObservableCondition.Current);
    }
}

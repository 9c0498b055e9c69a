using Amazon.APIGateway;
using DALRARA.SwitchBlade.Util.ReleaseBuildService;
using DALRARA.SwitchBlade.WarpPipe;
using SwitchBlade.Online;
using Xunit;
using Zenject;

public class CodeRedeemTests : EngineTest
{
    private readonly CodeRedeem codeRedeem;

    public CodeRedeemTests()
    {
        LocalApiGateway.Reset();
        var container = new DiContainer();
        WarpPipeZenjectInstaller.Install(container);
        MMMOnlineInstaller.Install(container);
        codeRedeem = container.Resolve<CodeRedeem>();
    }

    private CodeRedeemValidateResult Redeem(string code)
    {
        CodeRedeemValidateResult result = null;
        codeRedeem.RedeemCode(code).Done(r => result = r);
        return result;
    }

    [Fact]
    public void ValidCodeIsAnsweredByTheServerWithItsReward()
    {
        var result = Redeem("HEROSTAR3");
        Assert.Equal(CodeRedeemState.ValidAndAvailable, result.State);
        Assert.Equal("character-3-hero_red", result.RewardItem);
        Assert.Equal(CodeRedeemType.SingleUse, result.CodeType);
        Assert.False(codeRedeem.IsBusy);
    }

    [Fact]
    public void IllegalCodeIsRefusedBeforeAnyCall()
    {
        Assert.True(codeRedeem.CodeContainsIllegalCharacters("ab-12"));
        Assert.True(codeRedeem.RedeemCode("HERO STAR").IsRejected());
        Assert.Equal(0, LocalApiGateway.CallCount);
    }

    [Fact]
    public void UsedUnknownAndLocallyUsedCodesGiveTheirStates()
    {
        Assert.Equal(CodeRedeemState.Invalid, Redeem("NOSUCHCODE").State);

        var first = Redeem("LAUNCHPACK");
        Assert.Equal("com.dalrara.renroria.iap.starterpack", first.ProductSKU);
        Assert.Equal(CodeRedeemState.AlreadyUsedRemotely, Redeem("LAUNCHPACK").State);

        var grant = Redeem("WELCOME2017");
        grant.RewardGrantedPromise.Resolve();
        int calls = LocalApiGateway.CallCount;
        Assert.Equal(CodeRedeemState.AlreadyUsedByLocalPlayer, Redeem("WELCOME2017").State);
        Assert.Equal(calls, LocalApiGateway.CallCount);
    }

    [Fact]
    public void UnreachableServerRejectsAndFreesTheRedeemer()
    {
        LocalApiGateway.Reachable = false;
        var promise = codeRedeem.RedeemCode("WELCOME2017");
        Assert.True(promise.IsRejected());
        Assert.False(codeRedeem.IsBusy);
    }
}

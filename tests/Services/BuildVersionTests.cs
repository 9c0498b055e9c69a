using System;
using System.IO;
using DALRARA.SwitchBlade.MarketplaceVersioning;
using DALRARA.SwitchBlade.Util.ReleaseBuildService;
using DALRARA.SwitchBlade.WarpPipe;
using UnityEngine;
using Xunit;
using Zenject;

public class BuildVersionTests : EngineTest
{
    [Fact]
    public void WarpPipeBindsTheReleaseFlagAndTheRuntimeVersionAndTheXmlGivesTheUserFacingOne()
    {
        DiContainer container = new DiContainer();
        WarpPipeZenjectInstaller.Install(container);
        Application.version = "2.3.4";

        Assert.Equal(!Application.isEditor && !Debug.isDebugBuild, container.Resolve<IReleaseBuildService>().IsReleaseBuild);
        Assert.Equal("2.3.4", container.Resolve<IRuntimeBuildVersion>().BuildVersionString);

        Type xmlVersion = typeof(WarpPipeZenjectInstaller).Assembly.GetType("DALRARA.SwitchBlade.WarpPipe.XmlUserFacingVersion");
        string file = Path.GetFullPath(Application.dataPath + "/../../versionInfo.xml");
        File.WriteAllText(file, "<versions><sharedMajorVersion>3</sharedMajorVersion><sharedMinorVersion>14</sharedMinorVersion>"
                                + "<sharedMaintenanceReleaseVersion>2</sharedMaintenanceReleaseVersion></versions>");
        try
        {
            object version = container.Instantiate(xmlVersion);
            Assert.Equal(14, ((IUserFacingVersion)version).MinorVersion);
            Assert.Equal("3.14.2", ((IRuntimeBuildVersion)version).BuildVersionString);
        }
        finally
        {
            File.Delete(file);
        }
        Assert.Equal("1.0.0", ((IRuntimeBuildVersion)container.Instantiate(xmlVersion)).BuildVersionString);

        Application.version = "1.0.0";
    }

    [Fact]
    public void DottedVersionsCompareNumberByNumber()
    {
        Assert.True(WarpPipeUtility.IsSameOrHigher("1.2.0", "1.2"));
        Assert.True(WarpPipeUtility.IsSameOrHigher("1.10", "1.9"));
        Assert.True(WarpPipeUtility.IsSameOrHigher("2", "1.9.9"));
        Assert.False(WarpPipeUtility.IsSameOrHigher("1.2", "1.2.1"));
        Assert.False(WarpPipeUtility.IsSameOrHigher("1.9", "1.10"));
        Assert.True(WarpPipeUtility.IsSameOrHigher("beta", "BETA"));
        Assert.False(WarpPipeUtility.IsSameOrHigher("1.2", "beta"));
    }
}

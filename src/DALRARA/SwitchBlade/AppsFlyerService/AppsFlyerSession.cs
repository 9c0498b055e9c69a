using UnityEngine;
using Zenject;

namespace DALRARA.SwitchBlade.AppsFlyerService
{
    public class AppsFlyerSession
    {
        public AppsFlyerSession(IAppsFlyerConfigMapper mapper)
        {
            AppsFlyer.setAppsFlyerKey(mapper.DevKey);
            AppsFlyer.setAppID(Application.platform == RuntimePlatform.IPhonePlayer ? mapper.iOSAppId : mapper.AndroidPackageName);
            AppsFlyer.setCustomerUserID(mapper.UserID);
            AppsFlyer.trackAppLaunch();
        }
    }

    public class AppsFlyerZenjectInstaller : Installer<AppsFlyerZenjectInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<AppsFlyerSession>().AsSingle().NonLazy();
        }
    }
}

using Zenject;

namespace DALRARA.SwitchBlade.LocalizationTools
{
    public class ZenjectLocalizationMappingInstaller : Installer<ZenjectLocalizationMappingInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<ISystemLanguageMapper>().To<SystemLanguageMapper>().AsSingle();
            Container.Bind<LocalizationLanguageProvider>().AsSingle();
        }
    }

    public class ZenjectLocalizationResourcesInstaller : Installer<ZenjectLocalizationResourcesInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<LocalizationService>().AsSingle();
        }
    }
}

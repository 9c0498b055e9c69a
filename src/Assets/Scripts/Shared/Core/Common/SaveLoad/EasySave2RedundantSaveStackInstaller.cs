using DALRARA.SwitchBlade.SaveLoad;
using DALRARA.SwitchBlade.Utilities;
using Zenject;

public class EasySave2RedundantSaveStackInstaller : Installer<EasySave2RedundantSaveStackInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind<IRedundantSaveConfigMapper>()
            .FromResolveGetter<ISaveStackConfigMapper>((config) => (IRedundantSaveConfigMapper)config)
            .AsSingle();
        Container.Bind<IFileByteBufferReaderWriter>().To<ES2FileByteBufferReaderWriter>().AsSingle();
        Container.Bind<RedundantSaveFileManager>().AsSingle();
    }
}

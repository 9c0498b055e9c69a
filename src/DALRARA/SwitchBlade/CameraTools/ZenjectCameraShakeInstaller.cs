using Zenject;

namespace DALRARA.SwitchBlade.CameraTools
{
    public class ZenjectCameraShakeInstaller : Installer<int, ZenjectCameraShakeInstaller>
    {
        private readonly int offsetLayer;

        public ZenjectCameraShakeInstaller(int offsetLayer)
        {
            this.offsetLayer = offsetLayer;
        }

        public override void InstallBindings()
        {
            Container.Bind<CameraShakeManager>()
                .FromMethod(c =>
                {
                    CameraShakeManager shakeManager = c.Container.InstantiateComponentOnNewGameObject<CameraShakeManager>("CameraShakeManager");
                    shakeManager.OffsetLayer = offsetLayer;
                    return shakeManager;
                })
                .AsSingle();
        }
    }
}

using Zenject;

namespace DALRARA.SwitchBlade.AnalyticsService
{
    public class AnalyticsEventContextInstaller : Installer<string, AnalyticsEventContextInstaller>
    {
        private readonly string contextName;

        public AnalyticsEventContextInstaller(string contextName)
        {
            this.contextName = contextName;
        }

        public override void InstallBindings()
        {
            var container = Container;
            Container.Bind<IAnalyticsEventContext>().FromMethod(ctx => new AnalyticsEventContext(contextName,
                container.ParentContainer == null ? null : container.ParentContainer.TryResolve<IAnalyticsEventContext>())).AsSingle();
            Container.Bind<AnalyticsEventFactory>().AsSingle();
        }
    }
}

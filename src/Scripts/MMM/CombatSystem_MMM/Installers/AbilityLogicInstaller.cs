using Zenject;

public class AbilityLogicInstaller : InstallerBase
{
    private readonly CombatEquipmentInstance combatEquipmentInstance;

    public AbilityLogicInstaller(CombatEquipmentInstance combatEquipmentInstance)
    {
        this.combatEquipmentInstance = combatEquipmentInstance;
    }

    public override void InstallBindings()
    {
        Container.Bind<CombatEquipmentInstance>().FromInstance(combatEquipmentInstance);
    }
}

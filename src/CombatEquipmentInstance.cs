public class CombatEquipmentInstance
{
    public CombatEquipmentInstance(WeaponInstanceRecipe recipe)
    {
        InstanceID = recipe.InstanceID;
        Representation = recipe.Representation;
        Progress = recipe.Progress ?? new WeaponProgress();
    }

    public string InstanceID { get; private set; }
    public IWeaponRepresentation Representation { get; private set; }
    public IWeaponProgress Progress { get; private set; }

    public class CombatWeaponInstanceFactory
    {
        public CombatEquipmentInstance Create()
        {
            return new CombatEquipmentInstance(new WeaponInstanceRecipe());
        }

        public CombatEquipmentInstance Create(WeaponInstanceRecipe recipe)
        {
            return new CombatEquipmentInstance(recipe);
        }
    }
}

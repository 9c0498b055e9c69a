public class CombatEquipmentInstance
{
    public class CombatWeaponInstanceFactory
    {
        public CombatEquipmentInstance Create()
        {
            return new CombatEquipmentInstance();
        }
    }
}

public class MMMTileCreationMeta
{
    public CharacterController Owner;
    public CombatEquipmentInstance CombatEquipmentInstance;
    public MMMTileData TileData;
}

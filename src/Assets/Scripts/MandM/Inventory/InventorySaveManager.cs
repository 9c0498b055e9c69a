using DALRARA.SwitchBlade.Util.Lenses;
using SwitchBlade.Core.Data;

public class InventorySaveManager
{
    private const string kInventoryKey = "inventory";

    private readonly MMMSaveManager saveManager;

    public InventorySaveManager(MMMSaveManager saveManager)
    {
        this.saveManager = saveManager;
    }

    public bool TryRead(out IMutableDataContainer data)
    {
        data = saveManager.ReadSection(kInventoryKey);
        return data.ContainsKey("characters");
    }

    public void Write(IMutableDataContainer data)
    {
        saveManager.WriteSection(kInventoryKey, data);
    }

    public ILens RequestDeferredSave()
    {
        return saveManager.RequestDeferredSave();
    }
}

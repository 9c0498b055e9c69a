/// <summary>
/// Looks up an existing save record, or creates a new one, for a node within a zone.
/// </summary>
public interface INodePersistence
{
    WorldMapNodeSave GetExistingNodeSave(string zoneId, string nodeId);

    WorldMapNodeSave CreateNodeSave(string zoneId, string nodeId);
}

/// <summary>
/// An asset reference by path and GUID, with a flag for whether it has an asset path.
/// </summary>
public interface IWeakAssetReference
{
    bool HasAssetPath { get; }
    
    string AbsoluteAssetPath { get; }

    string AssetGUI { get; }
}

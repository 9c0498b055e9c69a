/*
 * A bundled data item that carries a string identifier and an integer priority.
 */
namespace DALRARA.SwitchBlade.AssetBundles
{
    public interface IPrioritizedBundledData
	{
		string Identifier { get; }

		int Priority { get; }
	}
}

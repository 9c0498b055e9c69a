using DALRARA.SwitchBlade.Util;

namespace DALRARA.SwitchBlade.Sorting
{
    public interface ISortingLayerProvider
    {
        IObservableValue<int> SortingLayerId { get; }
    }
}

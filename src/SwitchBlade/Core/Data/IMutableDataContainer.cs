using System.Collections.Generic;
using SwitchBlade.Core.IO.Serialization;

namespace SwitchBlade.Core.Data {
  public interface IMutableDataContainer : IDataContainer, IByteBufferSerializable {
    IMutableDataContainer GetMutableDataContainerValue(string key, IMutableDataContainer defaultValue = null);
    IList<IMutableDataContainer> GetMutableDataContainerListValue(string key, IList<IMutableDataContainer> defaultValue = null);
    bool TryGetMutableDataContainerValue(string key, out IMutableDataContainer value);
    bool TryGetMutableDataContainerListValue(string key, out IList<IMutableDataContainer> value);

    void SetValue(string key, bool value);
    void SetValue(string key, IList<bool> value);
    void SetValue(string key, int value);
    void SetValue(string key, long value);
    void SetValue(string key, IList<long> value);
    void SetValue(string key, float value);
    void SetValue(string key, double value);
    void SetValue(string key, IList<double> value);
    void SetValue(string key, string value);
    void SetValue(string key, IList<string> value);
    void SetValue(string key, IMutableDataContainer value);
    void SetValue(string key, IList<IMutableDataContainer> value);

    void RemoveValue(string key);
    void Clear();
  }
}

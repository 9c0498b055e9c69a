using System.Collections.Generic;

namespace SwitchBlade.Core.Data {
  public interface IDataContainer {
    bool GetBoolValue(string key, bool defaultValue = false);
    IList<bool> GetBoolListValue(string key, IList<bool> defaultValue = null);
    int GetIntValue(string key, int defaultValue = 0);
    long GetLongValue(string key, long defaultValue = 0L);
    IList<long> GetLongListValue(string key, IList<long> defaultValue = null);
    float GetFloatValue(string key, float defaultValue = 0.0f);
    double GetDoubleValue(string key, double defaultValue = 0D);
    IList<double> GetDoubleListValue(string key, IList<double> defaultValue = null);
    string GetStringValue(string key, string defaultValue = null);
    IList<string> GetStringListValue(string key, IList<string> defaultValue = null);
    IDataContainer GetDataContainerValue(string key, IDataContainer defaultValue);
    IList<IDataContainer> GetDataContainerListValue(string key, IList<IDataContainer> defaultValue = null);

    bool TryGetBoolValue(string key, out bool value);
    bool TryGetBoolListValue(string key, out IList<bool> value);
    bool TryGetIntValue(string key, out int value);
    bool TryGetLongValue(string key, out long value);
    bool TryGetLongListValue(string key, out IList<long> value);
    bool TryGetFloatValue(string key, out float value);
    bool TryGetDoubleValue(string key, out double value);
    bool TryGetDoubleListValue(string key, out IList<double> value);
    bool TryGetStringValue(string key, out string value);
    bool TryGetStringListValue(string key, out IList<string> value);
    bool TryGetDataContainerValue(string key, out IDataContainer value);
    bool TryGetDataContainerListValue(string key, out IList<IDataContainer> value);

    IEnumerable<string> GetKeys();
    bool ContainsKey(string key);

    Dictionary<string, object> ToDictionaryStringObject();
    string ToJSON();
  }
}

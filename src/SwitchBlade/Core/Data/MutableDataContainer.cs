/**
 * MutableDataContainer.cs
 * A mutable implementation of a data storage container
 */
using System.Collections.Generic;

namespace SwitchBlade.Core.Data {
  using SwitchBlade.Core.IO.Serialization;
  using System.Runtime.InteropServices;

  public class MutableDataContainer : IMutableDataContainer, IByteBufferSerializable, IDataContainer {
    // Dictionary of Key -> DataValue
    private Dictionary<string, DataValue> _dataDictionary = new Dictionary<string, DataValue>();

    /**
     * Generic constructor, use empty MutableDataContainer instance variables
     */
    public MutableDataContainer() {
    }

    /**
     * Initialize the instance variables with the data in the IByteBuffer
     */
    public MutableDataContainer(IByteBuffer buffer, ref int readIndex) {
      Deserialize(buffer, ref readIndex);
    }

    // Methods
    // Getters
    /**
     * Get the boolean value from the data container and if not found, set
     * the value to the default value
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value was found
     *   If the defaultValue is not set, then the declared default (false) will be returned
     *   in case the value was not found
     * @return The boolean value in the container if set, or defaultValue if none was set
     */
    public bool GetBoolValue(string key, bool defaultValue = false) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.Bool) {
          return value.AsBool;
        }
      }

      return defaultValue;
    }
    /**
     * Get the value in the data container for the specified key, if there is no value
     * set, provide the defaultValue back
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value was found
     *   If the defaultValue is not set, then the declared default (null) will be returned
     *   in case the value was not found
     * @return The boolean list at that key if it is set, or defaultValue if none was set
     */
    public IList<bool> GetBoolListValue(string key, IList<bool> defaultValue = null) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.BoolList) {
          return value.AsBoolList;
        }
      }

      return defaultValue;
    }
    /**
     * Get the int value in the data container for the specified key, if there is no value
     * set, provide the defaultValue. Note that this function also casts; if the value in the
     * data container is of a larger integral type, then it will be cast to the programmers requested type
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value was found
     *   If the defaultValue is not set, then the declared default (0) will be returned
     *   in case the value was not found
     * @return The will value at that key if it is set, or defaultValue if none was set
     */
    public int GetIntValue(string key, int defaultValue = 0) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.Int64) {
          return (int) value.AsInt64;
        }
      }

      return defaultValue;
    }
    /**
     * Get the long value in the data container for the specified key, if there is no value
     * set, provide the defaultValue.
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value was found
     *   If the defaultValue is not set, then the declared default (0L) will be returned
     *   in case the value was not found
     * @return The will value at that key if it is set, or defaultValue if none was set
     */
    public long GetLongValue(string key, long defaultValue = 0L) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.Int64) {
          return value.AsInt64;
        }
      }

      return defaultValue;
    }
    /**
     * Get the int list value in the data container for the specified key, if there is no value
     * set, provide the defaultValue
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value was found
     *   If the defaultValue is not set, then the declared default (null) will be returned
     *   in case the value was not found
     * @return The will value at that key if it is set, or defaultValue if none was set
     */
    public IList<long> GetLongListValue(string key, IList<long> defaultValue = null) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.Int64List) {
          return value.AsInt64List;
        }
      }

      return defaultValue;
    }
    /**
     * Get the float value in the data container for the specified key, if there is no value
     * set, provide the defaultValue. Note that this function also casts; if the value in the
     * data container is of a larger floating point type, then it will be cast to the programmers requested type
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value was found
     *   If the defaultValue is not set, then the declared default (0) will be returned
     *   in case the value was not found
     * @return The will value at that key if it is set, or defaultValue if none was set
     */
    public float GetFloatValue(string key, float defaultValue = 0.0f) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.Float64) {
          return (float) value.AsFloat64;
        }
      }

      return defaultValue;
    }
    /**
     * Get the double value in the data container for the specified key, if there is no value
     * set, provide the defaultValue. 
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value was found
     *   If the defaultValue is not set, then the declared default (0D) will be returned
     *   in case the value was not found
     * @return The will value at that key if it is set, or defaultValue if none was set
     */
    public double GetDoubleValue(string key, double defaultValue = 0D) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.Float64) {
          return value.AsFloat64;
        }
      }

      return defaultValue;
    }
    /**
     * Get the double list value in the data container for the specified key, if there is no value
     * set, provide the defaultValue
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value was found
     *   If the defaultValue is not set, then the declared default (null) will be returned
     *   in case the value was not found
     * @return The will value at that key if it is set, or defaultValue if none was set
     */
    public IList<double> GetDoubleListValue(string key, IList<double> defaultValue = null) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.Float64List) {
          return value.AsFloat64List;
        }
      }

      return defaultValue;
    }
    /**
     * Get the string value in the data container for the specified key, if there is no value
     * set, provide the defaultValue.
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value was found
     *   If the defaultValue is not set, then the declared default (null) will be returned
     *   in case the value was not found
     * @return The will value at that key if it is set, or defaultValue if none was set
     */
    public string GetStringValue(string key, string defaultValue = null) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.String) {
          return value.AsString;
        }
      }

      return defaultValue;
    }
    /**
     * Get the string list value in the data container for the specified key, if there is no value
     * set, provide the defaultValue
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value was found
     *   If the defaultValue is not set, then the declared default (null) will be returned
     *   in case the value was not found
     * @return The will value at that key if it is set, or defaultValue if none was set
     */
    public IList<string> GetStringListValue(string key, IList<string> defaultValue = null) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.StringList) {
          return value.AsStringList;
        }
      }

      return defaultValue;
    }
    /**
     * Get an IDataContainer belonging to this IDataContainer,
     * if something exists at the specified key that is not an IDataContainer, returns defaultValue
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value or data container was found
     * @return An immutable data container at that key if it is set, or defaultValue if none was set
     */
    public IDataContainer GetDataContainerValue(string key, IDataContainer defaultValue) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.DataContainer) {
          return value.AsDataContainer;
        }
      }

      return defaultValue;
    }
    /**
     * Get a list of IDataContainers belonging to this IDataContainer.
     * If something exists at the specified key that is not a list of IDataContainers,
     * then the defaultValue is used
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value was found
     *   If the defaultValue is not set, then the declared default (null) will be returned
     *   in case the value was not found
     * @return A list of immutable data container at that key, or defaultValue if none was set
     */
    public IList<IDataContainer> GetDataContainerListValue(string key, IList<IDataContainer> defaultValue = null) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.DataContainerList) {
          List<IDataContainer> list = new List<IDataContainer>();
          foreach (IMutableDataContainer immutableData in value.AsDataContainerList) {
            list.Add((IDataContainer) immutableData);
          }

          return list;
        }
      }

      return defaultValue;
    }
    /**
     * Get a mutable version of the data container at the specified key
     * If something exists at the specified key that is not a data container then return
     * the defaultValue
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value was found
     *   If the defaultValue is not set, then the declared default (null) will be returned
     *   in case the value or data container was not found
     * @return The IMutableDataContainer at that key, or defaultValue value if not found
     */
    public IMutableDataContainer GetMutableDataContainerValue(string key, IMutableDataContainer defaultValue = null) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.DataContainer) {
          return value.AsDataContainer;
        }
      }

      return defaultValue;
    }
    /**
     * Get a list of mutable IDataContainers at the specified key.
     * If there is nothing at the specified key or the item at the specified key is not a list of
     * mutable data containers, then the defaultValue is used
     * @param key The key to the value in the data container
     * @param defaultValue The default value to return in case no value was found
     *   If the defaultValue is not set, then the declared default (null) will be returned
     *   in case the value was not found
     * @return A list of IMutableDataContainers at the specified key, or defaultValue if not found
     */
    public IList<IMutableDataContainer> GetMutableDataContainerListValue(string key, IList<IMutableDataContainer> defaultValue = null) {
      DataValue value;
      if (_dataDictionary.TryGetValue(key, out value)) {
        if (value.DataType == DataType.DataContainerList) {
          return value.AsDataContainerList;
        }
      }

      return defaultValue;
    }

    // Getters with try
    /**
     * Set the value in out and return true if the TryGet is successful. If TryGet fails
     * set out to false and return false
     * @param key The key to the value in the data container
     * @param out The boolean value in the container if set, or false if none was set
     * @return True, if the value at the specified key is a boolean, or false if the value
     *   at the key is not there, or is not of the desired type
     */
    public bool TryGetBoolValue(string key, out bool value) {
      value = false;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.Bool) {
          value = data.AsBool;
          return true;
        }
      }

      return false;
    }
    /**
     * Try and get the true list value at the specified key, if it is a boolean list, then value will be set
     * and true returned
     * @param key The key to the value in the data container
     * @param out The boolean list in the container if set, or null if none was set
     * @return True, if the value at the specified key is a bool list, or false if there is no value
     *   at the specified key, or if the value at the specified key is not a bool list
     */
    public bool TryGetBoolListValue(string key, out IList<bool> value) {
      value = null;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.BoolList) {
          value = data.AsBoolList;
          return true;
        }
      }

      return false;
    }
    /**
     * Try and get the int value in the data container for the specified key
     * @param key The key to the value in the data container
     * @param out The int value in the container if set, or 0 if nothing is set
     * @return True, if the value at the specified key is an integral value, false otherwise
     */
    public bool TryGetIntValue(string key, out int value) {
      value = 0;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.Int64) {
          value = (int) data.AsInt64;
          return true;
        }
      }

      return false;
    }
    /**
     * Try and get the long value in the data container for the specified key
     * @param key The key to the value in the data container
     * @param out The long value in the container if set, or 0 if nothing is set
     * @return True, if the value at the specified key is a 64-bit long, false otherwise
     */
    public bool TryGetLongValue(string key, out long value) {
      value = 0L;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.Int64) {
          value = data.AsInt64;
          return true;
        }
      }

      return false;
    }
    /**
     * Try and get the int list value in the data container for the specified key
     * @param key The key to the value in the data container
     * @param out The long value in the container if set, or null if nothing is set
     * @return True, if the value at the specified key is a 64-bit long list, false otherwise
     */
    public bool TryGetLongListValue(string key, out IList<long> value) {
      value = null;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.Int64List) {
          value = data.AsInt64List;
          return true;
        }
      }

      return false;
    }
    /**
     * Try and get the float value in the data container for the specified key
     * @param key The key to the value in the data container
     * @param out The float value in the container if set, or 0.0f if nothing is set
     * @return True, if the value at the specified key is a 64-bit double, false otherwise
     */
    public bool TryGetFloatValue(string key, out float value) {
      value = 0.0f;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.Float64) {
          value = (float) data.AsFloat64;
          return true;
        }
      }

      return false;
    }
    /**
     * Try and get the double value in the data container for the specified key
     * @param key The key to the value in the data container
     * @param out The double value in the container if set, or 0D if nothing is set
     * @return True, if the value at the specified key is a 64-bit double, false otherwise
     */
    public bool TryGetDoubleValue(string key, out double value) {
      value = 0D;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.Float64) {
          value = data.AsFloat64;
          return true;
        }
      }

      return false;
    }
    /**
     * Try and get the double list value in the data container for the specified key
     * @param key The key to the value in the data container
     * @param out The double list value in the container, null if nothing is set
     * @return True, if the value at the specified key is a double list, false otherwise
     */
    public bool TryGetDoubleListValue(string key, out IList<double> value) {
      value = null;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.Float64List) {
          value = data.AsFloat64List;
          return true;
        }
      }

      return false;
    }
    /**
     * Try and get the string value in the data container for the specified key
     * @param key The key to the value in the data container
     * @param out The string value in the container, null if nothing is set
     * @return True, if the value at the specified key is a string, false otherwise
     */
    public bool TryGetStringValue(string key, out string value) {
      value = null;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.String) {
          value = data.AsString;
          return true;
        }
      }

      return false;
    }
    /**
     * Try and get the string list value in the data container for the specified key
     * @param key The key to the value in the data container
     * @param out The string list value in the container, null if nothing is set
     * @return True, if the value at the specified key is a string list, false otherwise
     */
    public bool TryGetStringListValue(string key, out IList<string> value) {
      value = null;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.StringList) {
          value = data.AsStringList;
          return true;
        }
      }

      return false;
    }
    /**
     * Try and get an IDataContainer value
     * @param key The key to the value in the data container
     * @param out The immutable data container at the specified key, null if nothing there
     * @return True, if the value at the specified key is a data container, false otherwise
     */
    public bool TryGetDataContainerValue(string key, out IDataContainer value) {
      value = null;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.DataContainer) {
          value = data.AsDataContainer;
          return true;
        }
      }

      return false;
    }
    /**
     * Try and get a list of IDataContainers from this container, if there is
     * a list of IDataContainers at the specified key. If there is a list of mutable
     * data containers at the speicifed key, the list will be casted into IImmutableDataContainers
     * since the MutableDataContainers are also implementations of the corresponding
     * IDataContainers.
     * @param key The key to the value in the data container
     * @param out The list of value at the specified key, null if there is no list of data containers
     *   at the specified key
     * @return True, if the value at the specified key is a list of data containers, false otherwise
     */
    public bool TryGetDataContainerListValue(string key, out IList<IDataContainer> value) {
      value = null;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.DataContainerList) {
          List<IDataContainer> immutableList = new List<IDataContainer>();
          foreach (IMutableDataContainer immutableData in data.AsDataContainerList) {
            immutableList.Add((IDataContainer) immutableData);
          }
          value = immutableList;
          return true;
        }
      }

      return false;
    }
    /**
     * Try and get a mutable data container value. Note that the data container or a 
     * list of data containers must be IMutableDataContainers, and cannot be a list
     * of the immutable form because we will need to cast them into IMutableDataContainers
     * @param key The key to the value in the data container
     * @param out The value of the data container at the specified key, null if nothing set
     * @return True, if the value at the specified key is a mutable data container, false otherwise
     */
    public bool TryGetMutableDataContainerValue(string key, out IMutableDataContainer value) {
      value = null;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.DataContainer) {
          value = data.AsDataContainer;
          return true;
        }
      }

      return false;
    }
    /**
     * Try and get a list of mutable data containers value from this data container
     * @param key The key to the value in the data container
     * @param out The a list of mutable data containers at the specified key, or null if
     *   nothing was set at that location
     * @return True, if the value at the specified key is a list of mutable data container, false otherwise
     */
    public bool TryGetMutableDataContainerListValue(string key, out IList<IMutableDataContainer> value) {
      value = null;

      DataValue data;
      if (_dataDictionary.TryGetValue(key, out data)) {
        if (data.DataType == DataType.DataContainerList) {
          value = data.AsDataContainerList;
          return true;
        }
      }

      return false;
    }

    // Setters
    /**
     * Set a boolean value into this data container under the specified key
     * @param key The key to index into the data structure
     * @param value The bool value to put into the container at that key
     */
    public void SetValue(string key, bool value) {
      DataValue dataValue = new DataValue(value);
      _dataDictionary[key] = dataValue;
    }
    /**
     * Set a list of bool values into this data container under 
     * the specified key
     * @param key The key to index into the data structure
     * @param value The bool value list to put into the container at that key
     */
    public void SetValue(string key, IList<bool> value) {
      DataValue dataValue = new DataValue(value);
      _dataDictionary[key] = dataValue;
    }
    /**
     * Set a int value into this data container under the specified key
     * @param key The key to index into the data structure
     * @param value The int value to put into the container at that key
     */
    public void SetValue(string key, int value) {
      DataValue dataValue = new DataValue((long) value);
      _dataDictionary[key] = dataValue;
    }
    /**
     * Set a long value into this data container under the specified key
     * @param key The key to index into the data structure
     * @param value The long value to put into the container at that key
     */
    public void SetValue(string key, long value) {
      DataValue dataValue = new DataValue(value);
      _dataDictionary[key] = dataValue;
    }
    /**
     * Set a list of long values into this data container under 
     * the specified key
     * @param key The key to index into the data structure
     * @param value The long value list to put into the container at that key
     */
    public void SetValue(string key, IList<long> value) {
      DataValue dataValue = new DataValue(value);
      _dataDictionary[key] = dataValue;
    }
    /**
     * Set a float value into this data container under the specified key
     * @param key The key to index into the data structure
     * @param value The float value to put into the container at that key
     */
    public void SetValue(string key, float value) {
      DataValue dataValue = new DataValue((double) value);
      _dataDictionary[key] = dataValue;
    }
    /**
     * Set a double value into this data container under the specified key
     * @param key The key to index into the data structure
     * @param value The double value to put into the container at that key
     */
    public void SetValue(string key, double value) {
      DataValue dataValue = new DataValue(value);
      _dataDictionary[key] = dataValue;
    }
    /**
     * Set a list of double values into this data container under 
     * the specified key
     * @param key The key to index into the data structure
     * @param value The double value list to put into the container at that key
     */
    public void SetValue(string key, IList<double> value) {
      DataValue dataValue = new DataValue(value);
      _dataDictionary[key] = dataValue;
    }
    /**
     * Set a string value into this data container under the specified key
     * @param key The key to index into the data structure
     * @param value The string value to put into the container at that key
     */
    public void SetValue(string key, string value) {
      DataValue dataValue = new DataValue(value);
      _dataDictionary[key] = dataValue;
    }
    /**
     * Set a list of string values into this data container under 
     * the specified key
     * @param key The key to index into the data structure
     * @param value The string value list to put into the container at that key
     */
    public void SetValue(string key, IList<string> value) {
      DataValue dataValue = new DataValue(value);
      _dataDictionary[key] = dataValue;
    }
    /**
     * Set a mutable data container value into this data container
     * at the specified key
     * @param key The key to index into the data structure
     * @param value The mutable data container value to put into the container at that key
     */
    public void SetValue(string key, IMutableDataContainer value) {
      DataValue dataValue = new DataValue(value);
      _dataDictionary[key] = dataValue;
    }
    /**
     * Set a list of mutable data container values into this data container
     * at the specified key
     * @param key The key to index into the data structure
     * @param value The mutable data container value list to put into the container at that key
     */
    public void SetValue(string key, IList<IMutableDataContainer> value) {
      DataValue dataValue = new DataValue(value);
      _dataDictionary[key] = dataValue;
    }

    // Mutable Data Container specific implementations
    /**
     * Get a list of keys currently available in this container
     * @return The list of keys
     */
    public IEnumerable<string> GetKeys() {
      return _dataDictionary.Keys;
    }
    /**
     * Does this data container contain the key provided
     * @param key The key to check against
     * @return True if the container contains the key
     */
    public bool ContainsKey(string key) {
      return _dataDictionary.ContainsKey(key);
    }
    /**
     * Remove a value at the specified key (if any) from this data container
     * @param key The key to the index to remove from this data container
     */
    public void RemoveValue(string key) {
      _dataDictionary.Remove(key);
    }
    /**
     * Clear all values from this data container
     */
    public void Clear() {
      _dataDictionary.Clear();
    }

    /**
     * Deserialize the key/value pair in the byte buffer and the set the key/value
     * pair in the containing data container
     */
    private void Deserialize(IByteBuffer buffer, ref int readIndex) {
      // Get all the bytes within the byte buffer
      byte[] bytes = buffer.GetAllBytes();

      // Read an int32 to see how many KV pairs are in this
      // data container. Modifies readIndex
      int size = ByteBufferSerializeHelper.ReadInt32(buffer, ref readIndex);
      if (size < 0 || size > bytes.Length - readIndex) {
        UnityEngine.Debug.LogError("Encountered invalid serialized DataContainer size: " + size);
        return;
      }
      for (int i = 0; i < size; i++) {
        if (readIndex < 0 || readIndex >= bytes.Length) {
          UnityEngine.Debug.LogError("Serialized DataContainer ended before all values were read");
          return;
        }
        // Read 1 byte to see what data type the next value is
        // and increment the readIndex
        DataType dataType = (DataType) bytes[readIndex];
        readIndex += 1;

        // The key is always the next thing to read following
        // the data type. Modifies readIndex
        string key = ByteBufferSerializeHelper.ReadUnicodeString(buffer, ref readIndex);

        // Based on what the data type is, read that specific type of encoding
        // from the byte buffer. All function calls involving reads will modify
        // the readIndex as it reads deeper into the byte buffer
        switch (dataType) {
        case DataType.Bool:
          bool boolValue = ByteBufferSerializeHelper.ReadBoolean(buffer, ref readIndex);
          SetValue(key, boolValue);
          break;
        case DataType.Int64:
          long int64Value = ByteBufferSerializeHelper.ReadInt64(buffer, ref readIndex);
          SetValue(key, int64Value);
          break;
        case DataType.Float64:
          double float64Value = ByteBufferSerializeHelper.ReadFloat64(buffer, ref readIndex);
          SetValue(key, float64Value);
          break;
        case DataType.String:
          string stringValue = ByteBufferSerializeHelper.ReadUnicodeString(buffer, ref readIndex);
          SetValue(key, stringValue);
          break;
        case DataType.BoolList:
          List<bool> boolList = ByteBufferSerializeHelper.ReadBooleanList(buffer, ref readIndex);
          SetValue(key, boolList);
          break;
        case DataType.Int64List:
          List<long> int64List = ByteBufferSerializeHelper.ReadInt64List(buffer, ref readIndex);
          SetValue(key, int64List);
          break;
        case DataType.Float64List:
          List<double> float64List = ByteBufferSerializeHelper.ReadFloat64List(buffer, ref readIndex);
          SetValue(key, float64List);
          break;
        case DataType.StringList:
          List<string> stringList = ByteBufferSerializeHelper.ReadUnicodeStringList(buffer, ref readIndex);
          SetValue(key, stringList);
          break;
        case DataType.DataContainer:
          MutableDataContainer dataContainerValue = new MutableDataContainer(buffer, ref readIndex);
          SetValue(key, dataContainerValue);
          break;
        case DataType.DataContainerList:
          // Read an int32 to see how many data containers are in this list
          int dataContainerListSize = ByteBufferSerializeHelper.ReadInt32(buffer, ref readIndex);
          if (dataContainerListSize < 0 || dataContainerListSize > bytes.Length - readIndex) {
            UnityEngine.Debug.LogError("Encountered invalid serialized DataContainer list size: " + dataContainerListSize);
            return;
          }
          List<IMutableDataContainer> listValue = new List<IMutableDataContainer>(dataContainerListSize);
          // Go through and get each data container and put it in the list
          for (int j = 0; j < dataContainerListSize; j++) {
            MutableDataContainer dataContainerValueIndex = new MutableDataContainer(buffer, ref readIndex);
            listValue.Add(dataContainerValueIndex);
          }

          SetValue(key, listValue);
          break;
        default:
          UnityEngine.Debug.LogError("Encountered unknown serialized DataContainer data type: " + dataType);
          break;
        }
      }
    }
    /**
     * Serialize the key/value pairs within this data container and place
     * them into the provided byte buffer
     */
    public void Serialize(IMutableByteBuffer buffer) {
      // First serialize the number of key/value pairs this data container has.
      // This is how we know how many key/value pairs to read when deserializing
      ByteBufferSerializeHelper.WriteInt32(buffer, _dataDictionary.Count);

      foreach (KeyValuePair<string, DataValue> kv in _dataDictionary) {
        // Write the datatype so we know how to parse it at the other end
        // and then write the unicode string
        buffer.Write((byte) kv.Value.DataType);
        ByteBufferSerializeHelper.WriteUnicodeString(buffer, kv.Key);

        switch (kv.Value.DataType) {
        case DataType.Bool:
          ByteBufferSerializeHelper.WriteBoolean(buffer, kv.Value.AsBool);
          break;
        case DataType.Int64:
          ByteBufferSerializeHelper.WriteInt64(buffer, kv.Value.AsInt64);
          break;
        case DataType.Float64:
          ByteBufferSerializeHelper.WriteFloat64(buffer, kv.Value.AsFloat64);
          break;
        case DataType.String:
          ByteBufferSerializeHelper.WriteUnicodeString(buffer, kv.Value.AsString);
          break;
        case DataType.BoolList:
          ByteBufferSerializeHelper.WriteBooleanList(buffer, kv.Value.AsBoolList);
          break;
        case DataType.Int64List:
          ByteBufferSerializeHelper.WriteInt64List(buffer, kv.Value.AsInt64List);
          break;
        case DataType.Float64List:
          ByteBufferSerializeHelper.WriteFloat64List(buffer, kv.Value.AsFloat64List);
          break;
        case DataType.StringList:
          ByteBufferSerializeHelper.WriteUnicodeStringList(buffer, kv.Value.AsStringList);
          break;
        case DataType.DataContainer:
          kv.Value.AsDataContainer.Serialize(buffer);
          break;
        case DataType.DataContainerList:
          // Write the number of data containers belonging to this list
          // so that we can parse them individually inside of deserialize
          ByteBufferSerializeHelper.WriteInt32(buffer, kv.Value.AsDataContainerList.Count);
          for (int i = 0; i < kv.Value.AsDataContainerList.Count; i++) {
            kv.Value.AsDataContainerList[i].Serialize(buffer);
          }
          break;
        default:
          UnityEngine.Debug.LogError("Trying to serialize unknown DataContainer data type: " + kv.Value.DataType);
          break;
        }
      }
    }

    /**
     * Take a json object in NIMONG style form and transform it into
     * a MutableDataContainer recursively. Because the dictionary is
     * an untyped C# dictionary, extensive casting of values is done
     * @note This was moved to a function within MutableDataContainer
     *   due to the excessive casting needed to be done
     */
    public static IMutableDataContainer DictionaryStringObjectToMutableDataContainer(Dictionary<string, object> dict) {
      if (dict == null) {
        return null;
      }

      IMutableDataContainer dataContainer = new MutableDataContainer();
      foreach (KeyValuePair<string, object> kv in dict) {
        object val = kv.Value;
        string key = kv.Key;

        if (val is string) {
          dataContainer.SetValue(key, val as string);
        }
        else if (val is int) {
          dataContainer.SetValue(key, (int) val);
        }
        else if (val is long) {
          dataContainer.SetValue(key, (long) val);
        }
        else if (val is float) {
          dataContainer.SetValue(key, (float) val);
        }
        else if (val is double) {
          dataContainer.SetValue(key, (double) val);
        }
        else if (val is bool) {
          dataContainer.SetValue(key, (bool) val);
        }
        else if (val is IList<string>) {
          dataContainer.SetValue(key, val as IList<string>);
        }
        else if (val is IList<long>) {
          dataContainer.SetValue(key, val as IList<long>);
        }
        else if (val is IList<double>) {
          dataContainer.SetValue(key, val as IList<double>);
        }
        else if (val is IList<bool>) {
          dataContainer.SetValue(key, val as IList<bool>);
        }
        else if (val is Dictionary<string, object>) {
          dataContainer.SetValue(key, DictionaryStringObjectToMutableDataContainer(val as Dictionary<string, object>));
        }
        else if (val is IList<Dictionary<string, object>>) {
          IList<IMutableDataContainer> dataContainerList = new List<IMutableDataContainer>();
          foreach (Dictionary<string, object> subDataContainer in val as IList<Dictionary<string, object>>) {
            if (subDataContainer != null) {
              dataContainerList.Add(DictionaryStringObjectToMutableDataContainer(subDataContainer));
            }
          }
          dataContainer.SetValue(key, dataContainerList);
        }
        else if (val is IList<object>) {
          IList<object> ambiguousList = val as IList<object>;

          if (ambiguousList.Count > 0) {
            if (ambiguousList[0] is string) {
              IList<string> stringList = new List<string>();
              foreach (object obj in ambiguousList) {
                if (obj != null && obj is string) {
                  stringList.Add((string) obj);
                }
              }
              dataContainer.SetValue(key, stringList);
            }
            else if (ambiguousList[0] is long && !ContainsDouble(ambiguousList)) {
              IList<long> long64List = new List<long>();
              foreach (object obj in ambiguousList) {
                if (obj != null && obj is long) {
                  long64List.Add((long) obj);
                }
              }
              dataContainer.SetValue(key, long64List);
            }
            else if (ambiguousList[0] is double || ambiguousList[0] is long) {
              IList<double> float64List = new List<double>();
              foreach (object obj in ambiguousList) {
                if (obj != null && obj is double) {
                  float64List.Add((double) obj);
                }
                else if (obj is long) {
                  float64List.Add((long) obj);
                }
              }
              dataContainer.SetValue(key, float64List);
            }
            else if (ambiguousList[0] is bool) {
              IList<bool> boolList = new List<bool>();
              foreach (object obj in ambiguousList) {
                if (obj != null && obj is bool) {
                  boolList.Add((bool) obj);
                }
              }
              dataContainer.SetValue(key, boolList);
            }
            else if (ambiguousList[0] is Dictionary<string, object>) {
              IList<IMutableDataContainer> dataContainerList = new List<IMutableDataContainer>();
              foreach (object obj in ambiguousList) {
                if (obj != null && obj is Dictionary<string, object>) {
                  dataContainerList.Add(DictionaryStringObjectToMutableDataContainer(obj as Dictionary<string, object>));
                }
              }
              dataContainer.SetValue(key, dataContainerList);
            }
          }
        }
      }

      return dataContainer;
    }

    private static bool ContainsDouble(IList<object> list) {
      foreach (object obj in list) {
        if (obj is double) {
          return true;
        }
      }
      return false;
    }
    /**
     * Convert this mutable data container into the dict<str, obj> version
     * @note This was moved to a function within MutableDataContainer due to
     *   the excessive casting needed to be done
     */
    public Dictionary<string, object> ToDictionaryStringObject() {
      Dictionary<string, object> dict = new Dictionary<string, object>();
      foreach (KeyValuePair<string, DataValue> kv in _dataDictionary) {
        string key = kv.Key;
        DataValue val = kv.Value;
        switch (val.DataType) {
        case DataType.String:
          dict[key] = val.AsString;
          break;
        case DataType.Int64:
          dict[key] = val.AsInt64;
          break;
        case DataType.Float64:
          dict[key] = val.AsFloat64;
          break;
        case DataType.Bool:
          dict[key] = val.AsBool;
          break;
        case DataType.DataContainer:
          dict[key] = val.AsDataContainer.ToDictionaryStringObject();
          break;
        case DataType.StringList:
          dict[key] = val.AsStringList;
          break;
        case DataType.Int64List:
          dict[key] = val.AsInt64List;
          break;
        case DataType.Float64List:
          dict[key] = val.AsFloat64List;
          break;
        case DataType.BoolList:
          dict[key] = val.AsBoolList;
          break;
        case DataType.DataContainerList:
          IList<Dictionary<string, object>> listOfDataContainerToDict = new List<Dictionary<string, object>>();
          foreach (IMutableDataContainer dataContainer in val.AsDataContainerList) {
            listOfDataContainerToDict.Add(dataContainer.ToDictionaryStringObject());
          }
          dict[key] = listOfDataContainerToDict;
          break;
        }
      }

      return dict;
    }
    /**
     * Convert a json string into a MutableDataContainer, if it is a valid JSON
     * @note This was moved to a function within MutableDataContainer due
     *   to the excessive casting needed to be done
     */
    public static IMutableDataContainer JSONToMutableDataContainer(string json) {
      if (string.IsNullOrEmpty(json)) {
        return null;
      }

      object decodedObj = DALRARA.SwitchBlade.MiniJSON.Json.Deserialize(json);
      if (decodedObj != null && decodedObj is Dictionary<string, object>) {
        return DictionaryStringObjectToMutableDataContainer(decodedObj as Dictionary<string, object>);
      }

      Snitch.LogWarning("MutableDataContainer: JSONToMutableDataContainer: Cannot convert to MutableDataContainer", null);
      return null;
    }

    /**
     * Convert this mutable data container into a json string
     * representing its key value pairs
     * @note This was moved to a function within MutableDataContainer due
     *   to the excessive casting needed to be done
     */
    public string ToJSON() {
      Dictionary<string, object> dictionary = ToDictionaryStringObject();
      if (dictionary != null) {
        return DALRARA.SwitchBlade.MiniJSON.Json.Serialize(dictionary);
      }

      Snitch.LogWarning("MutableDataContainer: ToJSON: Cannot convert to json", null);
      return null;
    }

    // Stores any type of value
    public class DataValue {
      // Simple value types in structs to save memory
      [StructLayout(LayoutKind.Explicit)]
      private struct ValueTypeVariant {
        [FieldOffset(0)] public bool boolValue;
        // Note we have long and double overlap because we cast smaller
        // value to larger ones in order to combine getters into one function
        // (e.g. we cast int32 into int64 in get-somes, or we cast float to double)
        [FieldOffset(0)] public long int64Value;
        [FieldOffset(0)] public double float64Value;
      }

      // Store reference-types that are not of the value-types above
      // for convenience, we will store all of the reference-types in a
      // generic object, but implement typesafe getter and setter functions
      // to also handle casting and type-checks
      private object refType;

      // This is used to represent value-types union-ed into a struct, we
      // use this in combination with the refType private reference object
      private ValueTypeVariant valueType = new ValueTypeVariant();

      // Constructor given a specific type value
      public DataValue(bool value) {
        DataType = DataType.Bool;
        valueType.boolValue = value;
      }

      public DataValue(long value) {
        DataType = DataType.Int64;
        valueType.int64Value = value;
      }

      public DataValue(double value) {
        DataType = DataType.Float64;
        valueType.float64Value = value;
      }

      public DataValue(string value) {
        DataType = DataType.String;
        refType = value;
      }

      public DataValue(IList<string> value) {
        DataType = DataType.StringList;
        refType = value;
      }

      public DataValue(IList<bool> value) {
        DataType = DataType.BoolList;
        refType = value;
      }

      public DataValue(IList<long> value) {
        DataType = DataType.Int64List;
        refType = value;
      }

      public DataValue(IList<double> value) {
        DataType = DataType.Float64List;
        refType = value;
      }

      public DataValue(IMutableDataContainer value) {
        DataType = DataType.DataContainer;
        refType = value;
      }

      public DataValue(IList<IMutableDataContainer> value) {
        DataType = DataType.DataContainerList;
        refType = value;
      }

      public DataType DataType { get; private set; }

      // Union unsafe getter
      public bool AsBool { get { return valueType.boolValue; } }
      public long AsInt64 { get { return valueType.int64Value; } }
      public double AsFloat64 { get { return valueType.float64Value; } }

      // Reference-type getters
      public string AsString { get { return refType as string; } }
      public IList<bool> AsBoolList { get { return refType as IList<bool>; } }
      public IList<long> AsInt64List { get { return refType as IList<long>; } }
      public IList<double> AsFloat64List { get { return refType as IList<double>; } }
      public IList<string> AsStringList { get { return refType as IList<string>; } }
      public IMutableDataContainer AsDataContainer { get { return refType as IMutableDataContainer; } }
      public IList<IMutableDataContainer> AsDataContainerList { get { return refType as IList<IMutableDataContainer>; } }
    }

    // What is stored behind the Value
    public enum DataType : byte {
      Bool = 1,
      Int64 = 5,
      Float64 = 8,
      String = 12,
      DataContainer = 18,
      BoolList = 21,
      Int64List = 25,
      Float64List = 28,
      StringList = 32,
      DataContainerList = 38
    }
  }
}

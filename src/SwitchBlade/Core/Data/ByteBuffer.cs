using System;

namespace SwitchBlade.Core.Data {
  public class ByteBuffer : IMutableByteBuffer {
    private const int DefaultCapacity = 256;

    private byte[] _bytes;
    private int _length;

    public ByteBuffer(int capacity = DefaultCapacity) {
      _bytes = new byte[Math.Max(capacity, 0)];
    }

    public ByteBuffer(byte[] data) {
      _bytes = new byte[data.Length];
      Buffer.BlockCopy(data, 0, _bytes, 0, data.Length);
      _length = data.Length;
    }

    public int LengthOfData {
      get { return _length; }
    }

    public byte[] GetAllBytes() {
      if (_bytes.Length != _length) {
        Array.Resize(ref _bytes, _length);
      }
      return _bytes;
    }

    public void Write(byte value) {
      EnsureCapacity(_length + 1);
      _bytes[_length] = value;
      _length += 1;
    }

    public void Write(byte[] values) {
      if (values == null || values.Length == 0) {
        return;
      }
      EnsureCapacity(_length + values.Length);
      Buffer.BlockCopy(values, 0, _bytes, _length, values.Length);
      _length += values.Length;
    }

    private void EnsureCapacity(int required) {
      if (_bytes.Length >= required) {
        return;
      }
      int capacity = Math.Max(_bytes.Length * 2, DefaultCapacity);
      while (capacity < required) {
        capacity *= 2;
      }
      Array.Resize(ref _bytes, capacity);
    }
  }
}

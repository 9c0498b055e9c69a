namespace SwitchBlade.Core.Data {
  public interface IMutableByteBuffer : IByteBuffer {
    void Write(byte value);

    void Write(byte[] values);
  }
}

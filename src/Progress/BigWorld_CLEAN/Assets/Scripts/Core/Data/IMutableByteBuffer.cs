/**
 * IMutableByteBuffer.cs
 * A byte buffer that can be appended to
 */
namespace SwitchBlade.Core.Data {
  public interface IMutableByteBuffer : IByteBuffer {
    /**
     * Append one byte to the end of the buffer
     */
    void Write(byte value);

    /**
     * Append all the bytes to the end of the buffer
     */
    void Write(byte[] values);
  }
}

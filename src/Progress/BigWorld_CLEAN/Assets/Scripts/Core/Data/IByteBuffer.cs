/**
 * IByteBuffer.cs
 * Read access to a buffer of serialized bytes
 */
namespace SwitchBlade.Core.Data {
  public interface IByteBuffer {
    /**
     * The number of bytes of data in the buffer
     */
    int LengthOfData { get; }

    /**
     * The bytes of data in the buffer (LengthOfData of them)
     */
    byte[] GetAllBytes();
  }
}

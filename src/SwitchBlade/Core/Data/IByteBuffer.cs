namespace SwitchBlade.Core.Data {
  public interface IByteBuffer {
    int LengthOfData { get; }

    byte[] GetAllBytes();
  }
}

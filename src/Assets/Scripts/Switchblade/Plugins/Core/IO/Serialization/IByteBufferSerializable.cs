using SwitchBlade.Core.Data;

namespace SwitchBlade.Core.IO.Serialization
{
	/// <summary>
	/// An object that can write itself into a byte buffer.
	/// </summary>
	public interface IByteBufferSerializable
	{
		void Serialize(IMutableByteBuffer buffer);
	}
}

using SwitchBlade.Core.Data;

namespace SwitchBlade.Core.IO.Serialization
{
	public interface IByteBufferSerializable
	{
		void Serialize(IMutableByteBuffer buffer);
	}
}

using SwitchBlade.Core.Data;

namespace DALRARA.SwitchBlade.SaveLoad
{
    public interface ISaveStackConfigMapper
    {
        string SaveFilePath { get; }
        string EncryptionKey { get; }
    }

    public interface IRedundantSaveConfigMapper
    {
        string SaveFileBackupExtension { get; }
        string SaveFileBackupExtensionSecondary { get; }
        string SaveFileTemporaryExtension { get; }
    }

    public interface IByteBufferDeserializeValidator
    {
        bool TryDeserializeAndValidate(IMutableByteBuffer buffer);
    }
}

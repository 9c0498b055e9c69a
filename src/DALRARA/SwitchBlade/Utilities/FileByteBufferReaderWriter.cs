using System;
using SwitchBlade.Core.Data;

namespace DALRARA.SwitchBlade.Utilities
{
    public enum FileLoadResult
    {
        Success,
        FileNotFound,
        FileCorrupt
    }

    public interface IFileByteBufferReaderWriter
    {
        FileLoadResult TryReadByteBuffer(string filePath, out IMutableByteBuffer buffer);
        void WriteByteBuffer(string filePath, IByteBuffer buffer);
    }

    public class ES2FileByteBufferReaderWriter : IFileByteBufferReaderWriter
    {
        private static readonly byte[] kMagic = { (byte)'S', (byte)'B', (byte)'S', (byte)'V' };
        private const int kHeaderLength = 8;
        private const int kFooterLength = 4;

        public FileLoadResult TryReadByteBuffer(string filePath, out IMutableByteBuffer buffer)
        {
            buffer = null;
            if (!ES2.Exists(filePath))
                return FileLoadResult.FileNotFound;

            byte[] raw = ES2.LoadRaw(filePath);
            if (raw.Length < kHeaderLength + kFooterLength)
                return FileLoadResult.FileCorrupt;

            for (int i = 0; i < kMagic.Length; i++)
            {
                if (raw[i] != kMagic[i])
                    return FileLoadResult.FileCorrupt;
            }

            int length = BitConverter.ToInt32(raw, kMagic.Length);
            if (length < 0 || length != raw.Length - kHeaderLength - kFooterLength)
                return FileLoadResult.FileCorrupt;

            uint storedChecksum = BitConverter.ToUInt32(raw, kHeaderLength + length);
            if (storedChecksum != Checksum(raw, kHeaderLength, length))
                return FileLoadResult.FileCorrupt;

            byte[] data = new byte[length];
            Buffer.BlockCopy(raw, kHeaderLength, data, 0, length);
            buffer = new ByteBuffer(data);
            return FileLoadResult.Success;
        }

        public void WriteByteBuffer(string filePath, IByteBuffer buffer)
        {
            byte[] data = buffer.GetAllBytes();
            int length = buffer.LengthOfData;
            byte[] raw = new byte[kHeaderLength + length + kFooterLength];
            Buffer.BlockCopy(kMagic, 0, raw, 0, kMagic.Length);
            BitConverter.GetBytes(length).CopyTo(raw, kMagic.Length);
            Buffer.BlockCopy(data, 0, raw, kHeaderLength, length);
            BitConverter.GetBytes(Checksum(raw, kHeaderLength, length)).CopyTo(raw, kHeaderLength + length);
            ES2.SaveRaw(raw, filePath);
        }

        private static uint Checksum(byte[] bytes, int offset, int count)
        {
            uint a = 1;
            uint b = 0;
            for (int i = offset; i < offset + count; i++)
            {
                a = (a + bytes[i]) % 65521;
                b = (b + a) % 65521;
            }
            return (b << 16) | a;
        }
    }
}

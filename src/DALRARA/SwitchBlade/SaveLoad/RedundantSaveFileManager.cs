/*
 * Keeps a save file plus two rotating backups, so that a load can fall back when the main file is
 * missing or fails validation. Writes go to a temporary file first; the main file may then replace
 * the older backup, and the temporary file is renamed into place. Loads try the main file, then
 * the more recently written backup, then the other one. Each attempt reads raw bytes through the
 * injected reader/writer and then runs the caller's deserializer. Temp and backup paths are the
 * save path plus a dot and an extension taken from the config mapper.
 */
using System.Diagnostics;
using System.IO;
using DALRARA.SwitchBlade.Utilities;
using UnityEngine;
using SwitchBlade.Core.Data;
using Debug = UnityEngine.Debug;

namespace DALRARA.SwitchBlade.SaveLoad
{
    public class RedundantSaveFileManager
    {
        /// <summary>
        /// Supplies the three extensions that turn a save path into its temp and backup paths.
        /// </summary>
        private readonly IRedundantSaveConfigMapper savePathConfig;
        /// <summary>
        /// Performs the raw byte reads and writes; this class only chooses which paths to use and
        /// moves files around.
        /// </summary>
        private readonly IFileByteBufferReaderWriter lowLevelReaderWriter;

        public RedundantSaveFileManager(IFileByteBufferReaderWriter lowLevelReaderWriter, IRedundantSaveConfigMapper savePathConfig)
        {
            this.lowLevelReaderWriter = lowLevelReaderWriter;
            this.savePathConfig = savePathConfig;
        }

        public FileLoadResult TryReadByteBuffer(string filePath, IByteBufferDeserializeValidator deserializer)
        {
            FileLoadResult mainFileLoadResult;
            FileLoadResult? backupFileLoadResult;
            TryLoad(filePath, deserializer, out mainFileLoadResult, out backupFileLoadResult);

            if (mainFileLoadResult == FileLoadResult.Success)
                return FileLoadResult.Success;

            // Once the main file fails, the backup result is always set and holds the last backup
            // attempt. That is Success if either backup loaded, otherwise the older backup's
            // failure; for example, main corrupt, newer backup missing and older backup corrupt
            // gives FileCorrupt.
            if (backupFileLoadResult.HasValue)
                return backupFileLoadResult.Value;

            return mainFileLoadResult;
        }

        public void WriteByteBuffer(string filePath, IByteBuffer buffer)
        {
            WriteSaveFiles(filePath, buffer);
        }

        public void EraseByteBuffer(string filePath)
        {
            ClearSaveFiles(filePath);
        }

        /// <summary>
        /// Deletes the main, temp and both backup files, skipping any that do not exist.
        /// </summary>
        public void ClearSaveFiles(string filePath)
        {
            var path = filePath;
            var tempFilePath = TempFilePath(path);
            var backupFilePath = BackupFilePath(path);
            var backupFilePath2 = BackupFilePathSecondary(path);

            if (File.Exists(path))
                File.Delete(path);

            if (File.Exists(tempFilePath))
                File.Delete(tempFilePath);

            if (File.Exists(backupFilePath))
                File.Delete(backupFilePath);

            if (File.Exists(backupFilePath2))
                File.Delete(backupFilePath2);
        }

        private string BackupFilePath(string saveFilePath)
        {
            return saveFilePath + "." + savePathConfig.SaveFileBackupExtension;
        }

        private string BackupFilePathSecondary(string saveFilePath)
        {
            return saveFilePath + "." + savePathConfig.SaveFileBackupExtensionSecondary;
        }

        private string TempFilePath(string saveFilePath)
        {
            return saveFilePath + "." + savePathConfig.SaveFileTemporaryExtension;
        }

        private bool TryLoad(string filePath, IByteBufferDeserializeValidator deserializer,
            out FileLoadResult mainFileLoadResult, out FileLoadResult? backupFileLoadResult)
        {
            var path = filePath;
            backupFileLoadResult = null;

            // Load main save file. If successful, return true.
            mainFileLoadResult = TryLoadFromFile(path, deserializer);
            if (mainFileLoadResult == FileLoadResult.Success)
                return true;

            if (mainFileLoadResult == FileLoadResult.FileNotFound)
                Debug.Log("SAVE: Main save file not found, attempting to load backup.");
            else if (mainFileLoadResult == FileLoadResult.FileCorrupt)
                Debug.LogWarning("SAVE: Main save corrupt! Attempting to load backup.");

            // If main file failed, load the most recent of two redundant backup files, if present.
            var backupFilePath = BackupFilePath(path);
            var backupFilePath2 = BackupFilePathSecondary(path);

            // .NET reports a missing file's write time as 1601-01-01 UTC, so an existing backup
            // sorts ahead of a missing one. When the times are equal, such as when both are
            // missing, the secondary-extension file is tried first.
            var backupWriteDate = File.GetLastWriteTimeUtc(backupFilePath);
            var backupWrite2Date = File.GetLastWriteTimeUtc(backupFilePath2);

            string primary;
            string secondary;

            // Select which backup file to attempt to load first.
            if (backupWriteDate > backupWrite2Date)
            {
                primary = backupFilePath;
                secondary = backupFilePath2;
            }
            else
            {
                primary = backupFilePath2;
                secondary = backupFilePath;
            }

            // Attempt to load file backup file
            backupFileLoadResult = TryLoadFromFile(primary, deserializer);
            if (backupFileLoadResult == FileLoadResult.Success)
            {
                Debug.LogWarning("SAVE: Loaded backup save file successfully.");
                return true;
            }

            if (backupFileLoadResult == FileLoadResult.FileNotFound)
                Debug.LogWarning("SAVE: No primary backup save found; checking second backup.");
            else if (backupFileLoadResult == FileLoadResult.FileCorrupt)
                Debug.LogError("SAVE: Primary backup save corrupt! Checking second backup.");

            // Attempt to load secondary backup file
            backupFileLoadResult = TryLoadFromFile(secondary, deserializer);
            if (backupFileLoadResult == FileLoadResult.Success)
            {
                Debug.LogWarning("SAVE: Loaded secondary backup save file successfully.");
                return true;
            }

            if (backupFileLoadResult == FileLoadResult.FileNotFound)
                Debug.LogWarning("SAVE: No secondary backup save found; creating new save file.");
            else if (backupFileLoadResult == FileLoadResult.FileCorrupt)
                Debug.LogError("SAVE: Secondary backup save corrupt! Creating new save file.");

            return false;
        }

        /// <summary>
        /// Any exception, whether from the read or from the deserializer, becomes FileCorrupt.
        /// FileNotFound therefore comes only from the reader's own result.
        /// </summary>
        private FileLoadResult TryLoadFromFile(string filePath, IByteBufferDeserializeValidator deserializer)
        {
            try
            {
                IMutableByteBuffer buffer = null;
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                var loadResult = lowLevelReaderWriter.TryReadByteBuffer(filePath, out buffer);
                stopwatch.Stop();
                var ts = stopwatch.Elapsed;
                // Formats the elapsed time as hours:minutes:seconds.milliseconds; for example,
                // 1.25 s becomes 00:00:01.250.
                var readTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:000}";
                Snitch.Log("<color=red>ReadTime " + readTime + "</color>");

                stopwatch.Reset();
                stopwatch.Start();

                // A file that reads but is rejected by the caller's validator counts as corrupt,
                // which sends TryLoad on to the next backup.
                if (loadResult == FileLoadResult.Success)
                {
                    if (!deserializer.TryDeserializeAndValidate(buffer))
                        loadResult = FileLoadResult.FileCorrupt;
                }

                stopwatch.Stop();
                ts = stopwatch.Elapsed;
                var deserializeTime = $"{ts.Hours:00}:{ts.Minutes:00}:{ts.Seconds:00}.{ts.Milliseconds:000}";
                Snitch.Log("<color=red>DeserializeTime " + deserializeTime + "</color>");
                return loadResult;
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("SAVE: Exception while loading file '" + filePath + "': " + e);
                return FileLoadResult.FileCorrupt;
            }
        }

        private void WriteSaveFiles(string filePath, IByteBuffer buffer)
        {
            UnityEngine.Debug.Log("Saving...");
            
            var path = filePath;
            var tempFilePath = TempFilePath(path);

            // Writing the full buffer to the temp file first leaves the existing main file
            // untouched if this write throws.
            lowLevelReaderWriter.WriteByteBuffer(tempFilePath, buffer);

            // Determine primary and secondary backup file
            var backupFilePath = BackupFilePath(path);
            var backupFilePath2 = BackupFilePathSecondary(path);

            var backupWriteDate = DateTimeOrBeginning(backupFilePath);
            var backupWrite2Date = DateTimeOrBeginning(backupFilePath2);

            string fileToOverwrite = null;

            // Only the older backup is ever overwritten. This happens only when the newer backup's
            // write time is more than five seconds in the past, so saves repeated within that
            // window replace just the main file and leave both backups as they were.
            if (backupWriteDate > backupWrite2Date)
            {
                if (backupWriteDate < System.DateTime.UtcNow - System.TimeSpan.FromSeconds(5.0))
                    fileToOverwrite = backupFilePath2;
            }
            else
            {
                if (backupWrite2Date < System.DateTime.UtcNow - System.TimeSpan.FromSeconds(5.0))
                    fileToOverwrite = backupFilePath;
            }
            
            // Copy existing save file to overwrite one of our two selected backups
            if (fileToOverwrite != null && File.Exists(path))
            {
                // File.Move without an overwrite flag throws when the destination exists, so the
                // target is deleted first; the same applies to the main path before the temp file
                // is moved onto it.
                if (File.Exists(fileToOverwrite))
                    File.Delete(fileToOverwrite);

                File.Move(path, fileToOverwrite);
            }

            if (File.Exists(path))
                File.Delete(path);

            File.Move(tempFilePath, path);
        }

        /// <summary>
        /// Unlike the raw lookup in TryLoad, this clamps write times that lie in the future to
        /// MinValue. Otherwise a backup dated ahead of the clock would stay the newer one and never
        /// be older than now minus five seconds, so rotation would never run; with the clamp, that
        /// file counts as oldest and is overwritten.
        /// </summary>
        private System.DateTime DateTimeOrBeginning(string path)
        {
            var dateTime = File.GetLastWriteTimeUtc(path);

            if (dateTime > System.DateTime.UtcNow)
                dateTime = System.DateTime.MinValue;

            return dateTime;
        }
    }
}

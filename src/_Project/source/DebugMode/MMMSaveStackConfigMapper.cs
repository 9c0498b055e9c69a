using DALRARA.SwitchBlade.SaveLoad;

using System.IO;

using UnityEngine;

/// <summary>
/// Provides save stack configuration for Massive Monsters save locations
/// </summary>
public class MMMSaveStackConfigMapper : ISaveStackConfigMapper, IRedundantSaveConfigMapper
{

	/// <summary>
	/// The save file name
	/// </summary>
	private const string kSaveFileName = "save.dat";

	/// <summary>
	/// The path to the save file.
	/// </summary>
	public string SaveFilePath
	{
		get
		{
			// Rebuilt on each access from the platform's persistent data folder.
			return Path.Combine(Application.persistentDataPath, kSaveFileName);
		}
	}

	/// <summary>
	/// The save file encryption key
	/// </summary>
	public string EncryptionKey
	{
		get
		{
			return "SAVE_ENCRYPTION_KEY_PLACEHOLDER";
		}
	}

	/// <summary>
	/// The save file backup extension
	/// </summary>
	public string SaveFileBackupExtension
	{
		get
		{
			// Extensions are given without a leading dot.
			return "bk1";
		}
	}

	/// <summary>
	/// The secondary save file backup extension
	/// </summary>
	public string SaveFileBackupExtensionSecondary
	{
		get
		{
			return "bk2";
		}
	}

	/// <summary>
	/// The save file temporary extension
	/// </summary>
	public string SaveFileTemporaryExtension
	{
		get
		{
			return "tmp";
		}
	}
}

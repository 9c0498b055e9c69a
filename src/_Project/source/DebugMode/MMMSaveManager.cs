using System.Collections.Generic;
using DALRARA.SwitchBlade.SaveLoad;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Utilities;
using SwitchBlade.Core.Data;

public class MMMSaveManager : IByteBufferDeserializeValidator
{
	private const string kAnalyticsKey = "analytics";
	private const string kAdTimerKey = "adTimers";
	private const string kGalaxyProgressionKey = "galaxyProgression";

	private readonly RedundantSaveFileManager fileManager;
	private readonly ISaveStackConfigMapper config;
	private readonly LensManager<Lens> deferredSaves = new LensManager<Lens>();
	private IMutableDataContainer root = new MutableDataContainer();

	public MMMSaveManager(RedundantSaveFileManager fileManager, ISaveStackConfigMapper config)
	{
		this.fileManager = fileManager;
		this.config = config;

		if (fileManager.TryReadByteBuffer(config.SaveFilePath, this) != FileLoadResult.Success)
		{
			root = new MutableDataContainer();
		}
	}

	public bool TryDeserializeAndValidate(IMutableByteBuffer buffer)
	{
		int readIndex = 0;
		var loaded = new MutableDataContainer(buffer, ref readIndex);
		if (readIndex != buffer.LengthOfData)
		{
			return false;
		}
		root = loaded;
		return true;
	}

	public ILens RequestDeferredSave()
	{
		var lens = deferredSaves.CreateLens();
		lens.Always(Save);
		return lens;
	}

	public void Save()
	{
		if (deferredSaves.Lenses.Count > 0)
		{
			return;
		}
		var buffer = new ByteBuffer();
		root.Serialize(buffer);
		fileManager.WriteByteBuffer(config.SaveFilePath, buffer);
	}

	public IMutableDataContainer ReadSection(string key)
	{
		return root.GetMutableDataContainerValue(key, null) ?? new MutableDataContainer();
	}

	public void WriteSection(string key, IMutableDataContainer section)
	{
		root.SetValue(key, section);
		Save();
	}

	public IDictionary<string, object> ReadAnalyticsDict()
	{
		return ReadDict(kAnalyticsKey);
	}

	public void SaveAnalyticsDict(IDictionary<string, object> dict)
	{
		WriteDict(kAnalyticsKey, dict);
	}

	public IDictionary<string, object> ReadAdTimerDataDict()
	{
		return ReadDict(kAdTimerKey);
	}

	public void SaveAdTimerDataDict(IDictionary<string, object> dict)
	{
		WriteDict(kAdTimerKey, dict);
	}

	public IDictionary<string, object> ReadGalaxyProgressionDict()
	{
		return GalaxyProgressSaveFormat.FromSave(ReadDict(kGalaxyProgressionKey));
	}

	public void WriteGalaxyProgressionDict(IDictionary<string, object> dict)
	{
		WriteDict(kGalaxyProgressionKey, GalaxyProgressSaveFormat.ToSave(dict));
	}

	private IDictionary<string, object> ReadDict(string key)
	{
		return ReadSection(key).ToDictionaryStringObject();
	}

	private void WriteDict(string key, IDictionary<string, object> dict)
	{
		WriteSection(key, MutableDataContainer.DictionaryStringObjectToMutableDataContainer(ToDictionary(dict)));
	}

	private static Dictionary<string, object> ToDictionary(IDictionary<string, object> dict)
	{
		var result = new Dictionary<string, object>();
		foreach (var entry in dict)
		{
			var nested = entry.Value as IDictionary<string, object>;
			result[entry.Key] = nested != null ? ToDictionary(nested) : entry.Value;
		}
		return result;
	}
}

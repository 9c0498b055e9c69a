/*
 * Records one encounter outcome with its zone and node ids and converts it to and from a
 * string-keyed dictionary for saving. Only the constructors set values. BackingDictionary builds a
 * fresh dictionary on each read and stores the outcome as its name.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade.SaveLoad;

/// <summary>
/// An immutable object representing information about the result of an encounter.
/// </summary>
public class WorldMapEncounterResult : IDictionaryBacked {
	private const string kKeyOutcome = "outcome";
	private const string kKeyZoneId = "zoneid";
	private const string kKeyNodeId = "nodeid";

	public WorldMapEncounterResult(string zoneId,
		string nodeId,
		EncounterOutcome outcome)
	{
		Outcome = outcome;
		ZoneId = zoneId;
		NodeId = nodeId;
	}

	/// <summary>
	/// Missing or unreadable entries leave the defaults: outcome withdrew and null ids.
	/// </summary>
	public WorldMapEncounterResult(IDictionary<string, object> dict)
	{
		Outcome = EncounterOutcome.withdrew;
		ZoneId = null;
		NodeId = null;

		object resultObj;
		if (dict.TryGetValue(kKeyOutcome, out resultObj))
		{
			try
			{
				var resultString = resultObj as string;
				if (resultString != null)
				{
					// Parse is case-sensitive here and throws on an unknown name, which the catch
					// absorbs. A numeric string such as "42" parses even when no member has that
					// value, so IsDefined rejects it.
					var result = (EncounterOutcome) Enum.Parse(typeof(EncounterOutcome), resultString);
					if (Enum.IsDefined(typeof(EncounterOutcome), result))
					{
						Outcome = result;
					}
				}
			}
			catch (Exception)
			{
				// pass
			}
		}

		if (dict.TryGetValue(kKeyZoneId, out resultObj))
		{
			ZoneId = resultObj as string;
		}

		if (dict.TryGetValue(kKeyNodeId, out resultObj))
		{
			NodeId = resultObj as string;
		}
	}

	public EncounterOutcome Outcome { get; private set; }
	public string ZoneId { get; private set; }
	public string NodeId { get; private set; }

	public IDictionary<string, object> BackingDictionary {
		get {
			return new Dictionary<string, object>
			{
				{kKeyOutcome, Outcome.ToString()},
				{kKeyZoneId, ZoneId},
				{kKeyNodeId, NodeId}
			};
		}
	}
}

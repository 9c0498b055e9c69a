/*
 * Stores one zone's save in a backing dictionary with the state under "state" and a nested map
 * from node id to node dictionary under "hexes". A WorldMapNodeSave that shares the data-changed
 * delegate mirrors each node dictionary. CreateNodeSave adds to both the object map and the nested
 * dictionary, so new nodes reach the saved data.
 */
using DALRARA.SwitchBlade.SaveLoad;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single WorldMapZone save structure
/// </summary>              
public class WorldMapZoneSave : IDictionaryBacked
{
	#region Public methods & properties
	/// <summary>
	/// The setter writes through to the backing dictionary under "state".
	/// </summary>
	public WorldMapZoneState State
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
			BackingDictionary[kKeyState] = value;
		}
	}
	
    public IDictionary<string, object> BackingDictionary { get; private set; }

    /// <summary>
    /// Returns the existing save when one is registered, so each node id maps to one object.
    /// </summary>
    public WorldMapNodeSave CreateNodeSave(string nodeId)
    {
        WorldMapNodeSave nodeSave = GetExistingNodeSave(nodeId);
        if (null == nodeSave)
        {
            nodeSave = new WorldMapNodeSave(_dataChangedDelegate);
            _nodeSaves[nodeId] = nodeSave;
            _nodesBackingDict[nodeId] = nodeSave.BackingDictionary;
        }
        return nodeSave;
    }

    public WorldMapNodeSave GetExistingNodeSave(string nodeId)
    {
        WorldMapNodeSave nodeSave = null;
        _nodeSaves.TryGetValue(nodeId, out nodeSave);
        return nodeSave;
    }
    #endregion

    #region Dictionary keys
    private const string kKeyState = "state";
	private const string kKeyNodes = "hexes";
    #endregion

	#region Private fields
	private IDictionary<string, IDictionary<string, object>> _nodesBackingDict;
	private WorldMapZoneState _state;
	private IWorldMapSaveDataChangedDelegate _dataChangedDelegate;
    private Dictionary<string, WorldMapNodeSave> _nodeSaves = new Dictionary<string, WorldMapNodeSave>();
	#endregion

	#region Constructors
	/// <summary>
	/// Constructor for creating a new save structure.
	/// </summary>
	public WorldMapZoneSave(IWorldMapSaveDataChangedDelegate dataChangedDelegate)
    {
		_dataChangedDelegate = dataChangedDelegate;
        BackingDictionary = new Dictionary<string, object>();
        _nodesBackingDict = new Dictionary<string, IDictionary<string, object>>();
        // Registering the nested dictionary here keeps node saves that are created later inside
        // this zone's backing data.
        BackingDictionary[kKeyNodes] = _nodesBackingDict;
        State = WorldMapZoneState.Unlocked;
    }
    
    public WorldMapZoneSave(IWorldMapSaveDataChangedDelegate dataChangedDelegate, IDictionary<string, object> saveDict)
    {
		_dataChangedDelegate = dataChangedDelegate;
		BackingDictionary = saveDict;

        object nodesObject;
        if (saveDict.TryGetValue(kKeyNodes, out nodesObject))
        {
            // A value of a different dictionary type leaves this null and logs a warning, and the
            // code below replaces it.
            _nodesBackingDict = nodesObject as IDictionary<string, IDictionary<string, object>>;
            if(_nodesBackingDict == null)
            {
                Snitch.LogWarning("Could not parse loaded nodes dictionary in zone");
            }
        }

        if(_nodesBackingDict == null)
        {
            _nodesBackingDict = new Dictionary<string, IDictionary<string, object>>();
            // The replacement is stored back under "hexes" so that later node saves become part of
            // the saved data.
            BackingDictionary[kKeyNodes] = _nodesBackingDict;
        }

        foreach(var nodeKV in _nodesBackingDict)
        {
            var nodeSave = new WorldMapNodeSave(_dataChangedDelegate, nodeKV.Value);
            if(nodeSave != null)
            {
                _nodeSaves[nodeKV.Key] = nodeSave;
            }
        }
			
		object createdAtObject;
		if (saveDict.TryGetValue(kKeyState, out createdAtObject))
		{
			// The stored value is cast straight to the enum, and assigning State writes it back to
			// the dictionary.
			State = (WorldMapZoneState) createdAtObject;
		} 
        else
        {
            // A missing state defaults to Unlocked and is written into the dictionary.
            State = WorldMapZoneState.Unlocked;
            Snitch.LogWarning("Constructing Zone Save from dictionary - could not find the state, using default state.");
		}
	}
	#endregion
}

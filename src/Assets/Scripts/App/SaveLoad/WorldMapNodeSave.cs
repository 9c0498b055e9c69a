/*
 * Stores one node's saved data in a string-keyed backing dictionary. The state sits under "state"
 * and other values under keys the caller chooses. Every write through State or Set updates the
 * dictionary and then tells the optional data-changed delegate that the save is dirty. The read
 * helpers return a default when a key is missing.
 */
using System;
using DALRARA.SwitchBlade.SaveLoad;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single world map node's save
/// </summary>
public class WorldMapNodeSave : IDictionaryBacked 
{
    #region Properties
    public IDictionary<string, object> BackingDictionary { get; private set; }
    #endregion

    #region Dictionary keys
    private const string kKeyState = "state";
    #endregion

    private WorldMapNodeState _state;
    private IWorldMapSaveDataChangedDelegate _dataChangedDelegate;
    
    public WorldMapNodeSave(IWorldMapSaveDataChangedDelegate dataChangedDelegate)
    {
        BackingDictionary = new Dictionary<string, object>();
        // The delegate is stored after this line, so this initial state write raises no dirty
        // notification.
        State = WorldMapNodeState.UnlockedUnvisited;
        _dataChangedDelegate = dataChangedDelegate;
    }
    
    public WorldMapNodeSave(IWorldMapSaveDataChangedDelegate dataChangedDelegate, IDictionary<string, object> backingDict)
    {
        BackingDictionary = backingDict;
        object stateObj;
        if (backingDict.TryGetValue(kKeyState, out stateObj))
        {
            // A stored state is copied straight into the field, which leaves the dictionary as
            // loaded and raises no dirty notification.
            _state = (WorldMapNodeState) stateObj;
        } 
        else
        {
            // With no stored state, the default is written into the dictionary, but the delegate
            // is still null here, so nothing is flagged.
            State = WorldMapNodeState.UnlockedUnvisited;
        }
        _dataChangedDelegate = dataChangedDelegate;
    }

    #region Properties
    public WorldMapNodeState State
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
            BackingDictionary[kKeyState] = value;

            if (_dataChangedDelegate != null)
            {
                _dataChangedDelegate.SaveDataMadeDirty();
            }
        }
    }
    #endregion

    #region Value Getters & setters
    public string ReadString(string key, string defaultValue)
    {
        object obj;
        if (BackingDictionary.TryGetValue(key, out obj))
        {
            // A value of another type, such as an int, is treated as missing and returns the
            // default.
            var strVal = obj as string;
            if (strVal != null)
            {
                return strVal;
            }
        }
        
        return defaultValue;
    }
    
    public int ReadInt(string key, int defaultValue)
    {
        object obj;
        if (BackingDictionary.TryGetValue(key, out obj))
        {
            // Convert turns a stored null into 0 and a stored long 5 or string "5" into 5.
            return Convert.ToInt32(obj);
        }
        
        return defaultValue;
    }
    
    public bool ReadBool(string key, bool defaultValue)
    {
        object obj;
        if (BackingDictionary.TryGetValue(key, out obj))
        {
            return Convert.ToBoolean(obj);
        }
        
        return defaultValue;
    }

    public void Set(string key, object value)
    {
        BackingDictionary[key] = value;
        if (_dataChangedDelegate != null)
        {
            _dataChangedDelegate.SaveDataMadeDirty();
        }
    }
    #endregion
}

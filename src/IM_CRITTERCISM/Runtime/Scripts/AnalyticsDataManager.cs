/*
 * Keeps three long counters in the analytics dictionary obtained from the save manager, loading
 * them in the constructor and handing the whole dictionary back to the save manager after every
 * change. A key that is missing, or whose value is not a boxed long, leaves that counter at zero.
 */
using System.Collections.Generic;

public class AnalyticsDataManager 
{
    IDictionary<string, object> rootSaveDict;
    MMMSaveManager saveManager;

    const string kKeyBattleID = "BattleID";
    const string kKeyNumBattleRounds = "num_battle_rounds";
    const string kKeyNumBattleTileMatches = "num_tile_matches";

    
    long battleID;
    long numBattleRounds;
    long numTileMatches;

    public AnalyticsDataManager(MMMSaveManager saveManager)
    {
        this.saveManager = saveManager;
        rootSaveDict = saveManager.ReadAnalyticsDict();

        object val;
        if(rootSaveDict.TryGetValue(kKeyBattleID, out val) && val is long)
        {
            battleID = (long) val;
        }

        if (rootSaveDict.TryGetValue(kKeyNumBattleRounds, out val) && val is long)
        {
            numBattleRounds = (long)val;
        }

        if (rootSaveDict.TryGetValue(kKeyNumBattleTileMatches, out val) && val is long)
        {
            numTileMatches = (long)val;
        }

    }

    public void SaveAnalyticsData()
    {
        saveManager.SaveAnalyticsDict(rootSaveDict);
    }

    public long BattleID
    {
        get { return battleID; }
        // Every set saves at once, so an increment such as BattleID++ writes the dictionary once.
        set
        {
            battleID = value;
            rootSaveDict[kKeyBattleID] = battleID;
            SaveAnalyticsData();
        }
    }

    /// <summary>
    /// Adds to totals carried across battles, mirrors both into the dictionary, then saves.
    /// </summary>
    public void RecordBattleTileMatches(int rounds, int tileMatches)
    {
        numBattleRounds += rounds;
        numTileMatches += tileMatches;

        rootSaveDict[kKeyNumBattleRounds] = numBattleRounds;
        rootSaveDict[kKeyNumBattleTileMatches] = numTileMatches;

        SaveAnalyticsData();
    }

    /// <summary>
    /// Cumulative matches divided by cumulative rounds, e.g. 30 matches over 12 rounds gives 2.5;
    /// with no rounds recorded it returns 0 rather than dividing by zero.
    /// </summary>
    public float AverageTileMatchesPerRound
    {
        get
        {
            if(numBattleRounds <= 0)
            {
                return 0f;
            }

            double result = (double) numTileMatches / (double) numBattleRounds;
            return (float) result;
        }
    }
}

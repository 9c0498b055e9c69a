/*
 * Read-only view of one owned weapon instance, whose new flag is cleared by calling FlagAsOld.
 */
using DALRARA.SwitchBlade.DataLayer;
using UnityEngine;

public interface IWeaponInstanceData {

    string InstanceID { get; }

    string BaseID { get; }

    string Owner { get; }

    bool IsNew { get; }

    int Level { get; }

    int StarTier { get; }

	void FlagAsOld ();
}

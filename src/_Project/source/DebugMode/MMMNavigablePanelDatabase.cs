using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The Navigable Panel Database allows common access to the list of scripted Navigable Panels.
/// These are currently loaded from Scripted configuration.
/// The list is sorted in the order designated by the Sorting Index property of the Panel Scriptable.
/// </summary>
public class MMMNavigablePanelDatabase 
{
	public MMMNavigablePanelDatabase()
	{
		// Sorted ascending by SortingIndex. OrderBy is stable, so panels with equal indices keep
		// their load order.
		AllPanels = Resources.LoadAll<NavigablePanelScriptable>("ScriptableObjects/NavigablePanels").OrderBy((s) => s.SortingIndex).ToList();

		// Each panel is loaded by its own fixed path, and a missing asset leaves its property null
		// even though AllPanels still lists whatever was found.
		Home = Resources.Load<NavigablePanelScriptable>("ScriptableObjects/NavigablePanels/Home");
		Play = Resources.Load<NavigablePanelScriptable>("ScriptableObjects/NavigablePanels/Play");
		Team = Resources.Load<NavigablePanelScriptable>("ScriptableObjects/NavigablePanels/Team");
		Shop = Resources.Load<NavigablePanelScriptable>("ScriptableObjects/NavigablePanels/Shop");
		Options = Resources.Load<NavigablePanelScriptable>("ScriptableObjects/NavigablePanels/Options");
	}

	
	/// <summary>
	/// Returns every Panel known to the system
	/// </summary>
	public IList<NavigablePanelScriptable> AllPanels { get; private set; }

	/// <summary>
	/// Gets the Navigable Panel Scriptable for the Home screen
	/// </summary>
	public NavigablePanelScriptable Home { get; private set; }

	/// <summary>
	/// Gets the Navigable Panel Scriptable for the Play screen
	/// </summary>
	public NavigablePanelScriptable Play { get; private set; }

	/// <summary>
	/// Gets the Navigable Panel Scriptable for the Team screen
	/// </summary>
	public NavigablePanelScriptable Team { get; private set; }

	/// <summary>
	/// Gets the Navigable Panel Scriptable for the Shop / Store screen
	/// </summary>
	public NavigablePanelScriptable Shop { get; private set; }

	/// <summary>
	/// Gets the Navigable Panel Scriptable for the Options screen
	/// </summary>
	public NavigablePanelScriptable Options { get; private set; }
}

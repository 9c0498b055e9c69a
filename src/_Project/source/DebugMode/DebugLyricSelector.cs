using System.Collections.Generic;

using TMPro;

using UnityEngine;

/// <summary>
/// Allows lyric selection for debugging purposes
/// </summary>
public class DebugLyricSelector : MonoBehaviour
{
	public TextMeshProUGUI Text;

	[TextArea]
	public List<string> Lyrics = new List<string>();

	private void Start()
	{
		// An empty list leaves the text as authored. The exclusive upper bound keeps the index
		// inside the list.
		if (Lyrics.Count > 0)
		{
			Text.text = Lyrics[Random.Range(0, Lyrics.Count)];
		}
	}
}

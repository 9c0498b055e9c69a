/*
 * Turns a chain of localization entries into dialog lines for one queue. Starting from the given
 * id, each id that exists in the configured category becomes a line whose flags, duration limit
 * and portrait come from that entry's attributes. The next id is then derived by incrementing the
 * trailing number of the current one. The walk ends at the first id that is missing, unparseable
 * or already visited. The idCache set is shared per instance and cleared after each call.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade.LocalizationTools;
using UnityEngine;

namespace DALRARA.SwitchBlade.Dialog
{
	public class LocalizedDialogGenerator
	{
		private LocalizationService localizationService;
		private readonly string localizationCategory;
		/// <summary>
		/// Ids visited during the current Generate call; used only to stop a chain that loops back
		/// on itself.
		/// </summary>
		private HashSet<string> idCache = new HashSet<string>();

		public LocalizedDialogGenerator(LocalizationService localizationService,
			[SwitchBladeInjectOptional] string localizationCategory = "dialogue")
		{
			this.localizationService = localizationService;
			this.localizationCategory = localizationCategory;
		}

		public List<LocalizedDialogLine> Generate(string localizationId, DialogQueue inQueue, string ifAttributeExistsAndIsTrue = null)
		{
			List<LocalizedDialogLine> localizedLines = new List<LocalizedDialogLine>();

			string id = localizationId;
			while (!string.IsNullOrEmpty(id) && localizationService.HasLocalizedString(id, this.localizationCategory))
			{
				// Add returns false for an id already seen in this walk, so a repeated id ends the
				// chain instead of looping forever.
				if (idCache.Add(id) == false)
				{
					Debug.LogError("Detected circular dialog chain containing id '" + id + "'");
					break;
				}

				bool includeLine = true;
				// When a filter attribute name is given, a line is kept only if that attribute
				// exists and its text contains "true". A skipped line still advances the chain, so
				// later entries are still checked.
				if (!string.IsNullOrEmpty(ifAttributeExistsAndIsTrue))
				{
					var attribute = localizationService.GetAttribute(ifAttributeExistsAndIsTrue, id,
						this.localizationCategory);
					if (attribute == null || !attribute.Contains("true"))
					{
						includeLine = false;
					}
				}

				if (includeLine)
				{
					bool interrupts = false;
					{
						var attribute = localizationService.GetAttribute("interrupts", id, this.localizationCategory);
						if (attribute != null && attribute.Contains("true"))
						{
							interrupts = true;
						}
					}

					bool pauses = false;
					{
						var attribute = localizationService.GetAttribute("pause", id, this.localizationCategory);
						if (attribute != null && attribute.Contains("true"))
						{
							pauses = true;
						}
					}

					bool blocksAdvancement = false;
					{
						var attribute = localizationService.GetAttribute("block_advancement", id, this.localizationCategory);
						if (attribute != null && attribute.Contains("true"))
						{
							blocksAdvancement = true;
						}
					}

					float? durationLimit = null;
					{
						var attribute = localizationService.GetAttribute("durationLimit", id, this.localizationCategory);
						if (!String.IsNullOrEmpty(attribute))
						{
							// Invariant culture makes a value such as "1.5" parse the same way on
							// any system locale.
							durationLimit = float.Parse(attribute, System.Globalization.CultureInfo.InvariantCulture);
						}
					}

					DialogMarkupText dialogMarkupText = new DialogMarkupText(localizationService.GetLocalizedString(id, this.localizationCategory));

					CharacterPortraitId? characterPortraitId = null;
					{
						var attribute = localizationService.GetAttribute("char_id", id, this.localizationCategory);
						if (!string.IsNullOrEmpty(attribute))
						{
							// The portrait faces left unless avatar_pos contains "right"; it is
							// only read when char_id is set.
							bool orientedRight = false;
							var position = localizationService.GetAttribute("avatar_pos", id, this.localizationCategory);
							if (position != null && position.Contains("right"))
							{
								orientedRight = true;
							}
							characterPortraitId = new CharacterPortraitId(attribute, orientedRight);
						}
					}

					localizedLines.Add(new LocalizedDialogLine()
					{
						DurationLimitAfterRollout = durationLimit,
						Interrupts = interrupts,
						MarkupText = dialogMarkupText,
						PortraitId = characterPortraitId,
						Pauses = pauses,
						BlocksAdvancement = blocksAdvancement,
						InQueue = inQueue
					});
				}

				// Generate the Id of the next line, if there is one.
				string checkId = id;
				// Cleared first so the loop ends unless a numeric successor can be built below.
				id = null;
				int lastSegmentStart = checkId.LastIndexOf('_');
				// Requires an underscore that is not the last character. An id without one, or one
				// that ends in "_", has no successor.
				if (lastSegmentStart >= 0 && lastSegmentStart < checkId.Length-1)
				{
					string startString = checkId.Substring(0, lastSegmentStart+1);
					string numString = checkId.Substring(lastSegmentStart+1);
					int numToInc;
					if (Int32.TryParse(numString, out numToInc))
					{
						// Keeps the original digit count as the minimum width. For example
						// "intro_09" splits into "intro_" and "09", and 10 formatted with "D2"
						// gives "intro_10". Likewise "intro_99" gives "intro_100", because the
						// width is only a minimum.
						id = startString + (numToInc+1).ToString("D" + numString.Length.ToString());
					}
				}
			}
			
			// Reset so the next call can reuse the same ids without them being taken for a cycle.
			idCache.Clear();
			return localizedLines;
		}
	}
}

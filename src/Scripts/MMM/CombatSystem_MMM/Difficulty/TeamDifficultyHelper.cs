/*
 * Rates how hard the player's equipped team is. Each character gets a rating blended from its
 * level and star tier. Those ratings are combined into one figure, placed between the weakest, the
 * average and the strongest, then scaled up for team size. The constructor's game constants supply
 * every table, weight and multiplier.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamDifficultyHelper
{
	private Inventory inventory;
	private GameConstantsScriptable gameConstants;

	public TeamDifficultyHelper(Inventory inventory, GameConstantsScriptable gameConstants)
	{
		this.inventory = inventory;
		this.gameConstants = gameConstants;
	}

	public float CalculatePlayersApproximateCurrentLoadoutDifficulty()
    {
		List<CombatCharacterInstanceRecipe> teamRecipe = new List<CombatCharacterInstanceRecipe>();

        float sumDifficulty = 0f;
        float maxCharacterDifficulty = 0f;
        // Starting at float.MaxValue makes the first character's rating become the minimum.
        float minCharacterDifficulty = float.MaxValue;

        IList<IInventoryCharacterInstance> inventoryCharacters = inventory.GetEquippedCharacters();
        foreach (IInventoryCharacterInstance inventoryCharacter in inventoryCharacters)
        {
            float characterStarDifficulty = gameConstants.GetDifficultyRatingForCharacterStarTier(inventoryCharacter.Progress.StarTier.Current);
            float characterLevelDifficulty = gameConstants.GetDifficultyRatingForCharacterLevel(inventoryCharacter.Progress.Level.Current);

			// Weight factor 0.7 with level rating 10 and star rating 20 gives 10×0.7 + 20×0.3 =
			// 13.
			float characterCombinedDifficulty = characterLevelDifficulty * gameConstants.DifficultyBalance.PlayerLevelStarTierDifficultyWeightFactor;
			characterCombinedDifficulty += characterStarDifficulty * (1 - gameConstants.DifficultyBalance.PlayerLevelStarTierDifficultyWeightFactor);
			sumDifficulty += characterCombinedDifficulty;
			maxCharacterDifficulty = Mathf.Max(maxCharacterDifficulty, characterCombinedDifficulty);
			minCharacterDifficulty = Mathf.Min(minCharacterDifficulty, characterCombinedDifficulty);
        }

        // Apply results of weighting

        if (inventoryCharacters.Count > 0)
        {
            if (inventoryCharacters.Count > 1)
            {
                // Weighting 0 yields the minimum, 0.5 the plain average, 1 the maximum, blending
                // linearly between. Ratings 10 and 20 with weighting 0.75 give Lerp(15, 20, 0.5) =
                // 17.5.
                float difficultyWeighting = gameConstants.DifficultyBalance.TeamAverageDifficultyWeighting;

                float averageDifficulty = sumDifficulty / inventoryCharacters.Count;
                float effectiveDifficulty = averageDifficulty;

                // Slide to min value
                if (difficultyWeighting < 0.5f)
                {
                    effectiveDifficulty = Mathf.Lerp(minCharacterDifficulty, averageDifficulty, difficultyWeighting * 2);
                }
                // Slide to max value
                else if (difficultyWeighting > 0.5f)
                {
                    effectiveDifficulty = Mathf.Lerp(averageDifficulty, maxCharacterDifficulty, (difficultyWeighting - 0.5f) * 2);
                }

                // Scale the difficulty multiplicatively based on the number of characters, assuming these are fully equipped and leveled.

                float multiplicativeDifficulty = effectiveDifficulty * Mathf.Pow(gameConstants.DifficultyBalance.TeamDifficultyMultiplierPerAdditionalCharacter, inventoryCharacters.Count - 1);

                // Each character past the first multiplies by the per-character factor, so 17.5
                // with factor 1.2 and two characters returns 21.
                return multiplicativeDifficulty;
            }
            else
			{
                // A lone character returns its own rating unscaled.
                return maxCharacterDifficulty;
            }
        }
        else
        {
			// An empty loadout rates as zero.
			return 0f;
		}
	}
}

/*
 * Estimates the input at which an AnimationCurve reaches a given value, using a short stepping
 * search bounded by the times of the first and last keys.
 */
using UnityEngine;

public static class CurveHelper
{
	// MMM: Based on the Curve's 2 end keys
	public static float EstimateInputForCurveValue(AnimationCurve curve, float curveValue, float desiredInputResolution = 0.001f)
    {
		// With no keys there is no range to search, so zero is returned.
		if (curve.keys.Length < 1)
		{
			return 0f;
		}

		float rangeStart = curve.keys [0].time;
		float rangeEnd = curve.keys [curve.keys.Length - 1].time;
		float rangeMidpoint = ( rangeEnd - rangeStart ) / 2;

		float desiredInputStep = (rangeEnd - rangeStart) * desiredInputResolution;

		float valueStart = curve.keys [0].value;
		float valueEnd = curve.keys [curve.keys.Length - 1].value;

		float normalizedTarget = (curveValue - valueStart) / (valueEnd - valueStart);

		float percentOfRangeToSearch = 0.5f;
		float distanceToSearch = (rangeEnd - rangeStart) * percentOfRangeToSearch;

		int linearSearchCount = 5;

		float input = rangeStart;
		// Each of five passes returns the current input if close enough, else moves it by half the
		// normalized shortfall times the key span, clamped. Linear keys (0,0)-(1,1), target 0.5:
		// 0, 0.25, 0.375, 0.4375, 0.46875, returns 0.484375.
		for (int i = 0; i < linearSearchCount; ++i)
		{
			float value = curve.Evaluate (input);
			if (Mathf.Abs (value - curveValue) < desiredInputStep)
			{
				return input;
			}

			float normalizedAtSearch = ( value - valueStart ) / ( valueEnd - valueStart );
			float normalizedDifference = normalizedTarget - normalizedAtSearch;

			float changeToApply = normalizedDifference * (rangeEnd - rangeStart);
			distanceToSearch = changeToApply * percentOfRangeToSearch;
			input = Mathf.Clamp (input + distanceToSearch, rangeStart, rangeEnd);
		}

		return input;
	}
}

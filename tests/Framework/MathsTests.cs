using DALRARA.SwitchBlade.Util;
using UnityEngine;
using Xunit;

public class MathsTests
{
    [Fact]
    public void SpringDampingSettlesOnTheTargetAndJumpsWithoutSmoothTime()
    {
        float value = 0f;
        float velocity = 0f;
        for (int i = 0; i < 120; i++)
        {
            value = SpringDamping.SmoothFloat(value, 10f, ref velocity, 0.2f, 0f, 1f / 30f);
        }
        Assert.InRange(value, 9.99f, 10.01f);

        Vector3 vectorVelocity = Vector3.zero;
        Vector3 clamped = SpringDamping.SmoothVector3(Vector3.zero, new Vector3(10f, 0f, 0f), ref vectorVelocity, 0f, 30f, 0.1f);
        Assert.Equal(3f, clamped.x, 4);
        Assert.Equal(30f, vectorVelocity.x, 3);

        float oscillating = 1f;
        float oscVelocity = 0f;
        for (int i = 0; i < 300; i++)
        {
            oscillating = SpringDamping.OscSpringDamp(oscillating, 0f, ref oscVelocity, 2f, 0.1f, 1f / 60f);
        }
        Assert.InRange(oscillating, -0.001f, 0.001f);

        float angleVelocity = 0f;
        float angle = 350f;
        for (int i = 0; i < 120; i++)
        {
            angle = SpringDamping.SmoothAngle(angle, 10f, ref angleVelocity, 0.2f, 0f, 1f / 30f);
        }
        Assert.InRange(Mathf.DeltaAngle(angle, 10f), -0.05f, 0.05f);
    }

    [Fact]
    public void CurveHelperEstimatesTheInputForAValue()
    {
        AnimationCurve linear = AnimationCurve.Linear(0f, 0f, 1f, 10f);
        Assert.InRange(CurveHelper.EstimateInputForCurveValue(linear, 5f), 0.47f, 0.5f);
        Assert.Equal(0f, CurveHelper.EstimateInputForCurveValue(linear, 0f));
        Assert.Equal(1f, CurveHelper.EstimateInputForCurveValue(linear, 50f));
        Assert.Equal(0f, CurveHelper.EstimateInputForCurveValue(new AnimationCurve(), 3f));
    }
}

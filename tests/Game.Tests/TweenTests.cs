/*
 * Checks that a dissolve component keeps the material's _SliceAmount at zero during its delay,
 * then moves it partway and finally to exactly one as the frame loop is stepped.
 */
using UnityEngine;
using Xunit;

public class TweenTests
{
    [Fact]
    public void DissolveRunsTheSliceAmountAfterItsDelay()
    {
        FrameLoop.Reset();
        var go = new GameObject("dissolve");
        go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Dissolve"));
        var dissolve = go.AddComponent<cTextureDissolve>();
        dissolve.DelayTime = 0.5f;
        dissolve.TotalTime = 1f;
        Material material = go.GetComponent<Renderer>().material;

        FrameLoop.Run(5, 0.1f);
        Assert.Equal(0f, material.GetFloat("_SliceAmount"));

        // Only an open range is asserted, so the test does not depend on the exact curve the
        // dissolve follows.
        FrameLoop.Run(6, 0.1f);
        float halfway = material.GetFloat("_SliceAmount");
        Assert.InRange(halfway, 0.01f, 0.99f);

        // Expects the value to end at exactly one rather than overshoot.
        FrameLoop.Run(12, 0.1f);
        Assert.Equal(1f, material.GetFloat("_SliceAmount"));
    }
}

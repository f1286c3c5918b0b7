/*
 * Runs three effect components through a simulated frame loop, reset at the start of each test: a
 * particle layer that emits and then turns its effect off, a loop manager that stops child systems
 * at a close time, and a mesh combiner that hides what it merged.
 */
using PP;
using UnityEngine;
using Xunit;

public class ParticleTests
{
    [Fact]
    public void EffectEmitsOverFramesThenSwitchesItselfOff()
    {
        FrameLoop.Reset();
        var effect = new GameObject("effect").AddComponent<PhantomParticle>();
        var layerObject = new GameObject("layer");
        layerObject.transform.parent = effect.transform;
        var layer = layerObject.AddComponent<PPLayer>();
        layer.Mat = new Material(Shader.Find("Particles/Additive"));
        layer.EmitterData.Duration = 1f;
        layer.EmitterData.ParticleLife = new DFloat(0.5f);

        // Six frames of 0.1 s add up to 0.6 s, which is still inside the 1 s duration, so nodes
        // are alive.
        FrameLoop.Run(6, 0.1f);
        Assert.NotEmpty(layer.Emitter.ActiveNodes);

        // Twenty more frames bring the total to 2.6 s, well past the 1 s duration plus the 0.5 s
        // life of the last nodes emitted.
        FrameLoop.Run(20, 0.1f);
        Assert.Empty(layer.Emitter.ActiveNodes);
        Assert.False(effect.gameObject.activeSelf);
    }

    [Fact]
    public void ChildSystemsStopLoopingAtTheCloseTime()
    {
        FrameLoop.Reset();
        var effect = new GameObject("effect");
        // Components added to an inactive object wake only on activation, so the manager's
        // settings are in place before it starts.
        effect.SetActive(false);
        var manager = effect.AddComponent<cParticleSystemLoopManager>();
        manager.children_ctrl = true;
        manager.force_close_time = 1f;
        var child = new GameObject("spark").AddComponent<ParticleSystem>();
        child.transform.parent = effect.transform;
        child.duration = 1f;
        effect.SetActive(true);
        child.Play();

        FrameLoop.Run(30, 0.1f);
        Assert.False(child.isPlaying);
    }

    [Fact]
    public void MergedMeshesHideTheirSources()
    {
        FrameLoop.Reset();
        var background = new GameObject("background").AddComponent<cCombineMesh>();
        var parts = new GameObject[2];
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = new GameObject("part" + i);
            parts[i].transform.parent = background.transform;
            parts[i].AddComponent<MeshFilter>().sharedMesh = new Mesh();
            parts[i].AddComponent<MeshRenderer>();
        }

        background.Merge();
        Assert.True(GameObject.Find("auto_build_background").transform.Find("background").gameObject.activeSelf);
        Assert.All(parts, p => Assert.False(p.activeSelf));
    }
}

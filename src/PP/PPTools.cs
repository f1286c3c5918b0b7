/*
 * Holds shared static helpers for particle layers and nodes: a vertex-count estimate per layer, a
 * check for a required renderer setting, and a bitmask-driven way to disable node modifiers.
 * CalculateVertsNeeded adds the vertices for the layer's own renderer type. It then recurses into
 * the layers of any birth, death and collision sub-emitters and multiplies each result by the
 * parent's MaxParticles. CanUpdateInEditor returns false for every object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PP
{
    /// <summary>
    /// Simple tools class, provide several shared function.
    /// </summary>
    public static class PPTools
    {
        /// <summary>
        /// If this effect could be updated in editor.
        /// </summary>
        public static bool CanUpdateInEditor(GameObject obj)
        {
            return false;
        }

        /// <summary>
        /// Calculate how many mesh vertices will be required.
        /// </summary>
        public static int CalculateVertsNeeded(PPLayer layer)
        {
            int totalCount = 0;
            // Vertices per particle by renderer type are: Mesh 4; Cone 2 × (segments + 1);
            // CustomMesh the mesh's vertex count; RibbonTrail 2 per element; Rope 3 per element;
            // ShrinkTrail 2 per granularity step. Any other type adds nothing.
            if (layer.RendererData.Type == PPRendererData.EType.Mesh)
            {
                totalCount += 4 * layer.EmitterData.MaxParticles;
            }
            else if (layer.RendererData.Type == PPRendererData.EType.Cone)
            {
                // For example, ConeSegment 8 and MaxParticles 10 give (8 + 1) × 2 × 10 = 180
                // vertices.
                totalCount += (layer.RendererData.ConeSegment + 1) * 2 * layer.EmitterData.MaxParticles;
            }
            else if (layer.RendererData.Type == PPRendererData.EType.CustomMesh)
            {
                // A CustomMesh layer with no mesh adds zero here, and IsValidParameterSetted
                // reports that same case as invalid.
                if (layer.RendererData.CustomMesh != null)
                {
                    totalCount += layer.RendererData.CustomMesh.vertices.Length * layer.EmitterData.MaxParticles;
                }
            }
            else if (layer.RendererData.Type == PPRendererData.EType.RibbonTrail)
            {
                totalCount += layer.RendererData.RibbonTrailMaxElement * 2 * layer.EmitterData.MaxParticles;
            }
            else if (layer.RendererData.Type == PPRendererData.EType.Rope)
            {
                totalCount += layer.RendererData.RopeElementCount * 3 * layer.EmitterData.MaxParticles;
            }
            else if (layer.RendererData.Type == PPRendererData.EType.ShrinkTrail)
            {
                totalCount += layer.RendererData.ShrinkTrailGranularity * 2 * layer.EmitterData.MaxParticles;
            }


            // Sub-layer totals are multiplied by this layer's MaxParticles, so counts compound
            // through nesting. For example, a Mesh parent with 10 particles and a Mesh birth
            // sub-layer with 5 particles gives 40 + (20 × 10) = 240. Sub-emitters are counted only
            // while UseSubEmitters is set.
            if (layer.SubEmitterData.UseSubEmitters && layer.SubEmitterData.BirthEmitter != null)
            {
                List<PPLayer> layers = layer.SubEmitterData.BirthEmitter.GetMyLayers();
                for (int i = 0; i < layers.Count; ++i)
                {
                    totalCount += CalculateVertsNeeded(layers[i]) * layer.EmitterData.MaxParticles;
                }
            }

            if (layer.SubEmitterData.UseSubEmitters && layer.SubEmitterData.DeathEmitter != null)
            {
                List<PPLayer> layers = layer.SubEmitterData.DeathEmitter.GetMyLayers();
                for (int i = 0; i < layers.Count; ++i)
                {
                    totalCount += CalculateVertsNeeded(layers[i]) * layer.EmitterData.MaxParticles;
                }
            }

            if (layer.SubEmitterData.UseSubEmitters && layer.SubEmitterData.CollisionEmitter != null)
            {
                List<PPLayer> layers = layer.SubEmitterData.CollisionEmitter.GetMyLayers();
                for (int i = 0; i < layers.Count; ++i)
                {
                    totalCount += CalculateVertsNeeded(layers[i]) * layer.EmitterData.MaxParticles;
                }
            }

            return totalCount;
        }

        /// <summary>
        /// Check if the critical parameter has been setted.
        /// </summary>
        public static bool IsValidParameterSetted(PPLayer layer)
        {
            // Only a CustomMesh layer without a mesh fails this check; every other configuration
            // passes.
            if (layer.RendererData.Type == PPRendererData.EType.CustomMesh &&
                layer.RendererData.CustomMesh == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disable multiple modifiers by the specific mask.
        /// </summary>
        public static void DisableModifierByMask(int mask, PPNode node)
        {
            // Each bit selects one modifier: 1 Rotation, 2 Scale, 4 UV, 8 Color, 16 Gravity, 32
            // Bomb, 64 Turbulence, 128 Vortex, 256 Drag, 512 Acceleration, 1024 Velocity, 2048
            // AdvanceShader. The tests are independent, so their order doesn't matter. A mask of
            // 10 (8 + 2) disables Color and Scale, and any higher bits are ignored.
            if ((mask & 512) != 0)
                node.DisableModifier(NodeModifierData.EType.Acceleration);
            if ((mask & 2048) != 0)
                node.DisableModifier(NodeModifierData.EType.AdvanceShader);
            if ((mask & 32) != 0)
                node.DisableModifier(NodeModifierData.EType.Bomb);
            if ((mask & 8) != 0)
                node.DisableModifier(NodeModifierData.EType.Color);
            if ((mask & 256) != 0)
                node.DisableModifier(NodeModifierData.EType.Drag);
            if ((mask & 16) != 0)
                node.DisableModifier(NodeModifierData.EType.Gravity);
            if ((mask & 1) != 0)
                node.DisableModifier(NodeModifierData.EType.Rotation);
            if ((mask & 2) != 0)
                node.DisableModifier(NodeModifierData.EType.Scale);
            if ((mask & 64) != 0)
                node.DisableModifier(NodeModifierData.EType.Turbulence);
            if ((mask & 4) != 0)
                node.DisableModifier(NodeModifierData.EType.UV);
            if ((mask & 1024) != 0)
                node.DisableModifier(NodeModifierData.EType.Velocity);
            if ((mask & 128) != 0)
                node.DisableModifier(NodeModifierData.EType.Vortex);
        }
    }
}

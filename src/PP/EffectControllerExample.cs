/*
 * Draws four stacked IMGUI buttons that drive the EffectPrefab particle effect: one calls Reset,
 * and the other three stop it in different ways, through Stop, StopSmoothly over 1.0, or
 * StopCustom with the CustomStop callback. Start calls Initialize on the effect first.
 */
using UnityEngine;

namespace PP
{
    public class EffectControllerExample : MonoBehaviour
    {

        public PhantomParticle EffectPrefab;

        // Use this for initialization
        void Start()
        {
            EffectPrefab.Initialize();
        }

        void StartEffect()
        {
            EffectPrefab.Reset();
        }

        void StopImmediately()
        {
            EffectPrefab.Stop();
        }

        void StopSmoothly()
        {
            EffectPrefab.StopSmoothly(1.0f);
        }

        void StopCustom()
        {
            EffectPrefab.StopCustom(CustomStop, 1.0f);
        }

        /// <summary>
        /// Disables the node's Color modifier and then lerps its colour toward transparent red by
        /// t. For example, a white opaque node at t = 0.5 becomes (1, 0.5, 0.5, 0.5).
        /// </summary>
        public void CustomStop(float t, PPNode node)
        {
            node.DisableModifier(NodeModifierData.EType.Color);

            Color targetCol = Color.red;
            targetCol.a = 0; ;

            node.Color = Color.Lerp(node.Color, targetCol, t);
        }

        /// <summary>
        /// Each button is 200 by 30 pixels in one column at the left edge, and each sits 30 pixels
        /// below the previous one.
        /// </summary>
        void OnGUI()
        {
            if (GUI.Button(new Rect(0, 0, 200, 30), "Start Effect"))
            {
                this.StartEffect();
            }

            if (GUI.Button(new Rect(0, 30, 200, 30), "Stop Immediately"))
            {
                this.StopImmediately();
            }

            if (GUI.Button(new Rect(0, 60, 200, 30), "Stop Smoothly"))
            {
                this.StopSmoothly();
            }

            if (GUI.Button(new Rect(0, 90, 200, 30), "Stop Custom"))
            {
                this.StopCustom();
            }
        }
    }   
}

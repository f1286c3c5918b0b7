/*
 * Keeps a line effect one unit in front of the main camera and stretches it toward whatever the
 * mouse ray hits. EmitCustom spawns nodes at the mouse's hit point at a fixed rate. Each frame,
 * Update calls UpdateLine, which raycasts from the mouse and passes the resulting length to
 * SetLineLength. SetLineLength sets ScaleY on every active node of layers named "line".
 */
using UnityEngine;

namespace PP
{
    public class EmitByScript : MonoBehaviour
    {

        public PhantomParticle LineEffect;
        public float EmitRate = 200;
        public float MaxLength = 20;

        // Update is called once per frame
        void UpdateLine()
        {
            //Update lineEffect position to fit camera.
            LineEffect.transform.position = Camera.main.transform.position + Camera.main.transform.forward;

            // Without a hit within MaxLength, the line keeps its full length and its previous
            // facing.
            float len = MaxLength;
            //Raycast from mouse pos to see if it had collided with something.
            RaycastHit hit;
            Ray my_ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(my_ray, out hit, MaxLength))
            {
                // The distance is measured from the effect's newly set position, not from the
                // camera.
                len = (hit.point - LineEffect.transform.position).magnitude;
                LineEffect.transform.LookAt(hit.point);
            }

            //Change line length to fit hit target.
            this.SetLineLength(len);
        }

        void SetLineLength(float len)
        {
            System.Collections.Generic.List<PPLayer> layers = LineEffect.Layers;
            for (int i = 0; i < layers.Count; ++i)
            {
                if (layers[i].name == "line")
                {
                    PPEmitter emitter = layers[i].Emitter;
                    for (int j = 0; j < emitter.ActiveNodes.Count; ++j)
                    {
                        PPNode node = emitter.ActiveNodes[j];
                        node.ScaleY = len;
                    }
                }
            }
        }

        void Update()
        {
            this.UpdateLine();
        }

        /// <summary>
        /// Emits (int)(deltaTime × EmitRate) nodes at the hit point on each call, so at the default
        /// 200 and a deltaTime of 0.016 that is 3 (3.2 truncated); the fraction is dropped rather
        /// than carried over. This raycast has no length limit, and a miss emits nothing.
        /// </summary>
        public void EmitCustom(float deltaTime, PPEmitter emitter)
        {
            RaycastHit hit;
            Ray my_ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(my_ray, out hit))
            {
                int emitCount = (int)(deltaTime * EmitRate);
                for (int i = 0; i < emitCount; ++i)
                {
                    PPNode newNode = null;
                    emitter.EmitAtPos(hit.point, ref newNode);

                    if (newNode != null)
                    {
                        //initialize other properties for your node here.
                    }
                }
            }
        }
    }   
}

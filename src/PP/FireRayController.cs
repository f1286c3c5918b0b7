/*
 * Spins a fire-ray effect about its Y axis and fits its length to the first obstacle in front of
 * it. Each frame, Update advances the rotation first and then raycasts along the new forward
 * direction, so the length matches the current heading. The length is written as ScaleY to every
 * active node of Rope-type layers, and a separate end-point effect is placed just short of the
 * ray's end, facing back toward the ray's origin.
 */
using UnityEngine;

namespace PP
{
    public class FireRayController : MonoBehaviour
    {

        public PhantomParticle FireRayLine;
        public PhantomParticle FireRayEndPoint;
        public float RotateSpeed = 50;
        public float MaxLength = 20;

        /// <summary>
        /// Accumulated yaw in degrees. It is never wrapped, so it keeps growing while RotateSpeed
        /// is positive.
        /// </summary>
        protected float _curRot = 0;

        // Use this for initialization
        void Start()
        {
            // Seeds the yaw from the ray's current world Y angle, so the first update continues
            // from the existing heading.
            _curRot = FireRayLine.transform.eulerAngles.y;
        }

        // Update is called once per frame
        void UpdateRotation()
        {
            _curRot += RotateSpeed * Time.deltaTime;
            FireRayLine.transform.localRotation = Quaternion.Euler(0, _curRot, 0);
        }

        void UpdateLength()
        {
            Vector3 fwd = FireRayLine.transform.TransformDirection(Vector3.forward);
            float len = MaxLength;

            RaycastHit hit;
            if (Physics.Raycast(FireRayLine.transform.position, fwd, out hit, MaxLength))
            {
                len = (hit.point - FireRayLine.transform.position).magnitude;
            }

            this.SetFireLength(len);

            // The end point sits 0.4 units short of the ray's end. A 5-unit hit puts it 4.6 units
            // out; with no hit and a MaxLength of 20, it lands at 19.6.
            FireRayEndPoint.transform.position = FireRayLine.transform.position + FireRayLine.transform.forward * (len - 0.4f);
            FireRayEndPoint.transform.LookAt(FireRayLine.transform);

        }

        void SetFireLength(float len)
        {
            System.Collections.Generic.List<PPLayer> layers = FireRayLine.Layers;
            for (int i = 0; i < layers.Count; ++i)
            {
                if (layers[i].RendererData.Type == PPRendererData.EType.Rope)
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
            this.UpdateRotation();
            this.UpdateLength();
        }
    }   
}

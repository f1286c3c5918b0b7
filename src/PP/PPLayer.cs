/*
 * Holds the inspector settings for one particle layer and owns the PPEmitter that a parent
 * PhantomParticle initializes from it. The settings are material, render depth, simulation space,
 * and emitter, initializer, modifier, renderer, sub-emitter and collision data. The manager is
 * found lazily from the parent transform. The camera is found lazily as the first scene camera
 * whose culling mask includes this object's layer. On Start the material's shader is looked up
 * again by its own name, and the collision data is initialized at the layer's current world
 * position.
 */
using UnityEngine;
using System;
// Phantom Particle Layer.

namespace PP
{
    public class PPLayer : MonoBehaviour
    {
        // editor
        public int MeshVerticesCost = 0;
        public Material Mat = null;
        public int Depth = 0;

        protected PhantomParticle _manager = null;
        protected Camera _camera = null;

        // 模拟空间
        public ESimulationSpace SimulationSpace = ESimulationSpace.World;

        /// <summary>
        /// 声明
        /// </summary>
        public PPEmitterData EmitterData = new PPEmitterData();
        public NodeInitializerData[] Initializers = new NodeInitializerData[] { };
        public NodeModifierData[] Modifiers = new NodeModifierData[] { };
        public PPRendererData RendererData = new PPRendererData();
        public PPSubEmitterData SubEmitterData = new PPSubEmitterData();
        public PPCollisionData CollisionData = new PPCollisionData();

        // emitter
        protected PPEmitter _emitter = new PPEmitter();
        public PPEmitter Emitter { get { return _emitter; } set { _emitter = value; } }
        protected double _lastTime = 0;
        protected double _curTime = 0;

        public double EditorUpdateCost = 0;
        // 模拟空间
        public enum ESimulationSpace
        {
            Local,
            World
        }

        public PhantomParticle Manager
        {
            get
            {
                // Cached after the first successful lookup. It stays null when the layer has no
                // parent or the parent has no PhantomParticle, and then the lookup repeats on
                // every access.
                if (_manager == null)
                    _manager = transform.parent == null ? null
                    : transform.parent.GetComponent<PhantomParticle>();
                return _manager;
            }
            set { _manager = value; }
        }

        /// <summary>
        /// Linear scan that returns the first initializer with a matching type, or null when none
        /// matches; later duplicates of a type are never returned.
        /// </summary>
        public NodeInitializerData GetInitializer(NodeInitializerData.EType type)
        {
            for (int i = 0; i < Initializers.Length; i++)
            {
                if (Initializers[i].Type == type)
                    return Initializers[i];
            }

            return null;
        }

        /// <summary>
        /// Same first-match search over Modifiers, returning null when the type is absent.
        /// </summary>
        public NodeModifierData GetModifier(NodeModifierData.EType type)
        {
            for (int i = 0; i < Modifiers.Length; i++)
            {
                if (Modifiers[i].Type == type)
                    return Modifiers[i];
            }

            return null;
        }

        /// <summary>
        /// Called for each layer by PhantomParticle.DestroyMesh to release the birth, collision and
        /// death sub-emitter meshes with force off; does nothing while sub-emitters are disabled.
        /// </summary>
        public void DestroySubEmitters()
        {
            if (!SubEmitterData.UseSubEmitters)
                return;

            if (SubEmitterData.BirthEmitter != null)
                SubEmitterData.BirthEmitter .DestroyMesh(false);

            if (SubEmitterData.CollisionEmitter != null)
                SubEmitterData.CollisionEmitter.DestroyMesh(false);

            if (SubEmitterData.DeathEmitter != null)
                SubEmitterData.DeathEmitter.DestroyMesh(false);
        }

        public Camera MyCamera
        {
            set { _camera = value; }
            get
            {
                // Searches again whenever the cached camera is missing, inactive in the hierarchy
                // or disabled; if no camera matches, the previous value, possibly null, is
                // returned.
                if (_camera == null || !_camera.gameObject.activeInHierarchy || !_camera.enabled)
                {
                    FindMyCamera();
                }
                return _camera;
            }
        }
        public void FindMyCamera()
        {
            // Single-bit mask for this object's layer, e.g. layer 8 gives 256; a camera matches
            // when its culling mask has that bit set.
            int nLayers = 1 << gameObject.layer;
            Camera[] cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
            // Takes the first match in the order FindObjectsOfType returns, so with several
            // matching cameras the choice depends on that order.
            for (int i = 0, imax = cameras.Length; i < imax; ++i)
            {
                Camera cam = cameras[i];
                if ((cam.cullingMask & nLayers) != 0)
                {
                    _camera = cam;
                    break;
                }
            }
        }

        void Start()
        {
            if (Mat != null)
            {
                Mat.shader = Shader.Find(Mat.shader.name);
            }
            Initialize();
        }

        public void Initialize()
        {
            // Seeds the collision data with the layer's world position at the time of the call;
            // PhantomParticle.Initialize calls this again for each layer it collects.
            CollisionData.Initialize(transform.position);
        }

        public void Update()
        {

        }

        void OnDrawGizmosSelected()
        {
        }
    }
}

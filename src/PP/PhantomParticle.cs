/*
 * Drives a particle effect built from child PPLayer objects. Initialize collects active child
 * layers, builds a PPMesh per material (MergeSameMesh on) or per layer, and binds each layer's
 * PPEmitter to its mesh. In play mode Update clamps the time step, advances each emitter,
 * refreshes meshes and sub-emitter meshes, and deactivates the GameObject once all emitters report
 * EmitFinished. Reset, the Stop methods and OnEnable act on the emitter list Initialize fills.
 * DestroyMesh, also run by OnDestroy, destroys the meshes and clears that list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////
// Phantom Particle
//////////////////////////////////////////////////////////////////////

namespace PP
{
    /// <summary>
    /// Unity also runs the lifecycle methods in the editor; Start, Update and Initialize branch on
    /// PPTools.CanUpdateInEditor to tell the two apart.
    /// </summary>
    [ExecuteInEditMode]
    public class PhantomParticle : MonoBehaviour
    {
        // editor
        [HideInInspector]
        public string MY_VERSION = "1.0.0";
        [HideInInspector] 
        public string CustomHint = string.Empty;

        /// <summary>
        /// 对齐相同材质的mesh
        /// 这将导致粒子系统无法绘制到Particles类型的rt上，如果你需要绘制到Particles类型的rt上，请关闭这个选项
        /// </summary>
        public bool MergeSameMesh = true;
        public float PlaybackTime = 1.0f;
        public float Scale = 1.0f;
        public E3D2D UseEnv = E3D2D.UseWith3D;
        public String SortingLayerName;
        public int SortingOrder;

        /// <summary>
        /// 暂停
        /// </summary>
        public bool Paused = false;
        // LayerBase vector
        protected List<PPLayer> _layers = new List<PPLayer>();
        // particle emitters.
        protected List<PPEmitter> _emitters = new List<PPEmitter>();
        // mesh
        protected Dictionary<Material, PPMesh> _meshDic = new Dictionary<Material, PPMesh>();
        /// <summary>
        /// _meshDic is used with MergeSameMesh on, so layers sharing a material share one mesh;
        /// _meshList holds one mesh per material-bearing layer otherwise, in layer order.
        /// </summary>
        protected List<PPMesh> _meshList = new List<PPMesh>();
        protected double _lastTime = 0.0f;
        protected double _curTime = 0.0f;
        // editor
        public double EditorUpdateCost = 0;
        // environment

        public enum E3D2D
        {
            UseWith3D,
            UseWith2D
        }

        public List<PPEmitter> Emitters
        {
            get { return _emitters; }
        }

        public Dictionary<Material, PPMesh> MeshDic { get { return _meshDic; } }
        public List<PPMesh> MeshList { get { return _meshList; } }
        public List<PPLayer> Layers { get { return _layers; } }

        /// <summary>
        /// True only when at least one layer and one emitter exist; if every layer lacks a
        /// material, no emitter is added, so the effect stays uninitialized and play-mode
        /// Initialize repeats its work on each call.
        /// </summary>
        public bool Initialized { get { return _layers.Count != 0 && _emitters.Count != 0; } }
        /// <summary>
        /// Builds new PPEmitter instances flagged as sub-emitters, each initialized with an
        /// existing emitter's layer and mesh, so the copies draw into this effect's meshes;
        /// initializes the effect first if needed.
        /// </summary>
        public List<PPEmitter> CloneSubEmitters()
        {
            if (!Initialized)
                Initialize();

            List<PPEmitter> subEmitters = new List<PPEmitter>();
            for (int i = 0; i < _emitters.Count; i++)
            {
                PPEmitter subEmitter = new PPEmitter();
                subEmitter.IsSubEmitter = true;
                subEmitter.Initialize(_emitters[i].Layer, _emitters[i].ParticleMesh);
                subEmitter.IsSubEmitter = true;
                subEmitters.Add(subEmitter);
            }

            return subEmitters;
        }

        /// <summary>
        /// Reactivates the object, makes sure emitters exist, then restarts each one; in play mode
        /// Initialize returns early once initialized, so existing meshes are kept.
        /// </summary>
        public void Reset()
        {
            gameObject.SetActive(true);
            Initialize();
            for (int i = 0; i < _emitters.Count; i++)
            {
                _emitters[i].Start();
            }
        }

        public void Stop()
        {
            for (int i = 0; i < _emitters.Count; i++)
            {
                _emitters[i].StopImmediately();
            }
        }

        public void StopSmoothly(float fadetime = 0.5f)
        {
            for (int i = 0; i < _emitters.Count; i++)
            {
                _emitters[i].StopSmoothly(fadetime);
            }
        }
        public void StopCustom(PPStopEvent sevent, float time)
        {
            for (int i = 0; i < _emitters.Count; i++)
            {
                _emitters[i].StopCustom(sevent, time);
            }
        }

        /// <summary>
        /// Wraps the callback in one new PPStopEvent shared by all emitters, then stops them as the
        /// overload above does.
        /// </summary>
        public void StopCustom(UnityEngine.Events.UnityAction<float, PPNode> action, float time)
        {
            PPStopEvent sevent = new PPStopEvent();
            sevent.AddListener(action);
            for (int i = 0; i < _emitters.Count; i++)
            {
                _emitters[i].StopCustom(sevent, time);
            }
        }

        void OnEnable()
        {
            // The first enable comes before Start has built the emitters, so it is skipped; later
            // re-enables, such as after _Update deactivated the object, restart the effect through
            // Reset.
            if (!Initialized)
                return;
            Reset();
        }
        // Use this for initialization
        void Start()
        {
            if (PPTools.CanUpdateInEditor(gameObject))
            {

            }

            Initialize();
        }
        // update.
        void _Update(float deltaTime)
        {
            // Starts true, so an empty emitter list also counts as finished and deactivates the
            // object.
            bool allfinished = true;
            for (int i = 0; i < _emitters.Count; i++)
            {
                _emitters[i].Update(deltaTime);

                if (!_emitters[i].EmitFinished)
                    allfinished = false;
            }

            if (allfinished)
                gameObject.SetActive(false);

            // Meshes are refreshed after every emitter has advanced, including on the frame the
            // object is deactivated.
            UpdteMesh();
        }
        public void UpdteMesh()
        {
            // Only the container matching the current MergeSameMesh setting is refreshed; meshes
            // left in the other container are not updated.
            if (MergeSameMesh)
            {
                foreach (KeyValuePair<Material, PPMesh> kvp in _meshDic)
                {
                    kvp.Value.Update();
                }
            }
            else
            {
                for (int i = 0; i < _meshList.Count; i++)
                {
                    _meshList[i].Update();
                }
            }

            // Sub-emitter meshes are refreshed per layer, only while that layer has sub-emitters
            // enabled and the given emitter is assigned.
            for (int i = 0; i < _layers.Count; i++)
            {
                if (_layers[i].SubEmitterData.UseSubEmitters && _layers[i].SubEmitterData.BirthEmitter != null)
                    _layers[i].SubEmitterData.BirthEmitter.UpdteMesh();

                if (_layers[i].SubEmitterData.UseSubEmitters && _layers[i].SubEmitterData.CollisionEmitter != null)
                    _layers[i].SubEmitterData.CollisionEmitter.UpdteMesh();

                if (_layers[i].SubEmitterData.UseSubEmitters && _layers[i].SubEmitterData.DeathEmitter != null)
                    _layers[i].SubEmitterData.DeathEmitter.UpdteMesh();
            }
        }

        public void DestroyMesh(bool force = false)
        {
            // Without force only the container for the current MergeSameMesh mode is destroyed and
            // cleared; force destroys both, covering meshes built under the other setting.
            if (!force)
            {
                if (MergeSameMesh)
                {
                    foreach (KeyValuePair<Material, PPMesh> kvp in _meshDic)
                    {
                        kvp.Value.Destroy();
                    }
                    _meshDic.Clear();
                }
                else
                {
                    for (int i = 0; i < _meshList.Count; i++)
                    {
                        _meshList[i].Destroy();
                    }
                    _meshList.Clear();
                }
            }
            else
            {
                foreach (KeyValuePair<Material, PPMesh> kvp in _meshDic)
                {
                    kvp.Value.Destroy();
                }
                _meshDic.Clear();

                for (int i = 0; i < _meshList.Count; i++)
                {
                    _meshList[i].Destroy();
                }
                _meshList.Clear();
            }

            for(int i = 0; i < _layers.Count; i++)
            {
                if (_layers[i] != null)
                    _layers[i].DestroySubEmitters();
            }

            // Clearing the emitters makes Initialized false, so the next Initialize call rebuilds
            // layers, meshes and emitters.
            _emitters.Clear();
        }

        void OnDestroy()
        {
            DestroyMesh();
        }

        public void Update()
        {
            if (PPTools.CanUpdateInEditor(gameObject))
            {

            }
            else
            {
                float deltaTime = Time.deltaTime;

                // Frames longer than 0.1 s are replaced by a fixed 0.0333 s step, e.g. a 0.5 s
                // hitch advances particles 0.0333 s, while a 0.05 s frame passes unchanged.
                if (Time.deltaTime > 0.1f)
                    deltaTime = 0.0333f;

                _Update(deltaTime);
            }
        }
        /// <summary>
        /// 获得layer
        /// </summary>
        /// <returns></returns>
        public List<PPLayer> GetMyLayers()
        {
            // Unlike Initialize, this includes inactive child layers and leaves _layers untouched;
            // only direct children are scanned.
            List<PPLayer> layersTmp = new List<PPLayer>();
            foreach (Transform child in transform)
            {
                PPLayer childLayer = child.GetComponent<PPLayer>();
                if (childLayer != null)
                {
                    layersTmp.Add(childLayer);
                }
            }
            return layersTmp;
        }
        /// <summary>
        /// Re-initializes the existing meshes with InitializeNoRebuid and rebinds each layer's
        /// emitter without creating meshes or changing _emitters. The containers must match the
        /// current layers: _meshDic[mat] throws for a material with no mesh, and meshIndex can run
        /// past the end of _meshList.
        /// </summary>
        public void InitializeNoMeshRebuild()
        {
            if (MergeSameMesh)
            {
                foreach (KeyValuePair<Material, PPMesh> kvp in MeshDic)
                {
                    kvp.Value.InitializeNoRebuid();
                }
            }
            else
            {
                for (int i = 0; i < _meshList.Count; i++)
                {
                    _meshList[i].InitializeNoRebuid();
                }
            }

            // Advances only for layers with a material, matching the order in which Initialize
            // appended meshes to _meshList.
            int meshIndex = 0;
            for (int i = 0; i < _layers.Count; i++)
            {
                Material mat = _layers[i].Mat;

                if (mat == null)
                    continue;

                _layers[i].Manager = this;

                if (MergeSameMesh)
                {
                    _layers[i].Emitter.Initialize(_layers[i], _meshDic[mat]);
                }
                else
                {
                    _layers[i].Emitter.Initialize(_layers[i], _meshList[meshIndex++]);
                }
            }
        }
        /// <summary>
        /// Same rebinding as above, but calls Initialize on each mesh, does nothing while the
        /// object is inactive in the hierarchy, and skips layers whose material has no merged mesh.
        /// </summary>
        public void InitializeNoMeshRecreate()
        {
            if (!gameObject.activeInHierarchy)
                return;

            if (MergeSameMesh)
            {
                foreach (KeyValuePair<Material, PPMesh> kvp in MeshDic)
                {
                    kvp.Value.Initialize();
                }
            }
            else
            {
                for (int i = 0; i < _meshList.Count; i++)
                {
                    _meshList[i].Initialize();
                }
            }

            int meshIndex = 0;
            for (int i = 0; i < _layers.Count; i++)
            {
                Material mat = _layers[i].Mat;

                if (mat == null)
                    continue;

                _layers[i].Manager = this;

                if (MergeSameMesh)
                {
                    if (_meshDic.ContainsKey(mat))
                    {
                        _layers[i].Emitter.Initialize(_layers[i], _meshDic[mat]);
                    }
                }
                else
                {
                    _layers[i].Emitter.Initialize(_layers[i], _meshList[meshIndex++]);
                }
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            // In the editor every call destroys the meshes and rebuilds from scratch; in play mode
            // a call after initialization is a no-op.
            if (PPTools.CanUpdateInEditor(gameObject))
            {
                DestroyMesh();
                Paused = false;
            }
            else if (Initialized)
                return;

            _layers.Clear();

            foreach (Transform child in transform)
            {
                PPLayer childLayer = child.GetComponent<PPLayer>();
                // Only direct children that are themselves active become layers, and each layer's
                // collision data is initialized as it is collected.
                if (childLayer != null && childLayer.gameObject.activeSelf)
                {
                    _layers.Add(childLayer);

                    childLayer.Initialize();
                }
            }

            if (PPTools.CanUpdateInEditor(gameObject))
            {
                for (int i = 0; i < _layers.Count; i++)
                {
                    _layers[i].MeshVerticesCost = PPTools.CalculateVertsNeeded(_layers[i]);
                    // In the editor a layer needing more than 65000 vertices stops the build
                    // before any mesh is made, leaving _emitters empty from the DestroyMesh above;
                    // layers after it get no cost computed.
                    if (_layers[i].MeshVerticesCost > 65000)
                        return;
                }
            }

            _emitters.Clear();
            _meshDic.Clear();
            _meshList.Clear();
                for (int i = 0; i < _layers.Count; i++)
                {
                    Material mat = _layers[i].Mat;

                    if (mat == null)
                        continue;

                    // Render queue is the shader's queue plus the layer Depth, e.g. 3000 + 2 =
                    // 3002, so higher Depth draws later. With merged meshes the material is
                    // shared, so the last layer using it sets the final value.
                    mat.renderQueue = mat.shader.renderQueue;
                    mat.renderQueue += _layers[i].Depth;

                    if (MergeSameMesh)
                    {
                        // The first layer with a given material creates the shared mesh and is
                        // passed to its constructor; later layers with that material reuse it.
                        if (!_meshDic.ContainsKey(mat))
                        {
                            _meshDic[mat] = new PPMesh(mat, gameObject.layer, this, _layers[i]);
                            _meshDic[mat].Initialize();
                        }

                        _layers[i].Emitter.Initialize(_layers[i], _meshDic[mat]);
                        _layers[i].Manager = this;
                    }
                    else
                    {
                        // Without merging, Manager is not assigned here and falls back to
                        // PPLayer's lazy parent lookup.
                        PPMesh mesh = new PPMesh(mat, gameObject.layer, this, _layers[i]);
                        mesh.Initialize();
                        _meshList.Add(mesh);

                        _layers[i].Emitter.Initialize(_layers[i], mesh);
                    }

                    // Only layers with a material reach this point, so only they get an emitter in
                    // _emitters.
                    _emitters.Add(_layers[i].Emitter);
                }
        }

    }
}

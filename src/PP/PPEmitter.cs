/*
 * Runs one particle layer. Initialize creates a fixed pool of PPNode objects, and each Update
 * advances time, spawns nodes according to the emit type, updates the live nodes and then steps
 * any sub emitters. A node is born by moving from the front of the dead list to the end of the
 * active list, and KillParticle puts it back. GetEmitPos picks spawn positions by sampling the
 * configured shape relative to the client position and rotation. Initialize must run before Start
 * or Update, because it builds the pool, copies the burst settings and bakes skinned meshes. Start
 * resets timing for a replay, and the Stop methods end emission by pushing elapsed time to
 * infinity.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace PP 
{
	public class PPEmitter
	{
		protected PPEmitterData _data;

		public List<PPNode> ActiveNodes { get{ return _activeParticles; } }
		public List<PPNode> DeadNodes{ get{ return _deadParticles;}}
		public float ElapsedTime{ get{ return _elapsedTime; } }

		public PPEmitterData Data{ get{ return _data; } }

		protected PPLayer _layer;
		protected float _elapsedTime;
		/// <summary>
		/// Running total of nodes spawned in Continuous mode. It is compared against elapsed time
		/// times rate to find how many nodes are still owed.
		/// </summary>
		protected int _emittedNodeCount; 
		/// <summary>
		/// Set after the single Burst-mode emission has happened; Initialize and Start clear it.
		/// </summary>
		protected bool _bursted;
		/// <summary>
		/// Client position at the last Distance-mode emission; movement is measured from here.
		/// </summary>
		protected Vector3 _lastClientPos;

		public PPLayer Layer { get{ return _layer; } }
		protected List<PPEmitter> _subEmitterList = new List<PPEmitter>();

		public PPMesh ParticleMesh{ get{ return _mesh;} }

		protected Mesh _emitterMesh;
		/// <summary>
		/// Baked copy of the gravity modifier's skinned mesh, rebuilt in both Initialize and Start.
		/// </summary>
		public Mesh _gravityMesh;

		public bool IsEmitTimeOver
		{
			get
			{
				// A negative duration means the emitter never times out.
				if (_duration < 0)
					return false;
				return ElapsedTime > _duration;
			}
		}
		protected PPMesh _mesh;
		protected List<PPNode> _activeParticles = new List<PPNode>();
		protected List<PPNode> _deadParticles = new List<PPNode>();
		/// <summary>
		/// Set by the Stop methods to halt emission. EmitFinished reports finished once it is set
		/// and no nodes are active.
		/// </summary>
		private bool _stopEmit = false;

		public bool IsSubEmitter = false;

		protected List<PPEmitterData.BurstEmitter> _burstList;
		protected float _duration;

		/// <summary>
		/// Used instead of the layer transform when IsSubEmitter is set, so the owner can place a
		/// sub emitter at any point and rotation.
		/// </summary>
		public Vector3 FakeClientPos = Vector3.zero;
		public Quaternion FakeRotation = Quaternion.identity;

		public Vector3 ClientPos
		{
			get
			{
				if (IsSubEmitter)
				{
					return FakeClientPos;
				}
				else 
					return Layer.transform.position;
			}
		}
		public Quaternion ClientRot
		{
			get
			{
				if (IsSubEmitter)
				{
					return FakeRotation;
				}
				else
					return Layer.transform.rotation;
			}
		}

		/// <summary>
		/// Copies the burst entries so each emitter tracks its own IsTriggered flags without
		/// writing into the shared PPEmitterData.
		/// </summary>
		private void CopyEmitterData()
		{
			_burstList = new List<PPEmitterData.BurstEmitter> ();
			for (int i = 0; i < _data.BurstEmitters.Count; i++) {
				PPEmitterData.BurstEmitter burst = new PPEmitterData.BurstEmitter ();
				burst.Time = _data.BurstEmitters [i].Time;
				burst.BurstCount = _data.BurstEmitters [i].BurstCount;
				burst.IsTriggered = false;
				_burstList.Add (burst);
			}

			_duration = _data.Duration;
		}

		public void AddToSubEmitters( List<PPEmitter> emitters)
		{
			_subEmitterList.AddRange (emitters);
		}
		protected TimeScalar _timeScalar;
		public void Initialize(PPLayer layer, PPMesh mesh)
		{
			// If several TimeScalar modifiers exist, the loop keeps the last one in the array.
			_timeScalar = null;
			for (int i = 0; i < layer.Modifiers.Length ;i++)
			{
				if (layer.Modifiers [i].Type == NodeModifierData.EType.TimeScalar) {
					_timeScalar = layer.Modifiers [i].CreateInstance () as TimeScalar;
				}
			}
			_layer = layer;
			// Registers this emitter back on the layer.
			layer.Emitter = this;
			_mesh = mesh;

			_data = layer.EmitterData;


			this._elapsedTime = 0;
			// The pool of MaxParticles nodes is built once here. Each node keeps its Index, which
			// the uniform emission shapes use to place it.
			this._activeParticles = new List<PPNode>(_data.MaxParticles);
			this._deadParticles = new List<PPNode> (_data.MaxParticles);

			this._subEmitterList.Clear ();

			for (int i = 0; 
				i < _data.MaxParticles; 
				++i )
			{
				PPNode particle = new PPNode();
				particle.Index = i;

				particle.Initialize(layer, mesh, this);

				_deadParticles.Add(particle);
			}

			this._emittedNodeCount = 0;

			this._bursted = false;

			// Reset here, so a caller that wants a sub emitter must set IsSubEmitter after
			// Initialize.
			IsSubEmitter = false;

			_lastClientPos = ClientPos;

			_stopEmit = false;

			if (_data.Shape == PPEmitterData.EEmitShape.Texture && _data.TextureShape != null) {
				_data.TextureShape.Initialize (Layer.Manager);
			} 

			NodeModifierData grvModifer = layer.GetModifier (NodeModifierData.EType.Gravity);
			if (grvModifer != null && grvModifer.GravityTexture != null) {
				grvModifer.GravityTexture.Initialize (Layer.Manager);
			}
			// Restarts the delay window that Update checks before doing any work.
			_delayCheckTime = 0f;
			CopyEmitterData ();
			// Skinned-mesh shapes are sampled from a baked snapshot taken here and again in Start,
			// not from the live animated mesh.
			if (_data.Shape == PPEmitterData.EEmitShape.SkinnedMeshRenderer && _data.SkinnedMesh != null) 
			{
				_emitterMesh = new Mesh ();
				_data.SkinnedMesh.BakeMesh (_emitterMesh);
			}
			NodeModifierData gModifier = layer.GetModifier (NodeModifierData.EType.Gravity);

			if (gModifier != null 
				&& gModifier.GravityType == NodeModifierData.EGravityType.SkinnedMesh 
				&& gModifier.GravitySkinnedMesh != null) 
			{
				_gravityMesh = new Mesh ();
				gModifier.GravitySkinnedMesh.BakeMesh (_gravityMesh);
			}



		}

		/// <summary>
		/// Returns a spawn offset relative to the client position, rotated by ClientRot. The
		/// Texture shape is the exception: it returns early without the rotation. ShapeOffset is
		/// added for the analytic shapes.
		/// </summary>
		private Vector3 GetEmitPos(PPNode node)
		{
			Vector3 pos = _data.ShapeOffset.GetValue(ElapsedTime, null);

			Vector3 shapePos = Vector3.zero;
			if (_data.Shape == PPEmitterData.EEmitShape.Box)
			{
				Vector3 boxSize = _data.BoxSize.GetValue(this.ElapsedTime, null);
				// Uniform in each axis of a box centred on the offset. A size of (2,4,0) gives x
				// in [-1,1], y in [-2,2] and z at 0.
				shapePos.x = Random.Range(-boxSize.x/2, boxSize.x/2);
				shapePos.y = Random.Range(-boxSize.y/2, boxSize.y/2);
				shapePos.z = Random.Range(-boxSize.z/2, boxSize.z/2);
				shapePos += pos;
			}
			else if (_data.Shape == PPEmitterData.EEmitShape.Point)
			{
				shapePos += pos;
			}
			else if (_data.Shape == PPEmitterData.EEmitShape.Sphere)
			{
				// Rotating an up vector of length radius by random Euler angles puts the point on
				// the sphere's surface, not inside it.
				Vector3 r = Vector3.up * _data.SphereRadius.GetValue(ElapsedTime, null);
				Quaternion qq = Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
				shapePos = qq * r + pos;
			}
			else if (_data.Shape == PPEmitterData.EEmitShape.HemiSphere)
			{
				Vector3 r = Vector3.up * _data.HemiSphereRadius.GetValue(ElapsedTime, null);
				// The random tilt is then turned so the local up axis points along HemiSphereDir.
				Quaternion dm = Quaternion.Euler(Random.Range(-90, 90), Random.Range(0, 360), Random.Range(-90, 90));
				Quaternion sqq = Quaternion.FromToRotation(Vector3.up, _data.HemiSphereDir.GetValue(ElapsedTime, null));
				shapePos = sqq * dm * r + pos;
			}
			else if (_data.Shape == PPEmitterData.EEmitShape.Circle)
			{
				Quaternion qq = Quaternion.identity;
				if (!_data.EmitUniformly) 
				{
					qq = Quaternion.Euler (0f, Random.Range (0, 360), 0f);
				} else {
					// Uniform mode spreads nodes by pool index. With MaxParticles 8, node 2 gets
					// 2/8 of 360, which is 90 degrees.
					float index = (float)(node.Index) / (float)_data.MaxParticles;
					qq = Quaternion.Euler(0f, 360*index, 0f);
				}

				Vector3 r = Vector3.left * _data.CircleRadius.GetValue (ElapsedTime, null);
				// The circle lies in the XZ plane and is turned so its normal follows CircleDir.
				Quaternion sqq = Quaternion.FromToRotation (Vector3.up, _data.CircleDir.GetValue (ElapsedTime, null));
				shapePos = sqq * qq * r + pos;
			}
			else if (_data.Shape == PPEmitterData.EEmitShape.Line)
			{
				Vector3 r = _data.LineRay.GetValue(ElapsedTime, null);
				if (!_data.EmitUniformly) {
					shapePos = r.normalized * Random.Range (0, r.magnitude) + pos ;
				} else {
					// The node with index i sits at fraction i/MaxParticles along the ray, so the
					// highest index stops short of the ray's tip.
					float index = (float)(node.Index) / (float)_data.MaxParticles;
					shapePos = r.normalized * r.magnitude * index + pos ;
				}
			} 
			else if (_data.Shape == PPEmitterData.EEmitShape.Texture && _data.TextureShape != null) 
			{
				if (!_data.EmitUniformly) 
				{
					// Passes -1 when not uniform and the node index otherwise. The result is made
					// relative to ClientPos and is returned without ClientRot being applied.
					shapePos = _data.TextureShape.GetEmitPos (-1) - ClientPos;

				}
				else
				{
					shapePos = _data.TextureShape.GetEmitPos (node.Index) - ClientPos;
				}
				return shapePos;
			}
			else if (_data.Shape == PPEmitterData.EEmitShape.SkinnedMeshRenderer 
				&& _data.SkinnedMesh != null) 
			{
				Vector3[] verts = _emitterMesh.vertices;
				int triCount = _emitterMesh.triangles.Length / 3;
				int idx = 0;
				if (_data.EmitUniformly) 
				{
					// Uniform mode cycles through the triangles by node index.
					idx = node.Index % (triCount - 1);

				} else 
				{
					idx = Random.Range (0, triCount - 1);
				}
				int vdx = _emitterMesh.triangles [idx * 3];
				int vdx1 = _emitterMesh.triangles [idx * 3 + 1];
				int vdx2 = _emitterMesh.triangles [idx * 3 + 2];

				float r = Random.Range (0f, 1f);
				float r1 = Random.Range (0f, 1f);
				// v1 and v2 lie at the same fraction r along the two edges that leave vertex vdx.
				// Blending between them by r1 gives a point inside the triangle.
				Vector3 v1 = verts [vdx] + (verts [vdx2] - verts [vdx]) * r;
				Vector3 v2 = verts [vdx] + (verts [vdx1] - verts [vdx]) * r;

				shapePos = v1 + (v2 - v1) * r1;
				// Moves the mesh-local point to world space using the renderer's position and
				// rotation, then makes it relative to the client position.
				shapePos = _data.SkinnedMesh.transform.position + _data.SkinnedMesh.transform.rotation * shapePos - ClientPos;
			}

			return ClientRot * shapePos;
		}

		/// <summary>
		/// Takes the first count nodes of the dead list, starts each with a life from ParticleLife
		/// at the current time and a shape position, then removes them in one RemoveRange. Callers
		/// must clamp count to the dead count.
		/// </summary>
		private void RebirthParticles(int count)
		{
			for (int i = 0; i < count; ++i )
			{
				PPNode newPt = _deadParticles[i];
				this._activeParticles.Add(newPt);

				newPt.Start(_data.ParticleLife.GetValue(this._elapsedTime, null), GetEmitPos(newPt));
			}

			_deadParticles.RemoveRange(0, count);
		}

		/// <summary>
		/// Same as RebirthParticles but for one node at a caller-given position; the started node
		/// is handed back through node. It needs at least one dead node, which EmitAtPos checks
		/// first.
		/// </summary>
		private void RebirthParticleFrom(Vector3 pos, ref PPNode node)
		{
			PPNode newPt = _deadParticles[0];
			this._activeParticles.Add(newPt);

			newPt.Start(_data.ParticleLife.GetValue(this._elapsedTime, null), pos); 
			node = newPt;
			_deadParticles.RemoveRange(0, 1);
		}

		public void KillParticle(PPNode particle)
		{
            this._activeParticles.Remove(particle);

            this._deadParticles.Add(particle);
		}

		public bool EmitFinished
		{
			get
			{
				// Any unfinished sub emitter keeps this emitter unfinished.
				if (Layer.SubEmitterData.UseSubEmitters) {
					for (int i = 0 ; i < _subEmitterList.Count;++i)
					{
						if (!_subEmitterList [i].EmitFinished)
							return false;
					}
				}
				if (this._activeParticles.Count > 0)
					return false;
				// Distance emission has no end, so it never reports finished.
				if (_data.EmitType == PPEmitterData.EEmitType.Distance)
					return false;
				if (_stopEmit)
					return true;
				// Otherwise a Burst emitter counts as finished once its nodes have died. The other
				// types need a positive duration that has passed.
				return (_data.EmitType == PPEmitterData.EEmitType.Burst || (_duration > 0 && _elapsedTime > _duration));
			}
		}

		public bool EmitAtPos(Vector3 pos, ref PPNode node)
		{
			if ((1) > _deadParticles.Count)
				return false;

			RebirthParticleFrom(pos, ref node);

			return true;
		}

		public void Start()
		{
			// Restarting while nodes are alive kills them first. That also sets _stopEmit and an
			// infinite elapsed time, both of which are reset just below.
			if (_activeParticles.Count > 0) {
				StopImmediately ();
			}

			_stopEmit = false;

			this._emittedNodeCount = 0;

			this._bursted = false;

			this._lastClientPos = ClientPos;

			this._elapsedTime = 0;
			_delayCheckTime = 0f;

			for (int i = 0; i < this._burstList.Count; ++i)
			{
				_burstList[i].IsTriggered = false;
			}
			// Old baked meshes are destroyed before rebaking, so repeated Starts do not pile up
			// Mesh objects.
			if (_emitterMesh != null && _data.Shape == PPEmitterData.EEmitShape.SkinnedMeshRenderer && _data.SkinnedMesh != null)
				Object.DestroyImmediate (_emitterMesh);
			NodeModifierData grvModifier = _layer.GetModifier (NodeModifierData.EType.Gravity);
			if (_gravityMesh != null && grvModifier != null && grvModifier.GravityType == NodeModifierData.EGravityType.SkinnedMesh && grvModifier.GravitySkinnedMesh != null)
				Object.DestroyImmediate (_gravityMesh);

			if (_data.Shape == PPEmitterData.EEmitShape.SkinnedMeshRenderer && _data.SkinnedMesh != null) 
			{
				_emitterMesh = new Mesh ();
				_data.SkinnedMesh.BakeMesh (_emitterMesh);
			}

			NodeModifierData gModifier = _layer.GetModifier (NodeModifierData.EType.Gravity);

			if (gModifier != null 
				&& gModifier.GravityType == NodeModifierData.EGravityType.SkinnedMesh 
				&& gModifier.GravitySkinnedMesh != null) 
			{
				_gravityMesh = new Mesh ();
				gModifier.GravitySkinnedMesh.BakeMesh (_gravityMesh);
			}
		}


		public void StopImmediately()
		{
			// Walks backwards because KillParticle removes each node from the active list. OnDead
			// runs before the node returns to the pool.
			for (int i = this._activeParticles.Count - 1; i >= 0; --i)
			{
				this._activeParticles[i].OnDead();
                this.KillParticle(this._activeParticles[i]);
			}
			this._stopEmit = true;

			// An infinite elapsed time makes IsEmitTimeOver true for any non-negative duration.
			this._elapsedTime = float.PositiveInfinity;
		}

		public void StopSmoothly(float time)
		{
			// Nodes stay active and run their own smooth kill over time; only new emission stops
			// here.
			for (int i = 0; i < this._activeParticles.Count; ++i) {
				this._activeParticles [i].BeginSmoothKill (time);
			}
			this._stopEmit = true;

			this._elapsedTime = float.PositiveInfinity;
		}

		public void StopCustom(PPStopEvent sevent, float time)
		{
			for (int i = 0; i < this._activeParticles.Count; ++i)
			{
				this._activeParticles[i].BeginKill(sevent, time);
			}
			this._stopEmit = true;
	
			this._elapsedTime = float.PositiveInfinity;
		}

        protected bool EmitParticles(int count)
        {
			// Returns false without emitting when the pool cannot supply all count nodes, so a
			// burst larger than the free nodes emits none.
			if (count <= 0 || count > _deadParticles.Count)
				return false;
            this.RebirthParticles(count);

			return true;
        }
			
		private void UpdateBursts(float elapsedTime)
		{
			for (int i = 0 ; i < _burstList.Count ;++i)
			{
				PPEmitterData.BurstEmitter burst = _burstList [i];
				// Each burst fires once, when elapsed time reaches its Time. It is marked
				// triggered even if EmitParticles emitted nothing.
				if (!burst.IsTriggered && elapsedTime >= burst.Time) 
				{
					EmitParticles (burst.BurstCount);

					burst.IsTriggered = true;
				}
			}
		}

		public double EditorUpdateCost = 0;
		public void EmitParticles(float deltaTime)
        {
			if (_stopEmit || IsEmitTimeOver)
				return;
			this.UpdateBursts(this._elapsedTime);

			if (this._data.EmitType == PPEmitterData.EEmitType.Continuous)
			{
				// The total owed so far is elapsed time times the current rate. For example, 0.5 s
				// at rate 10 gives 5; with 3 already emitted, 2 are born now. Clamping at zero
				// covers a falling rate.
				int count = (int)( this._elapsedTime * this._data.Rate.GetValue(this.ElapsedTime, null));
				int emitCount = count - this._emittedNodeCount;

				emitCount = Mathf.Clamp(emitCount, 0, this._deadParticles.Count);

				this.RebirthParticles(emitCount);

				this._emittedNodeCount += emitCount;

			}
			else if (_data.EmitType == PPEmitterData.EEmitType.Burst)
			{
				if (!this._bursted)
				{
					int count = Mathf.Clamp(_data.BurstCount, 0, _deadParticles.Count);
					this.RebirthParticles(count);

					this._bursted = true;
				}
			}
			else if (_data.EmitType == PPEmitterData.EEmitType.Distance)
			{
				Vector3 curPos = ClientPos;
				// Compares squared lengths, so with Distance 2 the client must move until
				// sqrMagnitude exceeds 4.
				float distance = (curPos - _lastClientPos).sqrMagnitude;
				if (distance > _data.Distance * _data.Distance)
				{
					
					this._lastClientPos = curPos;
					// Here Rate is used as a node count for each step moved, not as a rate per
					// second.
					int count = (int)_data.Rate.GetValue(this.ElapsedTime, null);
					count = Mathf.Clamp(count, 0, _deadParticles.Count);
					this.RebirthParticles(count);
				}
			}
			else if (_data.EmitType == PPEmitterData.EEmitType.Curve)
			{
				// The curve gives the target number of live nodes, and only the shortfall is born.
				int emitCount = (int)_data.EmitCurve.Evaluate(ElapsedTime, null);
				emitCount = emitCount - _activeParticles.Count;
				emitCount = Mathf.Clamp(emitCount, 0, this._deadParticles.Count);

				this.RebirthParticles(emitCount);
			}
			else if (_data.EmitType == PPEmitterData.EEmitType.Script)
			{
				// Script mode leaves spawning to the configured callback, which can use EmitAtPos.
				_data.EmitFunction.Invoke(deltaTime, this);
            }
		}

		private void UpdateParticles(float deltaTime)
        {
			for (int i = 0 ; i < _activeParticles.Count ;++i)
			{
				_activeParticles [i].Update (deltaTime);
			}
        }

		protected float _delayCheckTime = 0f;

		/// <summary>
		/// Raw deltaTime fills the delay window, and nothing advances until DelayUpdate is reached.
		/// Elapsed time then grows by the unscaled delta, while emission, node updates and sub
		/// emitters receive the delta scaled by the TimeScalar.
		/// </summary>
		public void Update(float deltaTime)
		{
			_delayCheckTime += deltaTime;
			if (_delayCheckTime < _data.DelayUpdate)
				return;
			_elapsedTime += deltaTime;
			if (_timeScalar != null) 
			{
				deltaTime *= _timeScalar.GetCurTimeScale (_elapsedTime);
			}
			EmitParticles(deltaTime);
			
			UpdateParticles(deltaTime);
			if (_layer.SubEmitterData.UseSubEmitters) 
			{
				// Sub emitters are stepped only when at least one of the birth, collision or death
				// emitters is set.
				if (_layer.SubEmitterData.BirthEmitter != null || _layer.SubEmitterData.CollisionEmitter != null || _layer.SubEmitterData.DeathEmitter != null) 
				{
					for (int i = 0; i < _subEmitterList.Count; ++i) {
						_subEmitterList [i].Update (deltaTime);
					}
				}
			}
		}
	}
}

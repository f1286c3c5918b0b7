// PP's particle: position, velocity, colour, scale, rotation, UV and life, set by the layer's initializers
// at birth and changed each step by its modifiers; it starts the layer's birth/death sub-emitters.
using System.Collections.Generic;
using UnityEngine;

namespace PP
{
	public class PPNode
	{
		public int Index;
		public float Life;
		public float ElapsedTime;
		/// <summary>The emitter's elapsed time when this node was born.</summary>
		public float EmitterElapsedTime;

		/// <summary>World position in world simulation space, offset from the client in local space.</summary>
		public Vector3 Position;
		public Vector3 Velocity;
		public float Acceleration;
		public Vector3 Direction;
		public Vector3 OriDirection;
		public float DirectionSpeed;
		public bool DirInheritRotation;

		public Color Color = Color.white;
		public Color OriColor = Color.white;
		public float Rotation;
		public float OriRotation;
		public float RotationAdd;
		public float ScaleX = 1f;
		public float ScaleY = 1f;
		public float ScaleZ = 1f;
		public float OriScaleX = 1f;
		public float OriScaleY = 1f;
		public float ScaleAddX;
		public float ScaleAddY;
		public Vector2 UVStart;
		public Vector2 UVDimension = Vector2.one;
		public Vector2 OriUVStart;
		public Vector2 OriUVDimension = Vector2.one;

		// Values the modifiers sample at birth.
		public float BombMag;
		public float BombModifierTime;
		public float DragMagnitude;
		public float GravityMag;
		public Vector3 GravityDir;
		public Vector3 GravityTexturePoint;
		public bool GravityTextureActiveted;
		public Vector3 GravityMeshPoint;
		public bool GravityMeshActiveted;
		public float TurbulenceMag;
		public Vector3 VortexDir;
		public float VortexMag;
		public float VortexOriginalRadius;
		public float ShaderParam1;
		public float ShaderParam2;
		public float ShaderParam3;
		public float ShaderParam4;
		public float ShaderParam5;
		public float ShaderParam6;
		public float ShaderParam7;

		public NodeRenderer Renderer = new NodeRenderer();

		private PPLayer _layer;
		private PPEmitter _emitter;
		private readonly List<NodeInitializer> _initializers = new List<NodeInitializer>();
		private readonly List<NodeModifier> _modifiers = new List<NodeModifier>();
		private readonly List<NodeModifierData.EType> _disabledModifiers = new List<NodeModifierData.EType>();
		private List<PPEmitter> _birthEmitters;
		private List<PPEmitter> _deathEmitters;

		private bool _killing;
		private PPStopEvent _killEvent;
		private float _killTime;
		private float _killElapsed;
		private float _killAlpha;

		public PPLayer Layer { get { return _layer; } }
		public PPEmitter Emitter { get { return _emitter; } }
		public Vector3 ClientPos { get { return _emitter.ClientPos; } }

		public Vector3 CheckedPos
		{
			get { return _layer.SimulationSpace == PPLayer.ESimulationSpace.Local ? ClientPos + Position : Position; }
		}

		public void Initialize(PPLayer layer, PPMesh mesh, PPEmitter emitter)
		{
			_layer = layer;
			_emitter = emitter;

			_initializers.Clear();
			for (int i = 0; i < layer.Initializers.Length; i++)
				_initializers.Add(layer.Initializers[i].CreateInstance());
			_modifiers.Clear();
			for (int i = 0; i < layer.Modifiers.Length; i++)
				_modifiers.Add(layer.Modifiers[i].CreateInstance());

			_birthEmitters = _deathEmitters = null;
			if (layer.SubEmitterData.UseSubEmitters)
			{
				_birthEmitters = CloneSubEmitters(layer.SubEmitterData.BirthEmitter);
				_deathEmitters = CloneSubEmitters(layer.SubEmitterData.DeathEmitter);
			}
		}

		/// <summary>
		/// The clones wait, stopped, until this node starts them; its emitter updates them.
		/// </summary>
		private List<PPEmitter> CloneSubEmitters(PhantomParticle effect)
		{
			if (effect == null)
				return null;
			List<PPEmitter> clones = effect.CloneSubEmitters();
			for (int i = 0; i < clones.Count; i++)
				clones[i].StopImmediately();
			_emitter.AddToSubEmitters(clones);
			return clones;
		}

		/// <summary>
		/// emitPos is the offset from the client given by the emitter's shape.
		/// </summary>
		public void Start(float life, Vector3 emitPos)
		{
			Life = life;
			ElapsedTime = 0f;
			EmitterElapsedTime = _emitter.ElapsedTime;
			Position = _layer.SimulationSpace == PPLayer.ESimulationSpace.World ? ClientPos + emitPos : emitPos;
			Velocity = Direction = OriDirection = Vector3.zero;
			Acceleration = DirectionSpeed = 0f;
			Color = OriColor = Color.white;
			Rotation = OriRotation = RotationAdd = 0f;
			ScaleX = ScaleY = ScaleZ = OriScaleX = OriScaleY = 1f;
			UVStart = OriUVStart = Vector2.zero;
			UVDimension = OriUVDimension = Vector2.one;
			BombModifierTime = 0f;
			GravityTextureActiveted = GravityMeshActiveted = false;
			_disabledModifiers.Clear();
			_killing = false;

			for (int i = 0; i < _initializers.Count; i++)
				_initializers[i].InitNode(this);
			for (int i = 0; i < _modifiers.Count; i++)
				_modifiers[i].OnRebirth(this);

			StartSubEmitters(_birthEmitters);
		}

		public void Update(float deltaTime)
		{
			ElapsedTime += deltaTime;
			if (ElapsedTime >= Life)
			{
				Die();
				return;
			}

			for (int i = 0; i < _modifiers.Count; i++)
			{
				if (!_disabledModifiers.Contains(_modifiers[i].Data.Type))
					_modifiers[i].ModifyNode(this, deltaTime);
			}

			Vector3 direction = DirInheritRotation ? _emitter.ClientRot * Direction : OriDirection;
			Position += (Velocity + direction.normalized * DirectionSpeed) * deltaTime;

			if (_killing)
			{
				_killElapsed += deltaTime;
				float t = _killTime > 0f ? Mathf.Clamp01(_killElapsed / _killTime) : 1f;
				if (_killEvent != null)
					_killEvent.Invoke(t, this);
				else
					Color.a = _killAlpha * (1f - t);
				if (t >= 1f)
				{
					Die();
					return;
				}
			}

			if (_birthEmitters != null)
			{
				for (int i = 0; i < _birthEmitters.Count; i++)
					_birthEmitters[i].FakeClientPos = CheckedPos;
			}
		}

		private void Die()
		{
			OnDead();
			_emitter.KillParticle(this);
		}

		public void OnDead()
		{
			_killing = false;
			StartSubEmitters(_deathEmitters);
		}

		private void StartSubEmitters(List<PPEmitter> emitters)
		{
			if (emitters == null)
				return;
			for (int i = 0; i < emitters.Count; i++)
			{
				emitters[i].FakeClientPos = CheckedPos;
				emitters[i].FakeRotation = _emitter.ClientRot;
				emitters[i].Start();
			}
		}

		/// <summary>
		/// Fades the alpha to zero over time, then the node dies.
		/// </summary>
		public void BeginSmoothKill(float time)
		{
			BeginKill(null, time);
		}

		/// <summary>
		/// Calls sevent each step with the progress (0 to 1) over time, then the node dies.
		/// </summary>
		public void BeginKill(PPStopEvent sevent, float time)
		{
			_killing = true;
			_killEvent = sevent;
			_killTime = time;
			_killElapsed = 0f;
			_killAlpha = Color.a;
		}

		/// <summary>
		/// Turns that modifier off for this node until it is born again.
		/// </summary>
		public void DisableModifier(NodeModifierData.EType type)
		{
			if (!_disabledModifiers.Contains(type))
				_disabledModifiers.Add(type);
		}

		/// <summary>
		/// Keeps the vertex normal and tangent the advanced shader reads; draws nothing.
		/// </summary>
		public class NodeRenderer
		{
			public Vector3 Normal;
			public Vector4 Tangent;

			public void SetNormal(Vector3 normal)
			{
				Normal = normal;
			}

			public void SetTangents(Vector4 tangent)
			{
				Tangent = tangent;
			}
		}
	}
}

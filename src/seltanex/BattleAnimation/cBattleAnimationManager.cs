/*
 * Drives scripted battle camera shots. Load parses three JSON exports for either the normal set or
 * a boss set. Each Play picks a reference entry list, stops what the camera was doing, and
 * launches each entry on the rendered frame that matches its start_frame, through a launcher
 * chosen by the entry's type. Frames are counted from Time.frameCount in LateUpdate, so timing
 * follows rendered frames. Battle actions feed shots in through SetAction and PlayWithActionType.
 * RestoreCamera and RestoreCameraImmediately return the camera and its parent to the battle
 * position's base pose.
 */
namespace seltanex.BattleAnimation
{
	using System;
	using UnityEngine;

	public class cBattleAnimationManager : MonoBehaviour
	{
		public cBattleView BattleView;
		/// <summary>
		/// Hero passed to every launcher; the launchers mirror their offsets when it is a non-boss
		/// enemy. Init and camera-only plays clear it.
		/// </summary>
		cHeroInfo mTargetHero;

		cBattleAnimationExportData mBattleAnimationData;
		cCharacterAnimationExportData mCharacterAnimationData;
		cCameraAnimationExportData mCameraAnimationData;
		/// <summary>
		/// Entry list of the shot now playing; GetLength and UpdateAnimation read it, so a Play
		/// must have succeeded before either is used.
		/// </summary>
		cBattleAnimationReferenceData mCurrentReferenceData;
		int mStartFrame;
		/// <summary>
		/// Last frame already processed. It starts at -1 so that frame 0 is handled, and it
		/// prevents a second launch pass within the same frame.
		/// </summary>
		int mPlayedFrame=-1;
		bool mIsUpdateAnimation;
		/// <summary>
		/// Index of the first entry not yet launched; entries before it are never looked at again.
		/// </summary>
		int mStartAnimationIndex;

		/// <summary>
		/// One shared launcher per animation type, indexed by the enum value and filled in Start;
		/// because the instance is reused, SetData overwrites the previous entry of that type.
		/// </summary>
		cBattleAnimationLauncherBase[] mLaunchers;
		/// <summary>
		/// Reference ids indexed by cActionData.EActionType, set by SetAction.
		/// </summary>
		int[] mCurrentAction;
		/// <summary>
		/// These two flags make the Fire and Hit shots play only once per SetAction, however often
		/// those action types are reported.
		/// </summary>
		bool mIsFireStarted;
		bool mIsHitStarted;
        bool mIsSkillCamera;
		/// <summary>
		/// True while the tweened restore runs; it blocks repeated RestoreCamera calls until
		/// RestoreCameraComplete or StopAllAnimation clears it.
		/// </summary>
		bool mIsRestoreCamera;
		public cActor CustomTargetActor;

		public delegate void LastLauncherFinishDelegate();
		LastLauncherFinishDelegate mLastLauncherFinishCallback;
		bool mUseBattleAnimation = true;

		public cBattleAnimationExportData BattleAnimationData
		{
			get { return mBattleAnimationData; }
		}

		public cCharacterAnimationExportData CharacterAnimationData
		{
			get { return mCharacterAnimationData; }
		}

		public cCameraAnimationExportData CameraAnimationData
		{
			get { return mCameraAnimationData; }
		}

		/// <summary>
		/// Frames elapsed since StartCameraAnimation; e.g. started on frame 1200 and read on frame
		/// 1203, it gives 3.
		/// </summary>
		int CurrentFrame
		{
			get { return Time.frameCount - mStartFrame; }
		}

		public Camera BattleCamera
		{
			get { return BattleView.BattleCamera; }
		}

		public bool IsSkillCamera
		{
			get { return mIsSkillCamera; }
		}

		public bool UseBattleAnimation
		{
			get { return mUseBattleAnimation; }
			set { mUseBattleAnimation = value; }
		}

		public void SetFinishCallback(LastLauncherFinishDelegate callback)
		{
			mLastLauncherFinishCallback = callback;
		}

		void Start()
		{
			// The array is sized by EAnimationType.Count, and LaunchAnimation indexes it directly
			// by entry type, so Start must run before any Play.
			mLaunchers = new cBattleAnimationLauncherBase[(int)EAnimationType.Count];
			mLaunchers[(int)EAnimationType.LookAtPosition] = new cBattleAnimationLookAtPosition(this);
            mLaunchers[(int)EAnimationType.LookAtTarget] = new cBattleAnimationLookAtTarget(this);
            mLaunchers[(int)EAnimationType.Follow] = new cBattleAnimationFollow(this);

			mLaunchers[(int)EAnimationType.Move] = new cBattleAnimationMove(this);
			mLaunchers[(int)EAnimationType.Rotate] = new cBattleAnimationRotate(this);
			mLaunchers[(int)EAnimationType.KeyframeAnimation] = new cBattleAnimationKeyframe(this);

			mLaunchers[(int)EAnimationType.ObjectShow] = new cBattleAnimationObjectShow(this);
			mLaunchers[(int)EAnimationType.ObjectHide] = new cBattleAnimationObjectHide(this);
			mLaunchers[(int)EAnimationType.Restore] = new cBattleAnimationRestore(this);
		}

		void LateUpdate()
		{
			if (mIsUpdateAnimation)
			{
				UpdateAnimation();
			}

			// 배틀 카메라가 비활성화 되어있으면 원래 자리로 옮긴다. 모델 Widget문제 처리
            if (BattleCamera != null && BattleCamera.gameObject.activeSelf && !BattleCamera.gameObject.activeInHierarchy)
            {
				// activeSelf true but activeInHierarchy false means an ancestor, not the camera
				// object itself, is inactive.
				BattleCamera.transform.parent = BattleView.BattleCameraParent.transform;
			}
		}

		/// <summary>
		/// A negative info_no loads the shared normal_data set; any other value, e.g. 12, loads the
		/// three files under boss_12. All three are replaced on each call.
		/// </summary>
		public void Load(int info_no)
		{
			// 배틀 애니메이션
			string strJson = GetBattleAnimationData(info_no);
			LitJson.JsonData json = LitJson.JsonMapper.ToObject(strJson);
			mBattleAnimationData = cBattleAnimationExportData.GetWithJsonData(json);

			// 캐릭터 애니메이션
			strJson = GetCharacterAnimationData(info_no);
			json = LitJson.JsonMapper.ToObject(strJson);
			mCharacterAnimationData = cCharacterAnimationExportData.GetWithJsonData(json);

			// 카메라 애니메이션
			strJson = GetCameraAnimationData(info_no);
			json = LitJson.JsonMapper.ToObject(strJson);
			mCameraAnimationData = cCameraAnimationExportData.GetWithJsonData(json);
		}

		/// <summary>
		/// Returns true when the camera's Animation already has the clip, or when the clip loads
		/// from animation/&lt;name&gt;.anim in the battle_animation bundle and is added under that
		/// name; returns false only when the load yields null.
		/// </summary>
		public bool LoadKeyframeAnimationClip(string anim_name)
		{
			if (BattleCamera.GetComponent<Animation>().GetClip(anim_name) != null)
			{
                return true;
            }

            AssetBundleOperation assetBundleOperation = AssetBundleManager.Instance.GetAssetBundleOperation("battle_animation");
			string path = "animation/" + anim_name;
			var animClip = assetBundleOperation.LoadAssetBundle<AnimationClip>(path, ".anim", true);
			if (animClip == null)
			{
                return false;
            }

			BattleCamera.GetComponent<Animation>().AddClip(animClip, anim_name);
            return true;
		}

        /// <summary> 해당 Path의 BattleAnimation 데이터를 읽는다. </summary>
		string GetBattleAnimationData(int info_no)
		{
			TextAsset txtAsset = null;
			AssetBundleOperation assetBundleOperation = AssetBundleManager.Instance.GetAssetBundleOperation("battle_animation");

			// All three readers use the same path rule: a negative id selects normal_data, any
			// other id selects boss_<info_no>.
			if (info_no < 0)
			{
				txtAsset = assetBundleOperation.LoadAssetBundle<TextAsset>("normal_data/battle_animation_data", ".txt", true);
			}
			else
			{
				string path = string.Format("boss_{0}/battle_animation_data", info_no);
				txtAsset = assetBundleOperation.LoadAssetBundle<TextAsset>(path, ".txt", true);
			}

            if (txtAsset == null)
            {
				return null;
			}

			return txtAsset.text;
		}

		string GetCharacterAnimationData(int info_no)
		{
			TextAsset txtAsset = null;
			AssetBundleOperation assetBundleOperation = AssetBundleManager.Instance.GetAssetBundleOperation("battle_animation");

			if (info_no < 0)
			{
				txtAsset = assetBundleOperation.LoadAssetBundle<TextAsset>("normal_data/character_animation_data", ".txt", true);
            }
			else
			{
				string path = string.Format("boss_{0}/character_animation_data", info_no);
				txtAsset = assetBundleOperation.LoadAssetBundle<TextAsset>(path, ".txt", true);
			}

			return txtAsset.text;
		}

		string GetCameraAnimationData(int info_no)
		{
			TextAsset txtAsset = null;
			AssetBundleOperation assetBundleOperation = AssetBundleManager.Instance.GetAssetBundleOperation("battle_animation");

			if (info_no < 0)
			{
				txtAsset = assetBundleOperation.LoadAssetBundle<TextAsset>("normal_data/camera_animation_data", ".txt", true);
			}
			else
			{
				string path = string.Format("boss_{0}/camera_animation_data", info_no);
				txtAsset = assetBundleOperation.LoadAssetBundle<TextAsset>(path, ".txt", true);
			}

			return txtAsset.text;
		}

		/// <summary>
		/// Clears per-action state; a null mCurrentAction makes PlayWithActionType do nothing until
		/// the next SetAction.
		/// </summary>
		public void Init()
		{
			mTargetHero = null;
			mIsFireStarted = false;
			mIsHitStarted = false;
			mIsSkillCamera = false;
			mCurrentAction = null;
		}

		/// <summary>
		/// Stores the action's reference ids and re-arms the one-shot Fire and Hit shots.
		/// </summary>
		public void SetAction(cHeroInfo target_hero, int[] actions, bool is_skill_camera = false)
		{
			mTargetHero = target_hero;
			mIsFireStarted = false;
			mIsHitStarted = false;
			mIsSkillCamera = is_skill_camera;
			mCurrentAction = actions;
		}

		/// <summary>
		/// Plays the reference id stored for this action type as a character-camera shot. It is
		/// skipped when battle camera mode is off, when no actions are set, or when CheckException
		/// consumes the call.
		/// </summary>
		public void PlayWithActionType(cActionData.EActionType type)
		{
            if (!LocalDefine.BattleCameraMode) { return; }
			if (mCurrentAction == null) { return; }

			if (CheckException(type)) { return; }

			Play(mCurrentAction[(int)type], true);
        }

		/// <summary>
		/// Returns true when the caller must not play: a repeated Fire or Hit, or Return, which
		/// restores the camera instead of playing an entry. The first Fire or Hit sets its flag and
		/// returns false.
		/// </summary>
		bool CheckException(cActionData.EActionType type)
		{
			switch (type)
			{
				case cActionData.EActionType.Fire:
					if (mIsFireStarted) { return true; }
					mIsFireStarted = true;
					break;

				case cActionData.EActionType.Hit:
					if (mIsHitStarted) { return true; }
					mIsHitStarted = true;
					break;

				// Skill camera shots snap back at once; all others tween back over 0.2 seconds.
				case cActionData.EActionType.Return:
					if (mIsSkillCamera)
						RestoreCameraImmediately(true);
					else
						RestoreCamera(true);
					return true;
			}

			return false;
		}

        /// <summary>
        /// Freezes only the current keyframe camera animation by setting its speed to zero; nothing
        /// here resumes it.
        /// </summary>
        public void Pause()
        {
            if (cBattleAnimationKeyframe.CurrentAnimationState != null)
                cBattleAnimationKeyframe.CurrentAnimationState.speed = 0;
        }

		public void LoadKeyframeClip(cCameraAnimationData.EAnimationType type)
		{
			// The camera export maps each camera animation type to a reference id in the battle
			// animation data.
			int ref_id = mCameraAnimationData.data.data[(int)type];
			LoadKeyframeClip(ref_id);
		}

		/// <summary>
		/// Preloads the clip of every keyframe entry in the reference, so playback need not load it
		/// later. A missing id or an empty list does nothing, and load failures are ignored.
		/// </summary>
		public void LoadKeyframeClip(int ref_id)
		{
			cBattleAnimationReferenceData data = BattleAnimationData.GetWithID(ref_id);
            if (data == null || data.list.Count == 0)
            {
				return;
			}
			for (int i = 0; i < data.list.Count; ++i)
			{
                if (data.list[i].type == EAnimationType.KeyframeAnimation)
                {
                    cBattleAnimationDataKeyframeAnimation keyframe = data.list[i] as cBattleAnimationDataKeyframeAnimation;
                    LoadKeyframeAnimationClip(keyframe.animation_name);
                }
            }
        }

        /// <summary> 초당 60프레임으로 플레이 되는 전투 카메라 연출 </summary>
        public void PlayWithCamerAction(cCameraAnimationData.EAnimationType type)
		{
			// Clearing the hero turns off enemy mirroring in the launchers. Clearing the actions
			// makes PlayWithActionType inert until SetAction is called again.
			mTargetHero = null;
			mCurrentAction = null;
			Play(mCameraAnimationData.data.data[(int)type], false);
		}

        /// <summary> 초당 30프레임에 맞추어 플레이 되는 캐릭터 '자신' 입장에서의 연출 </summary>
		public void PlayWithCustomActor(int reference_id, cActor actor)
		{
			CustomTargetActor = actor;

			// The custom actor stays set even when the id is negative or unknown, and in those
			// cases the running shot keeps playing.
			if (reference_id < 0)
			{
				return;
            }

            cBattleAnimationReferenceData data = mBattleAnimationData.GetWithID(reference_id);
            if (data == null || data.list.Count == 0)
            {
				return;
			}

			mCurrentReferenceData = data;
            cBattleAnimationKeyframe.IsSpeedWithFrameRate = true; // 내 캐릭터 입장에서의 연출은 30프레임에 맞춘다.
			StartCameraAnimation();
		}

		/// <summary> 초당 30프레임에 맞추어 플레이 되는 캐릭터 '타인' 입장에서의 연출 </summary>
		public void Play(int reference_id, bool is_character_camera=false)
		{
			CustomTargetActor = null;

			if (reference_id < 0)
			{
				return;
			}
            
            cBattleAnimationReferenceData data = mBattleAnimationData.GetWithID(reference_id);
            // A negative id, or an id with no entries, leaves the current shot running untouched.
            if (data == null || data.list.Count == 0)
			{
				return;
			}

			mCurrentReferenceData = data;
            cBattleAnimationKeyframe.IsSpeedWithFrameRate = is_character_camera; // 캐릭터 카메라는 30프레임에 맞춘다.
			StartCameraAnimation();
		}

		/// <summary>
		/// Longest entry length in the current shot, e.g. entries of 10, 25 and 18 give 25; an
		/// empty list gives 0.
		/// </summary>
		public float GetLength()
		{
			float length = 0;
			for (int i = 0; i < mCurrentReferenceData.list.Count; ++i)
			{
				length = Mathf.Max(length, (float)mCurrentReferenceData.list[i].length);
			}

			return length;
		}

		/// <summary>
		/// Stops the previous shot, then runs UpdateAnimation at once so entries with start_frame 0
		/// launch in this same frame rather than the next.
		/// </summary>
		void StartCameraAnimation()
		{
            StopAllAnimation();

            mIsUpdateAnimation = true;
			mStartFrame = Time.frameCount;
			mPlayedFrame = -1; // 2올리면 전부 스킵됩니다.
			mStartAnimationIndex = 0;
			UpdateAnimation();
        }

        /// <summary>
        /// Runs when the last entry has been launched, not when its animation ends. It clears the
        /// custom actor before notifying the callback.
        /// </summary>
        void FinishCameraAnimation()
        {
			mIsUpdateAnimation = false;
			CustomTargetActor = null;

			if (mLastLauncherFinishCallback != null)
			{
				mLastLauncherFinishCallback();
			}
        }

        /// <summary>
        /// Launches every entry not yet launched whose start_frame equals the current frame.
        /// Example: with entries at frames 0, 0 and 5, StartCameraAnimation launches the first two.
        /// The LateUpdate of that same frame sees mPlayedFrame 0, which is not below nFrame 0, so
        /// nothing launches twice. Frame 5 launches the third entry and finishes. The start index
        /// jumps past each launched entry, so the list is expected in ascending start_frame order.
        /// </summary>
        void UpdateAnimation()
		{
			int nFrame = CurrentFrame;
			for (int i = mStartAnimationIndex; i < mCurrentReferenceData.list.Count; ++i)
			{
				// 이미 지난 프레임부터는 시작하면 안됨
                if (mPlayedFrame < nFrame && mCurrentReferenceData.list[i].start_frame == nFrame)
                {
					mStartAnimationIndex = i + 1;
					LaunchAnimation(mCurrentReferenceData.list[i]);
				}
			}

			// Recorded after the loop so that a second call within the same frame launches
			// nothing.
			mPlayedFrame = nFrame;
			// Once every entry has launched, updating stops and the finish callback is notified.
			if (mStartAnimationIndex >= mCurrentReferenceData.list.Count)
            {
				FinishCameraAnimation();
			}
		}

        /// <summary>
        /// Halts every running camera effect: the keyframe animation, iTween tweens on the camera
        /// and on its parent, and the follow and look-at components. It also cancels any tweened
        /// restore in progress by clearing its flag.
        /// </summary>
        public void StopAllAnimation()
        {
			mIsRestoreCamera = false;

			BattleCamera.GetComponent<Animation>().Stop();
			iTween.Stop(BattleView.BattleCameraParent);
			iTween.Stop(BattleCamera.gameObject);

            var smoothFollow = BattleCamera.GetComponent<SmoothFollow2>();
            if (smoothFollow != null)
            {
                MonoBehaviour.DestroyImmediate(smoothFollow);
            }

            var smoothLookAt = BattleCamera.GetComponent<SmoothLookAt2>();
            if (smoothLookAt != null)
            {
                MonoBehaviour.DestroyImmediate(smoothLookAt);
            }

			// Zeroes the rotation of the camera's direct parent.
			BattleCamera.GetComponent<Camera>().transform.parent.transform.localRotation = Quaternion.identity;
		}

		/// <summary>
		/// Tweens the camera parent to the world origin, and the camera to its base position,
		/// rotation and field of view, over 0.2 seconds with easeInQuad. When init_camera is set,
		/// hidden objects are shown again first.
		/// </summary>
		public void RestoreCamera(bool init_camera = true)
		{
			if (mIsRestoreCamera) { return; }

			// 진행중이던 모든 애니메이션들을 종료시킨다.
			StopAllAnimation();
            CustomTargetActor = null;

			if (init_camera)
				BattleView.ShowObject();

			// Set after StopAllAnimation, which clears it, so the guard holds until the tweens
			// complete.
			mIsRestoreCamera = true;
			float time = 0.2f;

			// Detaching the parent to the scene root makes its tween target the world origin.
			BattleView.BattleCameraParent.transform.parent = null;
			// Both MoveTo tweens name RestoreCameraComplete as their completion message, so it
			// runs twice, and the repeat has no further effect. The method is found by its name
			// string, so renaming it silently breaks the callback.
			iTween.MoveTo(BattleView.BattleCameraParent, iTween.Hash(
							"position", Vector3.zero,
							"time", time,
							"easetype", iTween.EaseType.easeInQuad,
							"islocal", false,
							"oncompletetarget", gameObject,
							"oncomplete", "RestoreCameraComplete"));
			iTween.RotateTo(BattleView.BattleCameraParent, iTween.Hash(
							"rotation", Vector3.zero,
							"time", time,
							"easetype", iTween.EaseType.easeInQuad,
							"islocal", false));

			Vector3 pos = BattleView.BattlePosition.BaseCameraPosition;
			iTween.MoveTo(BattleCamera.gameObject, iTween.Hash(
							"position", pos,
							"time", time,
							"easetype", iTween.EaseType.easeInQuad,
							"islocal", false,
							"oncompletetarget", gameObject,
							"oncomplete", "RestoreCameraComplete"));

			Vector3 rot = BattleView.BattlePosition.BaseCameraRotate;
			iTween.RotateTo(BattleCamera.gameObject, iTween.Hash(
							"rotation", rot,
							"time", time,
							"easetype", iTween.EaseType.easeInQuad,
							"islocal", false));

			float fov = BattleView.BattlePosition.BaseCameraFOV;
			// ValueTo only produces numbers; UpdateFOV, called by name on this object, applies
			// each value to the camera.
			iTween.ValueTo(BattleCamera.gameObject, iTween.Hash(
							"from", BattleCamera.fieldOfView,
							"to", fov,
							"time", time,
							"easetype", iTween.EaseType.easeInQuad,
							"onupdatetarget", gameObject,
							"onupdate", "UpdateFOV"));
		}

		void UpdateFOV(float v)
		{
			BattleCamera.fieldOfView = v;
		}

		/// <summary>
		/// Reaches the same end pose as RestoreCamera without tweening and without checking the
		/// restore guard. The camera is set in local coordinates, which match world coordinates
		/// once the parent sits at the root with identity rotation and scale.
		/// </summary>
		public void RestoreCameraImmediately(bool init_camera)
		{
			StopAllAnimation();
            CustomTargetActor = null;

			if (init_camera)
				BattleView.ShowObject();

			BattleView.BattleCameraParent.transform.parent = null;
			BattleView.BattleCameraParent.transform.localPosition = Vector3.zero;
			BattleView.BattleCameraParent.transform.localRotation = Quaternion.identity;
			BattleView.BattleCameraParent.transform.localScale = Vector3.one;

			Vector3 pos = BattleView.BattlePosition.BaseCameraPosition;
			BattleCamera.transform.localPosition = pos;

			Vector3 rot = BattleView.BattlePosition.BaseCameraRotate;
			BattleCamera.transform.localEulerAngles = rot;

			float fov = BattleView.BattlePosition.BaseCameraFOV;
			BattleCamera.fieldOfView = fov;

			// Called directly here to remove the look-at component and clear the restore flag.
			RestoreCameraComplete();
		}

		/// <summary>
		/// Also reached by name, as the iTween completion message from RestoreCamera.
		/// </summary>
		void RestoreCameraComplete()
		{
			var smoothLookAt = BattleCamera.GetComponent<SmoothLookAt2>();
			if (smoothLookAt != null)
			{
				MonoBehaviour.DestroyImmediate(smoothLookAt);
			}

			mIsRestoreCamera = false;
		}

		/// <summary>
		/// Hands the entry and the current target hero to the shared launcher for that type, then
		/// runs it.
		/// </summary>
		void LaunchAnimation(cBattleAnimationDataBase data)
		{
			mLaunchers[(int)data.type].SetData(mTargetHero, data);
			mLaunchers[(int)data.type].Run();
		}
	}
}

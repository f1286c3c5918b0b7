/*
 * Runs the visual side of a battle scene as a Unity component. It builds the battle position,
 * camera rig, effect cameras and focus-layer manager from asset bundles, moves actors into place
 * with run-in tweens, and stages combo intros, reward drops, aim and focus markers and the
 * darkened ultimate-skill view. A static ViewInstance set in Awake exposes the live view.
 * MakeBattlePosition has to run before MakeBattleCamera, because the camera takes its base
 * position, rotation and FOV from BattlePosition. HideObject and ShowObject work as a pair that
 * shares mPrevCameraFlag and mHideObjectList. Heals and additive-text keys are gathered during a
 * frame and used up in LateUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static MetaData;
using seltanex.BattleAnimation;

public class cBattleView : MonoBehaviour
{
	public cBattleController BattleController;

	public GameObject BattleCameraParent;										//빌드한 카메라를 삽입하는 부모 오브젝트 
	public cBattlePosition BattlePosition; //전투에서 사용되는 모든 포지션 정보.

	public Camera BattleCamera;												//전투 중에 사용하는 카메라
	public Camera DuplicatedBattleCamera;
	public Camera SkillCamera;												//스킬 시연을 위해서 사용되는 카메라
	/// <summary>
	/// Static so other code can reach the active camera without the instance; MakeBattleCamera and
	/// SetSkillCamera both point it at BattleCamera, and StageStart passes it to
	/// cMalManager.initBattle.
	/// </summary>
	public static Camera CurrentCamera;

	public GameObject ActorsParent;

	/// <summary>
	/// Holds the same SkillCamera reference, assigned once in Awake, in a static field.
	/// </summary>
	public static Camera mSkillCameraHitCri;

	public GameObject EffectFrontParent;
	public Camera EffectFront;

	public GameObject EffectBackParent;
	public Camera EffectBack;

	public cUIBattleMain BattleUI;

	public static Color RimLightColor;

	/// <summary>
	/// Assigned in Awake and cleared in OnDestroy, so it refers to the most recently woken view
	/// until that view is destroyed.
	/// </summary>
	public static cBattleView ViewInstance;									//Battle 전체의 인스턴스를 가진다.

	private GameObject mSkillFloor = null;

	public cBattleAnimationManager AnimationManager = null;

	private List<GameObject> mRewardObjectList = new List<GameObject>();		//승리 했을 시 출력되는 보상들의 오브젝트
	/// <summary>
	/// Objects that HideObject turned off; ShowObject turns each back on and then empties the list.
	/// </summary>
	private List<GameObject> mHideObjectList = new List<GameObject>();

	/// <summary>
	/// Per-hero running total of heal added by AddAbsorbeHeal during the current frame; LateUpdate
	/// turns each total into one HUD and clears the dictionary.
	/// </summary>
	private Dictionary<cHeroInfo, long> mAbsorbeHealDict = new Dictionary<cHeroInfo, long>();

	/// <summary>
	/// Per-hero set of additive numbers whose text was already shown; it is cleared every
	/// LateUpdate, so duplicates are only suppressed within a single frame.
	/// </summary>
	private Dictionary<cHeroInfo, Dictionary<int, bool>> mAdditiveTextDict = new Dictionary<cHeroInfo, Dictionary<int, bool>>();

	private cBattleFocusLayerManager mFocusLayerManager = null;

	public cBattleMapManager BattleMapManager = null;

	public cActor FocusActor { get { return mFocusActor; } }
	/// <summary>
	/// Actor picked as the focus target; picking the same actor again in SetFocusActor clears it.
	/// </summary>
	private cActor mFocusActor = null;

	public GameObject FocusEffect { get { return mFocusEffect; } }
	/// <summary>
	/// Pooled "target_select" object, fetched on the first SetFocusActor and then reused by moving
	/// it between actors.
	/// </summary>
	private GameObject mFocusEffect = null;

	public string MapName;

	/// <summary>
	/// 게임 로딩 게이지
	/// </summary>
	public float mLoadingProgressTime; //흐름 시간.
	/// <summary>
	/// Kept in the range 0 to 1 by the clamp in updateLoadingProgress.
	/// </summary>
	public float mLoadingProgressPer; //1이 되면 로딩 종료.

	/// <summary>
	/// Drops the view's references when the component is destroyed; clearing ViewInstance keeps the
	/// static field from pointing at a destroyed view.
	/// </summary>
	private void ReleaseReference()
	{
		BattleController = null;
		BattleCameraParent = null;
		BattlePosition = null;
		BattleCamera = null;
		DuplicatedBattleCamera = null;
		SkillCamera = null;
		ActorsParent = null;
		EffectFront = null;
		EffectBack = null;
		BattleUI = null;
		mRewardObjectList = null;
		mSkillFloor = null;
		AnimationManager = null;
		mFocusLayerManager = null;
		BattleMapManager = null;
		ViewInstance = null;
	}

	void OnDestroy()
	{
		ReleaseReference();
	}

	void Awake()
	{
		// Awake dereferences SkillCamera and AnimationManager, so both must be assigned on the
		// component before the scene loads. The skill camera starts hidden and the loading gauge
		// starts at 0.
		cFader.FadeInImmediate();
		cBattleView.ViewInstance = this;
		SkillCamera.gameObject.SetActive(false);
		cBattleView.mSkillCameraHitCri = SkillCamera;
		AnimationManager.UseBattleAnimation = LocalDefine.BattleCameraMode;
		this.initLoadingProgress();
	}

	/// <summary>
	/// Static clear-flag store: InitClearFlag and HideObject write it, and ShowObject writes it
	/// back to BattleCamera.
	/// </summary>
	static private CameraClearFlags mPrevCameraFlag;

	public void InitClearFlag()
	{
		mPrevCameraFlag = this.BattleCamera.clearFlags;
	}

	/// <summary>
	/// Swaps the current skill floor for a fresh instance from the "effect" bundle, placed at the
	/// BattlePosition origin and left hidden. If the prefab fails to load, mSkillFloor stays null
	/// and ShowSkillFloor has no effect.
	/// </summary>
	public void MakeSkillFloor()
	{
		AssetBundleOperation asset = AssetBundleManager.Instance.GetAssetBundleOperation("effect");
		GameObject GO_SKILL_FLOOR = asset.LoadAssetBundle<GameObject>("skill_floor");
		// The old instance is destroyed before the replacement is made, so at most one floor
		// exists.
		if (mSkillFloor != null)
		{
			GameObject.DestroyImmediate(mSkillFloor);
			mSkillFloor = null;
		}
		if (GO_SKILL_FLOOR != null)
		{
			mSkillFloor = GameObject.Instantiate(GO_SKILL_FLOOR) as GameObject;
		}
		Util.offShadows( mSkillFloor );
		if( mSkillFloor != null )
		{
			// Reads BattlePosition, so MakeBattlePosition must have run first.
			mSkillFloor.transform.position = BattlePosition.transform.position;
		}
		ShowSkillFloor( false );
	}

	public void ShowSkillFloor(bool tf)
	{
		if( mSkillFloor != null )
		{
			mSkillFloor.SetActive( tf );
		}
	}

	void Start()
	{
	}

	void Update()
	{
		// While the loading popup is up, the gauge grows by half the frame time each frame. From 0
		// it passes 0.7 after about 1.4 seconds (0.7 / 0.5), whatever the frame rate, and after
		// that only endLoadingProgress can fill it.
		if (cUIRootPopup.isLoadingProgress() && this.mLoadingProgressPer < 0.7f)
			this.updateLoadingProgress(Time.deltaTime * 0.5f);
	}

	void LateUpdate()
	{
		// LateUpdate runs after every Update of the frame, so heals and texts registered during
		// that frame's updates are collected before they are flushed.
		MakeAbsorbeHealHudUI();
		MakeAdditiveTextUI();
	}

	/// <summary>
	/// Absorbe heal HUD UI 생성
	/// </summary>
	private void MakeAbsorbeHealHudUI()
	{
		// Emits a single HUD per hero carrying the summed amount, instead of one HUD per heal
		// event.
		if (mAbsorbeHealDict.Count > 0)
		{
			Dictionary<cHeroInfo, long>.Enumerator it = mAbsorbeHealDict.GetEnumerator();
			while (it.MoveNext())
			{
				KeyValuePair<cHeroInfo, long> it_key = it.Current;
				cHeroInfo hero = it_key.Key;
				long heal = it_key.Value;
				hero.status.MakeHud(heal, false);
			}
			// Cleared only after the enumeration finishes, because changing a Dictionary while
			// enumerating it throws.
			mAbsorbeHealDict.Clear();
		}
	}

	/// <summary>
	/// Additive Text 3D UI 생성
	/// </summary>
	private void MakeAdditiveTextUI()
	{
		// Resets the per-frame record so the same additive can show its text again in a later
		// frame.
		this.mAdditiveTextDict.Clear();
	}

	public void initLoadingProgress()
	{
		this.mLoadingProgressPer = 0;
	}

	/// <summary>
	/// Adds to the current value and clamps; for example 0.9 + 0.5 gives 1, and a negative step
	/// can't go below 0.
	/// </summary>
	public void updateLoadingProgress(float add_per)
	{
		this.mLoadingProgressPer = Mathf.Clamp01(this.mLoadingProgressPer + add_per);
		cUIRootPopup.updateLoadingProgress(this.mLoadingProgressPer);
	}

	public void endLoadingProgress()
	{
		// Adding 1 to any value in 0 to 1 clamps to 1, so the popup shows a full gauge before it
		// is closed.
		this.updateLoadingProgress(1f);
		cUIRootPopup.endLoadingProgress();
	}

	public bool isLoadingProgress()
	{
		return cUIRootPopup.isLoadingProgress();
	}

	/// <summary>
	/// 보상 오브젝트 씬 로드
	/// </summary>
	public void LoadRewardObject()
	{
		// Registers the reward pools under the keys that MakeRewardItem later asks for, so this
		// must run before any reward drops.
		AssetBundleOperation asset = AssetBundleManager.Instance.GetAssetBundleOperation("dropitems");
		GameObject reward_premium = asset.LoadAssetBundle<GameObject>("premium");
		GameObject reward_normal = asset.LoadAssetBundle<GameObject>("normal");

		cObjectPoolManager.Instance.Make("reward_premium", reward_premium, 2);
		cObjectPoolManager.Instance.Make("reward_normal", reward_normal, 2);
	}

	/// <summary>
	/// 전투에 사용되는 배틀 UI 배치
	/// </summary>
	public void SetBattleUI(cUIBattleMain ui)
	{
		this.BattleUI = ui;
		this.BattleUI.Init();
		// Replay core types skip filling the hero boxes here; SetReplayBattleUI fills them for
		// those modes.
		switch (GlobalData.Instance.CoreType)
		{
			case ECoreType.Replay:
			case ECoreType.GuildStruggleReplay:
				break;
			default:
				cBattleController controller = this.BattleController;
				if (controller != null)
				{
					if (BattleUI.HeroBoxManager != null)
						BattleUI.HeroBoxManager.SetData(controller.Core.UserTeam.GetHeroList());
					if (BattleUI.FriendBox != null)
						BattleUI.FriendBox.SetHero(controller.Core.Helper);
				}
				break;
		}
	}

	/// <summary>
	/// 리플레이에 사용되는 배틀 UI
	/// </summary>
	public void SetReplayBattleUI()
	{
		// Does nothing until SetBattleUI has stored a UI.
		if (BattleUI == null)
			return;
		this.BattleUI.Init();
		cBattleController controller = this.BattleController;
		if (controller != null && BattleUI.HeroBoxManager != null)
		{
			switch (GlobalData.Instance.CoreType)
			{
				case ECoreType.Replay:
					// The hero box shows the side the local user played: the user team if the user
					// was the attacker, otherwise the enemy team.
					if (GlobalData.Instance.CurrentHistory.attack_user_no == GlobalData.Instance.UserInfo.mUserNo)
						BattleUI.HeroBoxManager.SetData(controller.Core.UserTeam.GetHeroList());
					else
						BattleUI.HeroBoxManager.SetData(controller.Core.EnemyTeam.GetHeroList());
					break;
				case ECoreType.GuildStruggleReplay:
					// In guild replays the same choice is made by comparing guild numbers instead
					// of user numbers.
					if (cGuildStruggleManager.Instance.CurrentHistoryData.attacker_guild_no == GlobalData.Instance.UserInfo.mGuildNo)
						BattleUI.HeroBoxManager.SetData(controller.Core.UserTeam.GetHeroList());
					else
						BattleUI.HeroBoxManager.SetData(controller.Core.EnemyTeam.GetHeroList());
					break;
			}
		}
	}

	public IEnumerator DispositionEffect(int disposition_info_no)
	{
		yield return 0;
	}

	/// <summary>
	/// 스킬 카메라에 값을 배치한다.
	/// </summary>
	public IEnumerator SetSkillCamera(float time)
	{
		//스킬 카메라에 있는 모든 애니매이션을 지운다.
		iTween[] tweens = SkillCamera.GetComponents<iTween>();
		// Removes any iTween still running on the skill camera, so an older tween doesn't keep
		// moving it after the reset below.
		for (int i = 0; i < tweens.Length; i++)
			GameObject.DestroyImmediate(tweens[i]);
			
		SkillCamera.transform.localPosition = Vector3.zero;
		SkillCamera.transform.localEulerAngles = new Vector3(0, 270, 0);
		SkillCamera.transform.localScale = Vector3.one;

		// The skill camera stays live for the given number of seconds, then control passes back to
		// the battle camera.
		yield return new WaitForSeconds(time);

		//스킬 카메라 삭제.
		SkillCamera.transform.parent = null;
		// The camera is unparented and hidden before it takes the battle camera's world pose.
		SkillCamera.gameObject.SetActive(false);

		//현재 메인 카메라 적용
		SkillCamera.transform.position = BattleCamera.transform.position;
		SkillCamera.transform.rotation = BattleCamera.transform.rotation;
		// CurrentCamera goes back to BattleCamera, which is activated again.
		cBattleView.CurrentCamera = this.BattleCamera;
		BattleCamera.gameObject.SetActive(true);

		// Depth-only clearing keeps the back effect camera from painting over what earlier cameras
		// drew.
		if (this.EffectBack != null)
			this.EffectBack.clearFlags = CameraClearFlags.Depth;
		
	}
	private void setCameraFOV(float a)
	{
		SkillCamera.fieldOfView = a;
	}

	/// <summary>
	/// 유저와 적 캐릭을 러닝시킨다.
	/// </summary>
	/// <returns></returns>
	public IEnumerator ActorPositioning(int run_type)
	{
		// 0 runs both sides in, 1 only the user side, 2 only the enemy side, and 3 places both
		// sides without running; any other value ends the coroutine at once.
		switch (run_type)
		{
			case 0 : yield return StartCoroutine(RunBoth()); break;
			case 1 : yield return StartCoroutine(RunUser()); break;
			case 2 : yield return StartCoroutine(RunEnemy()); break;
			case 3 : yield return StartCoroutine(StopBoth()); break;
		}
	}

	/// <summary>
	/// With isRunning, living heroes start off-slot and invisible so RunUserAnimation can bring
	/// them in, and dead heroes sit on their slot, invisible. Without it, living heroes stand
	/// visible and idle on their slots. The helper is placed 10 units back on z from ally slot (1,
	/// 2) and kept invisible in both branches.
	/// </summary>
	private void SetUserInitPosition(bool isRunning)
	{
		if (isRunning)
		{
			List<cHeroInfo> heroList = BattleController.Core.UserTeam.GetHeroList();
			for (int i = 0; i < heroList.Count; i++)
			{
				cActor userActor = cActorManager.Instance.GetActor(heroList[i]);
				if (userActor != null)
				{
					if (heroList[i].IsDead)
					{
						userActor.transform.position = BattlePosition.GetPosition(heroList[i]);
						userActor.SetAlpha(0);
					}
					else
					{
						// In these two core types the user side enters from +z, the same side the
						// enemies use; elsewhere it enters from -z. With CenterDistance 5, a hero
						// starts 10 units from its slot.
						if (GlobalData.Instance.CoreType == ECoreType.TutorialBattleRaid || GlobalData.Instance.CoreType == ECoreType.GuildRaid)
						{
							userActor.transform.position = BattlePosition.GetPosition(heroList[i]) + new Vector3(0, 0, BattlePosition.CenterDistance * 2);
							userActor.SetAlpha(0);
						}
						else
						{
							userActor.transform.position = BattlePosition.GetPosition(heroList[i]) + new Vector3(0, 0, -BattlePosition.CenterDistance * 2);
							userActor.SetAlpha(0);
						}
					}
				}
			}

			if (BattleController.Core.Helper != null)
			{
				cActor helper = cActorManager.Instance.GetActor(BattleController.Core.Helper);
				if (helper != null)
				{
					Vector3 pos = BattlePosition.GetAllyPosition(1, 2);
					pos.z -= 10;
					helper.transform.position = pos;
					helper.SetAlpha(0);
				}
			}
		}
		else
		{
			List<cHeroInfo> heroList = BattleController.Core.UserTeam.GetHeroList();
			for (int i = 0; i < heroList.Count; i++)
			{
				cActor userActor = cActorManager.Instance.GetActor(heroList[i]);
				if (userActor != null)
				{
					if (heroList[i].IsDead)
					{
						userActor.transform.position = BattlePosition.GetPosition(heroList[i]);
						userActor.SetAlpha(0);
					}
					else
					{
						userActor.transform.position = BattlePosition.GetPosition(heroList[i]);
						userActor.SetBaseLookAt();
						userActor.SetAlpha(1);
						userActor.Idle(true);
					}
				}
			}
			if (BattleController.Core.Helper != null)
			{
				cActor helper = cActorManager.Instance.GetActor(BattleController.Core.Helper);
				if (helper != null)
				{
					Vector3 pos = BattlePosition.GetAllyPosition(1, 2);
					pos.z -= 10;
					helper.transform.position = pos;
					helper.SetAlpha(0);
					helper.Idle(true);
				}
			}
		}
	}

	/// <summary>
	/// When running, every enemy, dead ones included, starts 2 × CenterDistance forward on z and
	/// invisible; RunEnemyAnimation skips dead heroes, so they stay hidden.
	/// </summary>
	private void SetEnemyInitPosition(bool isRunning)
	{
		if (isRunning)
		{
			List<cHeroInfo> heroList = BattleController.Core.EnemyTeam.GetHeroList();
			for (int i = 0; i < heroList.Count; i++)
			{
				cActor userActor = cActorManager.Instance.GetActor(heroList[i]);
				if (userActor != null)
				{
					userActor.transform.position = BattlePosition.GetPosition(heroList[i]) + new Vector3(0, 0, BattlePosition.CenterDistance * 2);
					userActor.SetAlpha(0);
				}
			}
		}
		else
		{
			List<cHeroInfo> heroList = BattleController.Core.EnemyTeam.GetHeroList();
			for (int i = 0; i < heroList.Count; i++)
			{
				cActor userActor = cActorManager.Instance.GetActor(heroList[i]);
				if (userActor != null)
				{
					userActor.transform.position = BattlePosition.GetPosition(heroList[i]);
					userActor.SetBaseLookAt();
					// Dead enemies stay on their slot but are invisible.
					userActor.SetAlpha(heroList[i].IsDead ? 0 : 1);
					userActor.Idle(true);
				}
			}
		}
	}

	/// <summary>
	/// Plays a run sound for as long as a run-in lasts, then stops effect sounds.
	/// </summary>
	private IEnumerator SoundRunPlay()
	{
		ESoundManager.Instance.Play(40, false);
		yield return new WaitForSeconds(cActionBase._dTIME_START_RUN);
		ESoundManager.Instance.StopEffectSound();
	}

	/// <summary>
	/// 유저 캐릭터를 위치로 러닝시킨다.
	/// </summary>
	/// <returns></returns>
	private IEnumerator RunUserAnimation()
	{
		// Started without waiting, so the sound plays over the staggered runs.
		StartCoroutine(SoundRunPlay());
		List<cHeroInfo> heroList = BattleController.Core.UserTeam.GetHeroList();
		for (int i = 0; i < heroList.Count; i++)
		{
			cActor userActor = cActorManager.Instance.GetActor(heroList[i]);
			if (userActor == null)
				continue;
			if (heroList[i].IsDead)
				continue;

			// Tweens the actor to its formation slot over _dTIME_START_RUN. With ignoreTimeScale
			// false, a change in time scale speeds up or slows the run. Alpha fades in over 0.5
			// seconds, and Idle is booked to start when the run ends.
			TweenPosition.Begin(userActor.gameObject, cActionBase._dTIME_START_RUN, BattlePosition.GetAllyPosition(heroList[i].position.x, heroList[i].position.y, heroList[i].GetFormationType())).ignoreTimeScale = false;
			userActor.SetAlpha(1, 0.5f);
			userActor.SetBaseLookAt();
			userActor.Run();
			userActor.AnimReserv(cActionBase._dTIME_START_RUN, userActor.Idle);
			// Starts are staggered by 0.05 seconds; with five living heroes the last begins 0.2
			// seconds after the first and the loop takes 0.25 seconds.
			yield return new WaitForSeconds(0.05f);
		}
	}

	/// <summary>
	/// 적 캐릭터를 위치로 러닝시킨다.
	/// </summary>
	/// <returns></returns>
	private IEnumerator RunEnemyAnimation()
	{
		List<cHeroInfo> heroList = BattleController.Core.EnemyTeam.GetHeroList();
		for (int i = 0; i < heroList.Count; i++)
		{
			cActor enemyActor = cActorManager.Instance.GetActor(heroList[i]);
			if (enemyActor != null)
			{
				if (heroList[i].IsDead)
					continue;
				// Dead enemies are skipped, so they neither move nor fade in.
				TweenPosition.Begin(enemyActor.gameObject, cActionBase._dTIME_START_RUN, BattlePosition.GetEnemyPosition(heroList[i].position.x, heroList[i].position.y, heroList[i].GetFormationType())).ignoreTimeScale = false;
				enemyActor.SetAlpha(1, 0.5f);
				enemyActor.SetBaseLookAt();
				enemyActor.Run();
				enemyActor.AnimReserv(cActionBase._dTIME_START_RUN, enemyActor.Idle);
				yield return new WaitForSeconds(0.05f);
			}
		}
	}

	/// <summary>
	/// 유저와 적 캐릭이 러닝한다.
	/// </summary>
	/// <returns></returns>
	private IEnumerator RunBoth()
	{
		// Both sides are placed first, then enemies run, a 0.1-second pause follows, and then the
		// user side runs. The final wait lets the last staggered actor reach its slot before the
		// coroutine ends.
		SetUserInitPosition(true);
		SetEnemyInitPosition(true);

		yield return StartCoroutine(RunEnemyAnimation());
		yield return new WaitForSeconds(0.1f);
		yield return StartCoroutine(RunUserAnimation());

		yield return new WaitForSeconds(cActionBase._dTIME_START_RUN);
	}

	/// <summary>
	/// 유저 캐릭이 러닝한다.
	/// </summary>
	/// <returns></returns>
	private IEnumerator RunUser()
	{
		// Only the user side runs; enemies are already standing on their slots.
		SetUserInitPosition(true);
		SetEnemyInitPosition(false);

		yield return StartCoroutine(RunUserAnimation());

		yield return new WaitForSeconds(cActionBase._dTIME_START_RUN);
	}

	/// <summary>
	/// 적 캐릭이 러닝한다.
	/// </summary>
	/// <returns></returns>
	private IEnumerator RunEnemy()
	{
		// Only the enemy side runs; user heroes are already standing on their slots.
		SetUserInitPosition(false);
		SetEnemyInitPosition(true);

		yield return StartCoroutine(RunEnemyAnimation());

		yield return new WaitForSeconds(cActionBase._dTIME_START_RUN);
	}

	/// <summary>
	/// 유저와 적 캐릭이 그대로 서 있다.
	/// </summary>
	/// <returns></returns>
	private IEnumerator StopBoth()
	{
		SetUserInitPosition(false);
		SetEnemyInitPosition(false);

		//캐릭터가 러닝에서 서있는 상태로 바뀌는 Transition을 표현하기 위한 딜레이
		yield return new WaitForSeconds(0.1f);
	}

	public IEnumerator StageStart()
	{
		// The tutorial raid skips all three intro steps and goes straight to handing the user
		// actors to cMalManager.
		cMalManager.Instance.initBattle(CurrentCamera);
		
		if (GlobalData.Instance.CoreType != ECoreType.TutorialBattleRaid)
		{
			yield return StartCoroutine(ComboSkillAnimation());
			yield return StartCoroutine(TalentAnimation());
			yield return StartCoroutine(DispositionAnimation());
		}
		
		var heroList = BattleController.Core.UserTeam.GetHeroList();
		var actors = new List<cActor>();
		for (int i = 0; i < heroList.Count; i++)
		{
			actors.Add( cActorManager.Instance.GetActor(heroList[i]) );
		}
		cMalManager.Instance.updateHeros(actors);
	}

	/// <summary>
	/// 콤보스킬 애니매이션 연출
	/// </summary>
	private IEnumerator ComboSkillAnimation()
	{
		// Walks the game-data combo list in order. For each entry it looks for a matching passive
		// combo on each side, applies its additive, shows the effect and plays the combo UI,
		// waiting for the UI's run time before moving on. So intros play one after another, and
		// entries that neither side owns cost no time.
		cComboSkillList skillList = BattleController.Core.UserComboskillList;
		List<cComboSkill> userPassiveList = skillList.GetPassiveSkillList();
		skillList = BattleController.Core.EnemyComboskillList;
		List<cComboSkill> enemyPassiveList = skillList.GetPassiveSkillList();

		List<DataFormComboSkill> comboSkillList = GameData.Instance.mComboSkill.GetList();
		cComboSkill comboSkill = null;
		bool isShow = false;

		// Combo intros play at normal speed (step 0) with the speed locked. After the loop it is
		// unlocked and set back to the stored Speed.
		cBattleTimer.SetSpeedOnly(0);
		cBattleTimer.LockSpeed = true;

		for (int i = 0; i < comboSkillList.Count; i++)
		{
			List<cHeroInfo> user_hero_list = null;
			List<cHeroInfo> enemy_hero_list = null;
			
			isShow = false;

			// 웨이브번호가 증가할때마다 콤보스킬 추가되는 현상 방지
			if (GlobalData.Instance.WaveNo == 0)
			{
				comboSkill = GetContainComboSkill(userPassiveList, comboSkillList[i].skillInfoNo);
				if (comboSkill != null)
				{
					isShow = true;
					BattleController.Core.AddAdditiveWithComboSkill(comboSkill, false);
					ShowComboPassiveEffect(comboSkill);
					user_hero_list = comboSkill.HeroList;
				}
			}

			// Unlike the user side, enemy combos are checked on every wave.
			comboSkill = GetContainComboSkill(enemyPassiveList, comboSkillList[i].skillInfoNo);
			if (comboSkill != null)
			{
				isShow = true;
				BattleController.Core.AddAdditiveWithComboSkill(comboSkill, true);
				ShowComboPassiveEffect(comboSkill);
				enemy_hero_list = comboSkill.HeroList;
			}

			// Neither side owns this combo, so no UI is shown and no time is spent.
			if (isShow == false)
				continue;

			BattleUI.ComboSkill.gameObject.SetActive(true);
			this.BattleUI.ComboSkill.SetData(user_hero_list, enemy_hero_list, comboSkillList[i]);
			// Run returns how long the UI takes; the coroutine waits that long before hiding the
			// panel and moving to the next combo.
			float time = this.BattleUI.ComboSkill.Run();

			yield return new WaitForSeconds(time);
			this.BattleUI.ComboSkill.gameObject.SetActive(false);
		}
		
		// The wave effect shows only after all combo intros have finished.
		if( BattleUI.BattleInfo != null )
		{
			BattleUI.BattleInfo.ShowWaveEffect();
		}

		cBattleTimer.LockSpeed = false;
		cBattleTimer.SetSpeedOnly(cBattleTimer.Speed);

		yield return 0;
	}

	/// <summary>
	/// Linear search that returns the first combo whose info number matches, or null when none do.
	/// </summary>
	private cComboSkill GetContainComboSkill(List<cComboSkill> comboSkillList, int comboSkillInfoNo)
	{
		for (int i = 0; i < comboSkillList.Count; i++)
		{
			if (comboSkillList[i].ComboSkillInfoNo == comboSkillInfoNo)
				return comboSkillList[i];
		}
		return null;
	}

	/// <summary>
	/// 콤보 스킬 발동 시 이펙트가 보여진다.
	/// </summary>
	/// <param name="comboSkill"></param>
	private void ShowComboPassiveEffect(cComboSkill comboSkill)
	{
		// Attaches one pooled effect to the FreezeBottom of each hero in the combo, zeroed in
		// position and rotation.
		GameObject go = null;
		cActorManager actorManager = cActorManager.Instance;
		for (int i = 0; i < comboSkill.HeroList.Count; i++)
		{
			cHeroInfo hero = comboSkill.HeroList[i];
			cActor actor = actorManager.GetActor(hero);
			go = cObjectPoolManager.GetEffectObject(comboSkill.ComboAnimatorName, -1, true);
			go.transform.parent = actor.FreezeBottom;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.SetActive(true);
		}
	}

	/// <summary>
	/// 재능 발동 애니매이션
	/// </summary>
	private IEnumerator TalentAnimation()
	{
		yield return 0;
	}

	/// <summary>
	/// 커맨더 연출 애니매이션
	/// </summary>
	private IEnumerator DispositionAnimation()
	{
		yield return 0;
	}

	/// <summary>
	/// 보상 아이템을 만든다.
	/// </summary>
	public void MakeRewardItem(cHeroInfo hero, cBattleReward reward)
	{
		// Any exception inside is swallowed: the reward then gets no drop animation, and the
		// object is missing from mRewardObjectList if the failure happens before the Add.
		try
		{
			cActor actor = cActorManager.Instance.GetActor(hero);
			GameObject go = cObjectPoolManager.Instance.Get(reward.IsPremium ? "reward_premium" : "reward_normal");
			cGetRewardAnimation anim = go.AddComponent<cGetRewardAnimation>();
			// The drop starts at the actor's FreezeBip height and lands at the height of the
			// battle position.
			anim.Drop(actor.FreezeBip.transform.position.y, BattlePosition.transform.position.y);
			// Parented to the current map, so HideObject's deactivation of the map hides the drops
			// as well.
			go.transform.parent = BattleMapManager.CurrentMap.transform;
			go.transform.position = actor.ActorObject.transform.position;
			go.SetActive(true);
			cEffectManager.SetEffectScale(go);
			this.mRewardObjectList.Add(go);
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Only forgets the tracked objects; they are neither destroyed nor returned to the pool here.
	/// </summary>
	public void ClearRewardObjectList()
	{
		this.mRewardObjectList.Clear();
	}

	/// <summary>
	/// 보상을 획득하는 연출이 나온다.
	/// </summary>
	public void GetRewardObject()
	{
		// Starts the collect animation on each tracked reward, skipping entries that Unity reports
		// as destroyed, and adds the animation component if it is missing. The reward UI is
		// refreshed afterward.
		for (int i = 0; i < this.mRewardObjectList.Count; i++)
		{
			if( mRewardObjectList[i] == null )
			{
				continue;
			}
			cGetRewardAnimation anim = mRewardObjectList[i].GetComponent<cGetRewardAnimation>();
			if (anim == null)
			{
				anim = mRewardObjectList[i].AddComponent<cGetRewardAnimation>();
			}
			anim.Run();
		}

		BattleUI.UpdateReward();
	}

	/// <summary>
	/// 색깔 카메라를 출력한다.
	/// </summary>
	public void CameraColor()
	{
		// iTween calls CameraColorUpdate by name with values from 1 down to 0 over 0.5 seconds, so
		// the background fades from white to black; a value of 0.5 gives mid grey.
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.5f, "onupdate", "CameraColorUpdate"));
	}

	private void CameraColorUpdate(float a)
	{
		BattleCamera.backgroundColor = new Color(a, a, a, 1);
	}

	public void SetFormation(cTeamInfo team, float time, bool isUserTeam)
	{

	}

	/// <summary>
	/// 분노를 할때 해당 캐릭터에 들러붙는 오브젝트를 생성
	/// </summary>
	public void MakeFuryObject(cHeroInfo hero, cFuryObjectData data)
	{
		// Takes a pooled fury object, places it in world space at the hero's FreezeBip, and reuses
		// or adds a cFuryObjectAction that receives this view and the data before it runs.
		GameObject go = cObjectPoolManager.Instance.Get("FuryObject", -1, this.gameObject);
		go.layer = LayerMask.NameToLayer("Default");
		go.transform.parent = null;
		go.transform.rotation = Quaternion.identity;
		cActor actor = cActorManager.Instance.GetActor(hero);
		go.transform.position = actor.FreezeBip.position;
		go.SetActive(true);
		cEffectManager.SetEffectScale(go);
		cFuryObjectAction action = go.GetComponent<cFuryObjectAction>();
		if (action == null)
		{
			action = go.AddComponent<cFuryObjectAction>();
		}
		action.SetData(this, data);
		action.Run();
	}
	
	/// <summary>
	/// Additive Text 등록을 한다
	/// </summary>
	public void ShowAdditiveAddText(cHeroInfo hero, cAdditiveBase additive)
	{
		/**
		 * 죽으면 텍스트 생성 안함
		 */
		if ((additive is cAdditiveDead) == false)
			if (hero.IsDead == true)
				return;
		
		// Gates in order: a dead hero gets no text unless the additive is a cAdditiveDead, an
		// additive whose show_text is 0 never shows text, and an additive already shown for this
		// hero this frame is skipped.
		DataFormAdditiveInfo AdditiveInfo = additive.AdditiveInfoForm;
		if (AdditiveInfo.show_text == 0)
			return;
		
		// If the same additive lands on a hero twice in one frame, only one text appears; in the
		// next frame it can show again.
		if (IsContainAdditiveText(hero, additive.AdditiveNo) == true)
			return;

		cUIAdditiveUI ui = cUIAdditiveUI.Make();
		ui.SetData(hero, additive);
		ui.Run();
		AddAdditiveText(hero, additive.AdditiveNo);
	}

	/// <summary>
	/// 궁극기 발동 시 화면을 어둡게 하고 커맨더와 타겟만 나오게 한다.
	/// </summary>
	public void HideObject(cHeroInfo[] commanders, List<cHeroInfo> targets, Color background_color)
	{
		// Moves the map into the battle-camera layer, switches BattleCamera to a solid background,
		// hides the particles and the map, then hides every actor and shows only commanders,
		// targets and the targets' defenders. Calls must alternate with ShowObject: a second
		// HideObject before ShowObject would store SolidColor as the flag to restore.
		SetBattleCameraLayer(true);

		mPrevCameraFlag = this.BattleCamera.clearFlags;
		this.BattleCamera.clearFlags = CameraClearFlags.SolidColor;
		this.BattleCamera.backgroundColor = background_color;
		if (this.EffectBack != null)
			this.EffectBack.backgroundColor = background_color;
		
		GameObject go = null;

		// FindWithTag returns a single active object, so at most one tagged particle root is
		// hidden here.
		go = GameObject.FindWithTag("BattleParticles");
		if (go != null)
		{
			go.SetActive(false);
			this.mHideObjectList.Add(go);
		}
		go = this.BattleMapManager.CurrentMap;
		if (go != null)
		{
			go.SetActive(false);
			this.mHideObjectList.Add(go);
		}

		// The skill floor is shown unless any commander's hero data has skill2_floor set to 1.
		bool show = true;
		for (int i = 0; i < commanders.Length; i++)
		{
			if (commanders[i].hero_data.skill2_floor == 1)
			{
				show = false;
				break;
			}
		}
		ShowSkillFloor(show);

		cActor actor;
		if (this.BattleController != null)
		{
			List<cHeroInfo> heroList = null;
			heroList = this.BattleController.Core.EnemyTeam.GetHeroList();
			for (int i = 0; i < heroList.Count; i++)
			{
				actor = cActorManager.Instance.GetActor(heroList[i]);
				// Every actor on both teams is disabled first, so an actor that also appears among
				// the commanders or targets ends up enabled by the loops below.
				actor.SetEnable(false, false);
			}
			heroList = this.BattleController.Core.UserTeam.GetHeroList();
			for (int i = 0; i < heroList.Count; i++)
			{
				actor = cActorManager.Instance.GetActor(heroList[i]);
				actor.SetEnable(false, false);
			}
		}
		for (int i = 0; i < commanders.Length; i++)
		{
			actor = cActorManager.Instance.GetActor(commanders[i]);
			actor.SetEnable(true, true);
		}
		for (int i = 0; i < targets.Count; i++)
		{
			actor = cActorManager.Instance.GetActor(targets[i]);
			actor.SetEnable(true, true);
			// A target's defender is shown too, so the defending hero stays visible during the
			// skill.
			if (targets[i].DefencedHero != null)
			{
				actor = cActorManager.Instance.GetActor(targets[i].DefencedHero);
				actor.SetEnable(true, true);
			}
		}

		cBattleCoreBase bcb = null;
		if (this.BattleController != null)
			bcb = this.BattleController.Core;
		// Team formation effects are hidden as well, each guarded against a missing core, team or
		// effect.
		if (bcb != null && bcb.UserTeam != null && bcb.UserTeam.FormationEffect != null)
			bcb.UserTeam.FormationEffect.SetActive(false);
		if (bcb != null && bcb.EnemyTeam != null && bcb.EnemyTeam.FormationEffect != null)
			bcb.EnemyTeam.FormationEffect.SetActive(false);

		if (this.BattleUI != null && this.BattleUI.MissionManager != null)
			this.BattleUI.MissionManager.HideObject();
	}

	/// <summary>
	/// Undoes HideObject: puts the map back in the Default layer, restores the saved clear flag,
	/// and turns every hidden object back on. It then enables every actor on both teams, whatever
	/// their state before HideObject, and hides the skill floor.
	/// </summary>
	public void ShowObject()
	{
		SetBattleCameraLayer(false);

		this.BattleCamera.clearFlags = mPrevCameraFlag;
		for (int i = 0; i < mHideObjectList.Count; i++)
		{
			mHideObjectList[i].SetActive(true);
		}
		this.mHideObjectList.Clear();

		if (this.BattleController != null)
		{
			List<cHeroInfo> heroList = null;
			heroList = this.BattleController.Core.EnemyTeam.GetHeroList();
			for (int i = 0; i < heroList.Count; i++)
			{
				cActor actor = cActorManager.Instance.GetActor(heroList[i]);
				actor.SetEnable(true, true);
			}
			heroList = this.BattleController.Core.UserTeam.GetHeroList();
			for (int i = 0; i < heroList.Count; i++)
			{
				cActor actor = cActorManager.Instance.GetActor(heroList[i]);
				actor.SetEnable(true, true);
			}
		}
		this.ShowSkillFloor(false);

		cBattleCoreBase bcb = null;
		if (this.BattleController != null)
			bcb = this.BattleController.Core;
		if (bcb != null && bcb.UserTeam != null && bcb.UserTeam.FormationEffect != null)
			bcb.UserTeam.FormationEffect.SetActive(true);
		if (bcb != null && bcb.EnemyTeam != null && bcb.EnemyTeam.FormationEffect != null)
			bcb.EnemyTeam.FormationEffect.SetActive(true);

		if (this.BattleUI != null && this.BattleUI.MissionManager != null)
			this.BattleUI.MissionManager.ShowObject();
	}

	/// <summary>
	/// 해당 코드의 배틀 포지션을 만든다.
	/// </summary>
	public void MakeBattlePosition(string position_name)
	{
		GameObject go = null;
		// Names containing "boss" in any letter case fall back to position/boss_global, others to
		// position/stage_global. The first try keeps the original casing, so "Stage_Boss_01" is
		// tried as position/Stage_Boss_01 before the fallback.
		bool is_boss_battle = position_name.ToLower().Contains("boss");
		if( is_boss_battle == true )
		{
			AssetBundleOperation asset = AssetBundleManager.Instance.GetAssetBundleOperation("battle");
			string resource_path = "position/" + position_name;
			go = asset.LoadAssetBundle<GameObject>(resource_path);
			if( go == null )
			{
				resource_path = "position/boss_global";
				go = asset.LoadAssetBundle<GameObject>(resource_path);
			}
		}
		else
		{
			AssetBundleOperation asset = AssetBundleManager.Instance.GetAssetBundleOperation("battle");
			string resource_path = "position/" + position_name;
			go = asset.LoadAssetBundle<GameObject>(resource_path);
			if( go == null )
			{
				resource_path = "position/stage_global";
				go = asset.LoadAssetBundle<GameObject>(resource_path);
			}
		}

		// The previous position object is destroyed before the new one is instantiated.
		if (BattlePosition != null)
			UnityEngine.Object.DestroyImmediate(BattlePosition.gameObject);
		if (go == null)
			return;

		GameObject position_obj = UnityEngine.Object.Instantiate(go) as GameObject;
		if (position_obj == null)
			return;
		// The instance is renamed and its cBattlePosition becomes the source of positions for
		// actors, the camera and the skill floor.
		position_obj.name = "BattlePosition";
		BattlePosition = position_obj.GetComponent<cBattlePosition>();
	}

	/// <summary>
	/// 해당 맵이름과 코드에 맞는 카메라를 생성한다.
	/// </summary>
	public void MakeBattleCamera(string map_name, int info_no)
	{
		// The boss number comes from the hero data's ReferenceHeroInfoNo when that data exists,
		// otherwise from info_no itself. Non-boss maps, or a negative boss number, use
		// camera/stage_global; bosses try camera/boss_<number> and then camera/boss_global. For
		// example, a reference number of 3000 loads camera/boss_3000.
		DataFormHero dfh = cDataUtil.GetDataFormHero(info_no);
		int boss_no = info_no;
		if (dfh != null)
		{
			boss_no = dfh.ReferenceHeroInfoNo;
		}
		GameObject go = null;
		bool is_boss = map_name.ToLower().Contains("boss");
		if (is_boss == false || boss_no < 0)
		{
			AssetBundleOperation asset = AssetBundleManager.Instance.GetAssetBundleOperation("battle");
			string resource_path = "camera/stage_global";
			go = asset.LoadAssetBundle<GameObject>(resource_path);
		}
		else
		{
			AssetBundleOperation asset = AssetBundleManager.Instance.GetAssetBundleOperation("battle");
			string resource_path = "camera/boss_" + boss_no;
			go = asset.LoadAssetBundle<GameObject>(resource_path);
			if (go == null)
			{
				resource_path = "camera/boss_global";
				go = asset.LoadAssetBundle<GameObject>(resource_path);
			}
		}

		// Destroying the old parent also destroys the previous camera under it.
		if (this.BattleCameraParent != null)
			GameObject.DestroyImmediate(this.BattleCameraParent);

		this.BattleCameraParent = new GameObject("BattleCameraParent");
		this.BattleCameraParent.tag = "BattleCameraParent";
		this.BattleCameraParent.transform.position = Vector3.zero;
		this.BattleCameraParent.transform.rotation = Quaternion.identity;
		this.BattleCameraParent.transform.localScale = Vector3.one;

		//--Camera Shake Add
		BattleCameraParent.AddComponent<cBattleCameraShake>();

		GameObject camera_obj = UnityEngine.Object.Instantiate(go) as GameObject;
		camera_obj.name = "BattleCamera";
		camera_obj.transform.parent = this.BattleCameraParent.transform;
		camera_obj.SetActive(true);
		// The camera pose and FOV come from BattlePosition, so MakeBattlePosition must have run
		// first.
		camera_obj.transform.position = BattlePosition.BaseCameraPosition;
		camera_obj.transform.eulerAngles = BattlePosition.BaseCameraRotate;
		camera_obj.transform.localScale = Vector3.one;
		camera_obj.GetComponent<Camera>().fieldOfView = BattlePosition.BaseCameraFOV;
		BattleCamera = camera_obj.GetComponent<Camera>();

		// Boss maps whose name contains "fire" get a far clip of 1000; every other map gets 500.
		if (is_boss == true && map_name != null && map_name.Contains("fire") == true)
		{
			BattleCamera.farClipPlane = 1000;
		}
		else
		{
			BattleCamera.farClipPlane = 500;
		}
		BattleCamera.depth = 0;
		// BattleCamera renders only the BattleBackground layer; SetBattleCameraLayer(true) moves
		// the map and its particles into that layer.
		BattleCamera.cullingMask = 1 << LayerMask.NameToLayer("BattleBackground");
		cBattleView.CurrentCamera = this.BattleCamera;

		BattleCamera.backgroundColor = GameData.Instance.mBattleSkybox.getSkyBoxColor(map_name);

		// Any previous focus layer manager is destroyed before a new one is instantiated and tied
		// to the new camera.
		if (mFocusLayerManager != null)
		{
			GameObject.DestroyImmediate(mFocusLayerManager);
			mFocusLayerManager = null;
		}
		GameObject FocusLayerManager = LocalDefine.ResourceLoad("FocusLayerParent");
		GameObject focus_layer_obj = UnityEngine.Object.Instantiate(FocusLayerManager) as GameObject;
		mFocusLayerManager = focus_layer_obj.GetComponent<cBattleFocusLayerManager>();
		mFocusLayerManager.SetBaseCamera(this.BattleCamera.gameObject);

		MakeEffectFrontBackCamera();
		UICamera.CameraSort();
	
		// Captured only after the new camera exists, so ShowObject restores this camera's own
		// flag.
		InitClearFlag();

		// Only non-boss maps build a skill floor here.
		if (is_boss == false)
			MakeSkillFloor();

		// The animation manager loads by boss number on boss maps and by -1 otherwise.
		AnimationManager.Load(is_boss ? boss_no : -1);
	
		// The camera rig starts unfocused, with the map and particles in the Default layer.
		SetFocusLayer(false);
	}

	/// <summary>
	/// Rebuilds the front and back effect cameras, destroying any earlier parent object first, so
	/// repeated calls leave one pair.
	/// </summary>
	public void MakeEffectFrontBackCamera()
	{
		if (this.EffectFrontParent != null)
		{
			GameObject.DestroyImmediate(this.EffectFrontParent);
			this.EffectFrontParent = null;
		}
		this.EffectFrontParent = new GameObject("EffectFrontParent");

		GameObject camera_prefab = LocalDefine.ResourceLoad("BattleEffectCameraFront");
		GameObject front_camera_obj = UnityEngine.Object.Instantiate(camera_prefab) as GameObject;
		this.EffectFront = front_camera_obj.GetComponent<Camera>();
		this.EffectFront.transform.parent = this.EffectFrontParent.transform;

		if (this.EffectBackParent != null)
		{
			GameObject.DestroyImmediate(this.EffectBackParent);
			this.EffectBackParent = null;
		}
		this.EffectBackParent = new GameObject("EffectBackParent");

		camera_prefab = LocalDefine.ResourceLoad("BattleEffectCameraBack");
		GameObject back_camera_obj = UnityEngine.Object.Instantiate(camera_prefab) as GameObject;
		this.EffectBack = back_camera_obj.GetComponent<Camera>();
		this.EffectBack.transform.parent = this.EffectBackParent.transform;
	}

	public void SetFocusLayer(bool is_set)
	{
		// Before MakeBattleCamera has built a manager this returns early, and the map layer is
		// left unchanged as well.
		if (mFocusLayerManager == null)
			return;

		mFocusLayerManager.SetFocusLayer(is_set);
		SetBattleCameraLayer(is_set);
	}

	public void SetBattleCameraLayer(bool tf)
	{
		// NGUITools.SetLayer applies the layer to the map object and its children.
		string battle_layer_name = tf ? "BattleBackground" : "Default";
		if (BattleMapManager.CurrentMap != null)
			NGUITools.SetLayer(BattleMapManager.CurrentMap, LayerMask.NameToLayer(battle_layer_name));
		if (BattleMapManager.MapParticles != null)
			NGUITools.SetLayer(BattleMapManager.MapParticles, LayerMask.NameToLayer(battle_layer_name));
	}

	/// <summary>
	/// Shifts the culling mask right by each named layer's index and tests the lowest bit. For
	/// example, the built-in Water layer is index 4, so a mask of 16 (bit 4 set) returns true.
	/// </summary>
	private bool IsLayer(int culling_mask)
	{
		string[] layer = new string[] { "StoryBox", "Water", "StoryHero", "Tuto", "BattleUI", "BattleUIEffect", "Fader" };
		for (int i = 0; i < layer.Length; i++)
		{
			if (((culling_mask >> LayerMask.NameToLayer(layer[i])) & 1) == 1)
				return true;
		}
		return false;
	}

	public void SetGrayscaleCamera(bool is_set)
	{
	}

	public void ShowAimEffect(cHeroInfo attacker, List<cHeroInfo> hero_list)
	{
		// An empty list does nothing.
		if (hero_list.Count <= 0)
			return;
		// Hostility is decided once, from the first target: the "target" marker when attacker and
		// target are on different sides, otherwise "target_me".
		bool hostility = attacker.IsEnemy != hero_list[0].IsEnemy;
		for (int i = 0; i < hero_list.Count; i++)
		{
			cHeroInfo h = hero_list[i];
			if (h == null)
				continue;
			cActor actor = cActorManager.Instance.GetActor(h);
			if (actor == null)
				continue;
			// An actor's earlier aim marker is returned to its pool before the new one replaces
			// it, so each actor carries at most one.
			if (actor.AimEffect != null)
			{
				actor.AimEffect.GetComponent<cPoolObject>().Complete();
				actor.AimEffect = null;
			}
			GameObject go = cObjectPoolManager.Instance.Get(hostility ? "target" : "target_me");
			actor.AimEffect = go;
			actor.AimEffect.SetActive(true);
			Transform t = actor.AimEffect.transform;
			t.parent = actor.FreezeBottom;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			cEffectManager.SetEffectScale(actor.AimEffect);
		}
	}

	/// <summary>
	/// Returns each listed actor's aim marker to the pool and clears the reference; nulls and
	/// actors without a marker are skipped.
	/// </summary>
	public void RemoveAimEffect(List<cHeroInfo> hero_list)
	{
		for (int i = 0; i < hero_list.Count; i++)
		{
			cHeroInfo h = hero_list[i];
			if (h == null)
				continue;
			cActor actor = cActorManager.Instance.GetActor(h);
			if (actor == null)
				continue;
			if (actor.AimEffect == null)
				continue;
			cPoolObject po = actor.AimEffect.GetComponent<cPoolObject>();
			po.Complete();
			actor.AimEffect = null;
		}
	}

	/// <summary>
	/// Hides and detaches the focus marker but keeps it for reuse; the aggro bonus is removed
	/// separately, in RemoveFocusEffect.
	/// </summary>
	public void InitFocusActor()
	{
		mFocusActor = null;
		if (mFocusEffect != null)
		{
			mFocusEffect.transform.parent = null;
			mFocusEffect.SetActive(false);
		}
	}
	/// <summary>
	/// Acts only when the given actor is the current focus, removing its aggro bonus and then
	/// clearing the selection.
	/// </summary>
	public void RemoveFocusActor(cActor actor)
	{
		if (mFocusEffect == null)
			return;
		if (mFocusActor != actor)
			return;
		RemoveFocusEffect();
		InitFocusActor();
	}
	/// <summary>
	/// Subtracts select_aggro_value from the AGGRO cell at the focused hero's grid position for
	/// every hero on the opposing team. This mirrors the addition in SetFocusActor: with a constant
	/// of 100, a cell at 50 holds 150 while focused and returns to 50 here.
	/// </summary>
	private void RemoveFocusEffect()
	{
		if (mFocusActor != null)
		{
			if (mFocusActor.HeroInfo != null)
			{
				cBattleCoreBase bc = mFocusActor.HeroInfo.Core;
				if (bc != null)
				{
					Point2D pos = mFocusActor.HeroInfo.position;
					// A focused enemy changes the aggro of the user team's heroes, and a focused
					// user hero changes the enemy team's.
					cTeamInfo team = mFocusActor.HeroInfo.IsEnemy ? bc.UserTeam : bc.EnemyTeam;
					var heroList = team.GetHeroList();
					for (int i = 0; i < heroList.Count; i++)
					{
						heroList[i].status.CustomStatus.AGGRO[pos.x, pos.y] -= cDataUtil.GetConstant("select_aggro_value");
					}
				}
			}
		}
	}

	public void SetFocusActor(cActor actor)
	{
		if (this.mFocusEffect == null)
		{
			mFocusEffect = cObjectPoolManager.Instance.Get("target_select");
		}
		// The old bonus is always removed first, so switching targets never stacks two bonuses.
		this.RemoveFocusEffect();
		// Picking the actor that is already focused works as a toggle and clears the focus.
		if (mFocusActor == actor)
		{
			InitFocusActor();
		}
		else
		{
			this.mFocusActor = actor;
			if (this.mFocusActor != null)
			{
				if (this.mFocusActor.HeroInfo != null)
				{
					cBattleCoreBase bc = this.mFocusActor.HeroInfo.Core;
					if (bc != null)
					{
						Point2D pos = this.mFocusActor.HeroInfo.position;
						cTeamInfo team = this.mFocusActor.HeroInfo.IsEnemy ? bc.UserTeam : bc.EnemyTeam;
						var heroList = team.GetHeroList();
						for (int i = 0; i < heroList.Count; i++)
						{
							heroList[i].status.CustomStatus.AGGRO[pos.x, pos.y] += cDataUtil.GetConstant("select_aggro_value");
						}
					}
				}
			}
			// The marker is attached to the actor's FreezeBottom, so the actor must be non-null
			// here.
			this.mFocusEffect.transform.parent = actor.FreezeBottom;
			this.mFocusEffect.transform.localPosition = Vector3.zero;
			this.mFocusEffect.transform.localRotation = Quaternion.identity;
			this.mFocusEffect.transform.localScale = Vector3.one;
			// Turning the marker off and on again makes Unity run its OnDisable and OnEnable,
			// restarting it even when it was already active.
			this.mFocusEffect.SetActive(false);
			this.mFocusEffect.SetActive(true);
			cEffectManager.SetEffectScale(this.mFocusEffect);

			//--텍스트 연출
			cUIAdditiveUI ui = cUIAdditiveUI.Make();
			ui.SetData(actor.HeroInfo, DataString.Get("UI_TEXT_ENEMY_FOCUS"), 4);
			ui.SetFirstPos(90);
			ui.SetAddPos(100);
			ui.SetScale(1);
			ui.SetRemainTime(0.4f);
			ui.SetDuplicateCheck(false);
			ui.Run();
		}
	}

	/// <summary>
	/// 흡혈 힐 HUD의 상태
	/// </summary>
	public void AddAbsorbeHeal(cHeroInfo hero, long heal)
	{
		// Heals for the same hero within a frame add up: 120 then 80 becomes a single HUD of 200
		// in LateUpdate.
		if (mAbsorbeHealDict.ContainsKey(hero))
		{
			mAbsorbeHealDict[hero] += heal;
		}
		else
		{
			mAbsorbeHealDict.Add(hero, heal);
		}
	}

	/// <summary>
	/// Additive Text 목록에 추가
	/// </summary>
	/// <param name="additive_no"></param>
	public void AddAdditiveText(cHeroInfo hero, int additive_no)
	{
		// The early return matters, because Dictionary.Add throws on a key that is already
		// present.
		if (IsContainAdditiveText(hero, additive_no) == true)
			return;
		Dictionary<int, bool> AdditiveDictionary = null;
		if (mAdditiveTextDict.ContainsKey(hero) == true)
		{
			AdditiveDictionary = mAdditiveTextDict[hero];
		}
		else
		{
			AdditiveDictionary = new Dictionary<int, bool>();
			mAdditiveTextDict.Add(hero, AdditiveDictionary);	
		}
		AdditiveDictionary.Add(additive_no, true);
	}

	/// <summary>
	/// Additive Text 목록에 포함 되어 있는지 확인
	/// </summary>
	public bool IsContainAdditiveText(cHeroInfo hero, int additive_no)
	{
		// Returns false for a hero with no entry yet.
		Dictionary<int, bool> AdditiveDictionary = null;
		if (mAdditiveTextDict.ContainsKey(hero) == false)
		{
			return false;
		}
		AdditiveDictionary = mAdditiveTextDict[hero];
		return AdditiveDictionary.ContainsKey(additive_no);
	}
}

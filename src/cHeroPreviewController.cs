/*
 * Runs the hero preview scene: it loads a random stage map additively, spawns the hero from
 * cHeroDetail.mHero against an enemy built from the same hero data, and lets the player replay its
 * normal attack, critical attack and two skills. Start begins LoadMap; ieLoadMap builds the map,
 * positions and camera on the shared cBattleView while reporting progress, and its callback
 * LoadMapComplete creates the heroes, pools HUD prefabs, fills the skill boxes and tooltips, then
 * unlocks the screen. DoSkill and MovieRecordDoSkill wrap the chosen attack in a
 * cBattleCommandHeroPreview between the user hero and the first enemy, with IsEnemyAttack swapping
 * attacker and target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cHeroPreviewController : SceneManager{

	public cBattleView View;
	public cUIHeroPreviewUI UI;

	private cHeroInfo mUserHeroInfo;
	/// <summary>
	/// Enemy heroes in creation order; skill playback uses the first entry, which CreateEnemy adds
	/// during loading.
	/// </summary>
	private List<cHeroInfo> m_listEnemyHeroInfo = new List<cHeroInfo>();
	
	public cActor UserActor;
	
	public Camera HudUICamera;
	
	/// <summary>
	/// When true, the first enemy attacks the user hero instead of the reverse.
	/// </summary>
	private bool mIsEnemyAttack;

	public GameObject MenuParent;
	public GameObject SkillParent;

	/// <summary>
	/// Set while MovieRecordDoSkill runs so that key presses are ignored until the playback ends.
	/// </summary>
	private bool mIsPlayingSkill;

	public List<cHeroInfo> ListEnemyHeroInfo
	{
		get{ return m_listEnemyHeroInfo; }
	}

	public bool IsEnemyAttack {
		get {
			return mIsEnemyAttack;
		}
		set {
			mIsEnemyAttack = value;
		}
	}

	/// <summary>
	/// Clears the scene-wide flags and the global battle controller reference that this scene had
	/// in use.
	/// </summary>
	void OnDestroy(){
		NGUIDebug.debugRaycast = false;
		GameInfo.isBattleScene = false;

		GlobalData.Instance.BattleController = null;
	}


	public override void Awake(){
		base.Awake();

		cUIBattleMain.stHudUICamera = HudUICamera;
	}

	
	// Use this for initialization
	public override void Start()
	{
		base.Start();
		
		PopupBase.DestroyAllPopup();

		// Random.Range excludes its upper bound, so one of the seven entries is picked; for
		// example, 18 loads the scene "Stage18".
		int[] mapNames = new int[]{10, 15, 18, 20, 30, 32, 25};
		int mapName = mapNames[Random.Range(0, mapNames.Length)];
		string dungeonGlobalMapName = "Stage" + mapName;

		LoadMap(dungeonGlobalMapName);
	}


	/// <summary>
	/// Hides the menu and skill UI roots, each only if it is assigned.
	/// </summary>
	void SetMovieRecordUI()
	{
		if (MenuParent != null)
		{
			MenuParent.SetActive(false);
		}

		if (SkillParent != null)
		{
			SkillParent.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Number keys 1 to 4 play Normal, Critical, Skill2 and Skill1 in that order, since key 3
	/// passes index 3 and key 4 passes index 2.
	/// </summary>
	void UpdateMovieRecord()
	{
		if (mIsPlayingSkill)
			return;

		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			StartCoroutine(MovieRecordDoSkill(0));
		}
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			StartCoroutine(MovieRecordDoSkill(1));
		}
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			StartCoroutine(MovieRecordDoSkill(3));
		}
		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
			StartCoroutine(MovieRecordDoSkill(2));
		}
	}

	void LateUpdate()
	{
		cBattleTimer.LateUpdate();
	}

	public void Unload() {
	}

	protected void LoadMap(string mapName){
		// LoadMapComplete runs only after ieLoadMap has finished its last step.
		StartCoroutine(CoroutineManager.CoroutineWithCallback(this, ieLoadMap(mapName), delegate(){
			LoadMapComplete();
		}));
	}

	private IEnumerator ieLoadMap(string mapName){
		// The additive load keeps this scene's objects alive alongside the stage map.
		AsyncOperation op			= UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(mapName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		
		while (!op.isDone) {
			// The view receives 0.4 times the load progress, for example 0.36 at progress 0.9.
			View.updateLoadingProgress(0.4f * op.progress);
			yield return 0;
		}

		yield return new WaitForFixedUpdate();

		yield return 0;
		View.updateLoadingProgress(0.1f);

		// The map and its background particles are moved to the Default layer; if either tag is
		// absent, that object is skipped here and stored as null in the map manager.
		GameObject current_map    = GameObject.FindWithTag("BattleMap");
		if (current_map != null) NGUITools.SetLayer(current_map, LayerMask.NameToLayer("Default"));

		GameObject background_particles = GameObject.FindWithTag("BattleParticles");
		if (background_particles != null) NGUITools.SetLayer(background_particles, LayerMask.NameToLayer("Default"));

		View.BattleMapManager				    = new cBattleMapManager(null);
		View.BattleMapManager.CurrentMap        = current_map;
		View.BattleMapManager.MapParticles      = background_particles;

		GameObject bossmap = GameObject.FindWithTag("BossMap");
		View.BattleMapManager.BossMap			= bossmap;
		
		View.MapName							= mapName;
		// Battle positions and the camera are built from the map name, so they follow whichever
		// stage Start picked.
		View.MakeBattlePosition(mapName);
		
		View.MakeBattleCamera(mapName, -1);		// Start Battle이므로 -1
		updateCamera();

		// Each yield return 0 spreads the remaining setup over separate frames between progress
		// updates.
		yield return 0;
		View.updateLoadingProgress(0.2f);
		
		View.InitClearFlag();

		yield return 0;
		View.updateLoadingProgress(0.1f);

		View.MakeSkillFloor();
		View.updateLoadingProgress(0.3f);
		
		yield return 0;
	}

	private void updateCamera() {
	}

	/// <summary>
	/// Heroes are made here because they need the positions ieLoadMap built, and the screen lock is
	/// released only after all UI setup.
	/// </summary>
	private void LoadMapComplete() {
		MakeHeros();
		_LoadHudUI();
		UI.MakeSkillBox();
		UI.SetToolTip();

		if (View != null) {
			View.endLoadingProgress();
		}

		ScreenLock.Instance.UnLock();
	}



	/// <summary>
	/// Nothing is spawned if no hero was chosen in cHeroDetail. The user hero gets its skills from
	/// game data and is placed at grid (1, 1); its effects are pooled before and after CreateEnemy
	/// spawns the opponent.
	/// </summary>
	private void MakeHeros() {
		cActorManager actor_manager = cActorManager.Instance;

		cHeroInfo user_hero = cHeroDetail.mHero;
		if (user_hero == null) return;

		mUserHeroInfo = user_hero;

		user_hero.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(user_hero.hero_info_no));

		user_hero.IsEnemy = false;

		user_hero.position = new Point2D(1, 1);

		actor_manager.LoadActorImmediately(user_hero.hero_data, user_hero.BossType, user_hero.CostumeInfo.costume_info_no);
		var actor = actor_manager.MakeActor(user_hero.hero_data, user_hero.BossType, user_hero.CostumeInfo.costume_info_no, true);
		actor.SetBattleView(View);
		actor.SetActorInfo(user_hero);

		actor.SetBasePosition();
		actor.SetBaseLookAt();
		actor.MakeUI();
		actor.SetHeroBattleShader();

		actor_manager.SetUserActor(user_hero.position.x, user_hero.position.y, actor);
		
		UserActor = actor;

		_LoadHeroEffect(user_hero);

		CreateEnemy(false);

		_LoadHeroEffect(user_hero);
	}

	/// <summary>
	/// True when an existing enemy's grid position converts to sequence nIndex; CreateEnemy uses
	/// this to skip occupied slots.
	/// </summary>
	bool IsHaveHeroIndex(int nIndex)
	{
		for (int i = 0; i < m_listEnemyHeroInfo.Count; i++)
		{
			cHeroInfo hero_info = m_listEnemyHeroInfo[i];
			if (nIndex == LocalDefine.GetHeroPositionBySequence(hero_info.position.x, hero_info.position.y))
				return true;
		}

		return false;
	}

	/// <summary>
	/// bMax false spawns one enemy at grid (1, 1); true tries sequences 0 to 4 and places each as
	/// column PositionIndex[i] % 3, row PositionIndex[i] / 3, so an entry of 5 gives (2, 1). Each
	/// enemy is a new cHeroInfo from the user hero's own data, so the hero faces a copy of itself.
	/// </summary>
	void CreateEnemy(bool bMax)
	{
		cActorManager actor_manager = cActorManager.Instance;
		int[] index = LocalDefine.PositionIndex;
		int nEnemyNumber = 1;
		if (bMax)
			nEnemyNumber = 5;
	
		for (int i = 0; i < nEnemyNumber; i++)
		{
			if( IsHaveHeroIndex(i) )
				continue;

			cHeroInfo enemy_info = new cHeroInfo(-1, cDataUtil.GetDataFormHero(mUserHeroInfo.hero_info_no));
			enemy_info.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(enemy_info.hero_info_no));
			enemy_info.IsEnemy = true;
			if (bMax) {
				enemy_info.position = new Point2D(index[i]%3, index[i]/3);
			}
			else {
				enemy_info.position = new Point2D(1, 1);
			}
			
			actor_manager.LoadActorImmediately(enemy_info.hero_data, enemy_info.BossType, enemy_info.CostumeInfo.costume_info_no);
			var enemy = actor_manager.MakeActor(enemy_info.hero_data, enemy_info.BossType, enemy_info.CostumeInfo.costume_info_no, true);
			enemy.SetBattleView(View);
			enemy.SetActorInfo(enemy_info);
			
			enemy.SetBasePosition();
			enemy.SetBaseLookAt();
			enemy.MakeUI();
			enemy.SetHeroBattleShader();

			actor_manager.SetEnemyActor(enemy_info.position.x, enemy_info.position.y, enemy);

			m_listEnemyHeroInfo.Add(enemy_info);
		}
	}

	/// <summary>
	/// Keyboard path: like DoSkill, but it yields until the command finishes and clears
	/// mIsPlayingSkill afterwards.
	/// </summary>
	private IEnumerator MovieRecordDoSkill(int index)
	{
		mIsPlayingSkill = true;

		cHeroPreviewSkill skill = GetSkill(index);
		cBattleCommandHeroPreview command;
		if (IsEnemyAttack) {
			command = new cBattleCommandHeroPreview(this, m_listEnemyHeroInfo[0], mUserHeroInfo, skill);
		} else {
			command = new cBattleCommandHeroPreview(this, mUserHeroInfo, m_listEnemyHeroInfo[0], skill);
		}
		yield return StartCoroutine(command.Run());

		mIsPlayingSkill = false;
	}

	/// <summary>
	/// UI path: starts the command and returns at once; the skill box that calls this disables the
	/// buttons itself.
	/// </summary>
	public void DoSkill(int index)
	{
		cHeroPreviewSkill skill = GetSkill(index);
		cBattleCommandHeroPreview command;
		if (IsEnemyAttack) {
			command = new cBattleCommandHeroPreview(this, m_listEnemyHeroInfo[0], mUserHeroInfo, skill);
		} else {
			command = new cBattleCommandHeroPreview(this, mUserHeroInfo, m_listEnemyHeroInfo[0], skill);
		}
		StartCoroutine(command.Run());
	}

	/// <summary>
	/// Index 0 to 3 selects Normal, Critical, Skill1 or Skill2; any other index throws
	/// IndexOutOfRangeException from the array.
	/// </summary>
	private cHeroPreviewSkill GetSkill(int index)
	{
		cHeroPreviewSkill.EType[] skills = new cHeroPreviewSkill.EType[] {
			cHeroPreviewSkill.EType.Normal,
			cHeroPreviewSkill.EType.Critical,
			cHeroPreviewSkill.EType.Skill1,
			cHeroPreviewSkill.EType.Skill2,
		};
		return new cHeroPreviewSkill(skills[index]);
	}

	/// <summary>
	/// Loads the previous level first and calls Unload in the completion callback.
	/// </summary>
	public void ExitPreview() {
		StartCoroutine(CoroutineManager.CoroutineWithCallback(this, SceneChanger.Instance.ieLoadLevelPrev(), delegate() {
			Unload();
		}));
	}
	

	/// <summary>
	/// Preloads assets named in the hero's animation events for the four attack tracks: fire and
	/// create values become pooled fire objects, effect values pooled effects, and sound or
	/// hit_sound values audio clips. Heroes without animation data, and keys without events, are
	/// skipped.
	/// </summary>
	private void LoadAnimationObjectsAndEffects(cHeroInfo hero) {
		// Make Animation Key
		string[] animation_keys = new string[] {
			"normal_atk", "critical_atk", "skill1", "skill2"
		};
		
		// Load Animation Resource (Sound, Game Object)
		cDataAnimation animation = GameData.Instance.mAnimationEvent.Get(hero.hero_data.animation_info_no);
		if (animation == null) return;
		
		for (int i=0; i<animation_keys.Length; i++) {
			DataFormAnimationEvent[] events = animation.Get(animation_keys[i]);
			
			if (events == null) continue;
			
			for (int j=0; j<events.Length; j++) {
				if (events[j].param.Contains("fire")) {
					string effect = (string)events[j].param["fire"];
					_LoadFireObjectImmediately(effect, 1);
				}
				if (events[j].param.Contains("create")) {
					string effect = (string)events[j].param["create"];
					_LoadFireObjectImmediately(effect, 1);
				}				
				if (events[j].param.Contains("effect")) {
					string effect = (string)events[j].param["effect"];
					_LoadEffectImmediately(effect, 1);
				}
				if (events[j].param.Contains("sound")) {
					string sound = (string)events[j].param["sound"];
					_LoadSoundImmediately(sound);
				}
				if (events[j].param.Contains("hit_sound")) {
					string sound = (string)events[j].param["hit_sound"];
					_LoadSoundImmediately(sound);
				}
			}
		}
	}

	
	/// <summary>
	/// Pools the hero's attack and hit effects, each skill's cut-scene effect, and the add and run
	/// effects from both additive lists of each skill, then the animation-event assets and the
	/// common battle effects, with two instances of stepdust, revival and critical_hit.
	/// </summary>
	protected void _LoadHeroEffect(cHeroInfo hero) {
		// Load Hero Battle Effect
		_LoadEffectImmediately(hero.hero_data.attack_effect, 1);
		_LoadEffectImmediately(hero.hero_data.hit_effect, 1);
		_LoadEffectImmediately(hero.hero_data.hit_critical_effect, 1);
		
		// Load Hero Skill Effect (Skill Cut Scene)
		List<cHeroSkill> skills = hero.skillManager.GetSkills();
		for (int i=0; i<skills.Count; i++) {
			DataFormSkill skill = cDataUtil.GetSkill(skills[i].SkillNo);
			_LoadEffectImmediately(skill.skill_effect, 1);
			
			// Three entries are read from each additive list; a lookup that gives null is passed
			// over.
			for (int j=0; j<3; j++) {
				DataFormAdditiveInfo additive_info = GameData.Instance.mAdditiveInfo.Get(skill.additive_info_no[j]);
				if (additive_info != null) {
					_LoadEffectImmediately(additive_info.add_effect, 1);
					_LoadEffectImmediately(additive_info.run_effect, 1);
				}
				
				additive_info = GameData.Instance.mAdditiveInfo.Get(skill.my_additive_info_no[j]);
				if (additive_info != null) {
					_LoadEffectImmediately(additive_info.add_effect, 1);
					_LoadEffectImmediately(additive_info.run_effect, 1);
				}	
			}
		}
		
		LoadAnimationObjectsAndEffects(hero);
		
		_LoadEffectImmediately("stepdust", 2);
		_LoadEffectImmediately("revival", 2);
		_LoadEffectImmediately("target", 1);
		_LoadEffectImmediately("target_me", 1);
		_LoadEffectImmediately("critical_hit", 2);
	}
	
	protected void _LoadEffectImmediately(string effect, int cnt) {
		// Both "0" and a null or empty name mean there is no asset to load.
		if (effect != "0" && !string.IsNullOrEmpty(effect)) {
			cObjectPoolManager.Instance.CreateEffectObject(effect, cnt);
		}
	}
	
	protected void _LoadSoundImmediately(string sound) {
		// Uses the same "0" or empty rule as effects.
		if (sound != "0" && !string.IsNullOrEmpty(sound)) {
			ESoundManager.Instance.LoadAudioClip(sound);
		}
	}
	
	protected void _LoadFireObjectImmediately(string effect, int cnt) {
		if (effect != "0" && !string.IsNullOrEmpty(effect)) {
			cObjectPoolManager.Instance.CreateEffectObject(effect, cnt);
		}
	}
	

	
	
	private void _LoadHudUI() {
		// Pools HUD prefabs ahead of playback: ten HUD roots, one Over_Kill and ten additive
		// roots.
		GameObject HUDRoot = LocalDefine.ResourceLoad("UI/NewHUDRoot");
		cObjectPoolManager.Instance.Make("NewHUDRoot", HUDRoot, 10);
		
		GameObject killResultObj = LocalDefine.ResourceLoad("UI/Over_Kill");
		cObjectPoolManager.Instance.Make("Over_Kill", killResultObj, 1);
		
		GameObject additiveRoot = LocalDefine.ResourceLoad("UI/AdditiveRoot");
		cObjectPoolManager.Instance.Make("AdditiveRoot", additiveRoot, 10);
	}
}

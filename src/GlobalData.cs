/*
 * Holds the game's global state as one lazily created singleton: the current battle mode in
 * CoreType, player, raid, colosseum, guild and shop data, simulated-battle flags, server notices,
 * notification flags and cached Spine shaders. Reading Instance builds the object and runs Init,
 * which fills the shader cache and creates the shop, reward and attendance objects. Many members
 * read CoreType to choose a result, so it must be set before battle code asks for AP cost, scene,
 * run type or simulation use. The reward and notice methods use shared flags and one shared
 * callback field to build popups and to stop two popups of the same kind from overlapping.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// GlobalData는 게임내에서 전역적으로 사용될 데이터를 모아두는 클래스이다.
/// </summary>
public class GlobalData
{
	public static string	Version;
	public static int		Build;
	public static int		VersionCode;
	
	/// <summary>
	/// Backing field for Instance; it stays null until the first read of Instance.
	/// </summary>
	static GlobalData gInstance;

	public GameInfo	GameInfo;
	public cUserInfo UserInfo = null;
	public cFriendInfo FriendInfo = null;

	public static int mAccountType;

	// 신계진행여부
	public bool IsNetherWorldOpen		= false;
	public bool mbShowHellMovie			= false;

	/// <summary>
	/// Current battle mode; IsBlockCustomSkill, NeedAP, IsSimulateCore, GetHeroRunType and the
	/// other mode checks all branch on it.
	/// </summary>
	public ECoreType CoreType;
	public int FieldType;
	public string BattleNo;
	public int WaveNo;
	public int MaxWave;
	public bool GoToStruggleMap;
	public cFriendInfo mHelperInfo;

	public bool isShowScenario = true;

	public tHellGateOpen HellGateOpen	= new tHellGateOpen();

	public cTotalDamageInfo DamageInfo	= new cTotalDamageInfo();
	public cRaidInfo RaidInfo			= new cRaidInfo();
	public cBossRaidSimpleData BossRaidSimple = new cBossRaidSimpleData();
	
	public cRaidItemLimit RaidItemLimit	= new cRaidItemLimit();
	
	public int mBattleEventNo =0;
	public string mBattleEventNextScene = "Lobby";

	public cSpecialFieldInfo SpecialField		= new cSpecialFieldInfo();
	public cEventManager mEventManager = new cEventManager();
	public cColosseumMyInfo ColosseumMyInfo		= new cColosseumMyInfo();
	public cBattleHistoryList ColosseumHistoryList		= new cBattleHistoryList();
	public cColosseumTopRankList ColosseumTopRankList 	= new cColosseumTopRankList();
	public cColosseumEnemyList ColosseumEnemyList	= new cColosseumEnemyList();
	public cColosseumFriendRankList ColosseumFriendRankList = new cColosseumFriendRankList();

	public cColosseumTargetRankList ColosseumPreviousTargetRankList 	= new cColosseumTargetRankList();
	public cColosseumTargetRankList ColosseumCurrentTargetRankList 	= new cColosseumTargetRankList();
	/// <summary>
	/// Result of the last colosseum battle as raw JSON, reached through ColosseumCompleteResult.
	/// </summary>
	JsonData mColosseumCompleteResult = null;
	cBattleHistoryInfo mCurrentHistoryInfo = null;

	int mColosseumTargetUserNo=0;
	int mColosseumTargetEnemyIndex=0;
	
	public cBattleSimulateDataManager BattleSimulateDataManager = new cBattleSimulateDataManager();
	
	public cBattleSimulateDataForGAS BattleSimulateGASData = new cBattleSimulateDataForGAS();
		
	public cBattleSimulateHPManager BattleSimulateHPManager = new cBattleSimulateHPManager();
		
	/// <summary>
	/// Simulation state flags; SetSimulateBattleState clears them as a group, and
	/// EndSimulateBattleState and EndSimulateProtocol each change only part of them.
	/// </summary>
	bool mIsSimulateBattle = false;
	bool mIsOccurSimulateProtocolError = false;
	bool mIsEndSimulateProtocol = false;
	
	public cGuildDataInfo GuildDataInfo = new cGuildDataInfo();
	public cShopData ShopData;

	public tInfiniteShopInfo InfiniteShopInfo	= new tInfiniteShopInfo();
	public tNewLandShopInfo	NewLandShopInfo		= new tNewLandShopInfo();
	public tSubjugationShopInfo SubjugationShopInfo = new tSubjugationShopInfo();

	public cExchangeItemInfoList mHeroPieceExchangeInfo = new cExchangeItemInfoList();
	public cExchangeItemInfoList mEvoPieceExchangeInfo = new cExchangeItemInfoList();

	public enum HeroMgrEntType {
		NONE=0,
		TRY_AGAIN,
	}
	// 영웅 관리 진입 종류
	HeroMgrEntType mManagementEntType = HeroMgrEntType.NONE;
	public cAttendance mAttendance;

	public cClearTicket mClearTicket;
	
	public cBattleController BattleController;
	
	public static bool mbSkipTuto = true;
	
	public bool isShowFirstTutoStoryInLobby;
	
	public bool IsShowPauseUIForApplicationPause = true;

	public cRewardItems mRewardItems;

	/// <summary>
	/// Lazy singleton: on the first read it constructs the object and then calls Init. The field
	/// initializers, including the mSpineShader dictionary, therefore exist before Init fills them.
	/// </summary>
	public static GlobalData Instance
	{
		get
		{
			if( gInstance == null )
			{
				gInstance = new GlobalData();
				gInstance.Init();
			}
			return gInstance;
		}
	}
	
	/// <summary>
	/// Returns true for seven modes: Colosseum, FriendMatch, NewLand, Replay, EventPVP,
	/// GuildStruggle and GuildStruggleReplay. Any other mode returns false.
	/// </summary>
	public bool IsBlockCustomSkill()
	{
		//스킬 끄기는 pvp에서만 위해서 pvp가 추가되면 여기에 추가 해줘야 됨
		if( GlobalData.Instance.CoreType == ECoreType.Colosseum || GlobalData.Instance.CoreType == ECoreType.FriendMatch || GlobalData.Instance.CoreType == ECoreType.NewLand ||
			GlobalData.Instance.CoreType == ECoreType.Replay || GlobalData.Instance.CoreType == ECoreType.EventPVP || 
			GlobalData.Instance.CoreType == ECoreType.GuildStruggle || GlobalData.Instance.CoreType == ECoreType.GuildStruggleReplay )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// True only in Colosseum and NewLand.
	/// </summary>
	public bool IsPlaySocialGroup
	{
		get { 
			if( Instance.CoreType == ECoreType.Colosseum ||
			   Instance.CoreType == ECoreType.NewLand)
				return true;
			
			return false;
		}
	}

	/// <summary>
	/// True only in EventPVP and GuildStruggle.
	/// </summary>
	public bool IsPlayLocalTalentSection
	{
		get {
			if ( Instance.CoreType == ECoreType.EventPVP ||
			    Instance.CoreType == ECoreType.GuildStruggle)
				return true;
			
			return false;
		}
	}

	/// <summary>
	/// Null until initServerNotice runs. setServerNotice and procServerNotice need it to exist
	/// first.
	/// </summary>
	public List<GlobalData.cServerNoticeInfo> mServerNoticeList;

	/// <summary>
	/// Loads five skeleton shaders into mSpineShader using their array positions 0 to 4 as keys.
	/// Dictionary.Add throws on a key that is already present, so this may run only once per
	/// instance.
	/// </summary>
	void BuildSkletonShader()
	{
		// 타입값으로 각각의 셰이더를 찾아서 쓴다. 캐싱
		string[] shaderPath =
		{
			"Shaders/Skeleton",
			"Shaders/Skeleton_1",
			"Shaders/Skeleton_2",
			"Shaders/Skeleton_3",
			"Shaders/Skeleton_4",
		};
			
		for(int i=0; i<shaderPath.Length; ++i){
			mSpineShader.Add(i,Resources.Load(shaderPath[i]) as Shader);	
		}
	}

	/// <summary>
	/// Looks up a cached shader by index. An index outside 0 to 4 falls back to the shader at key
	/// 0, so index 7 returns the same shader as index 0.
	/// </summary>
	public Shader GetSpineShader(int nIndex)
	{
		if( mSpineShader.ContainsKey(nIndex) ) return mSpineShader[nIndex];
		return mSpineShader[0];
	}

	/// <summary>
	/// Called once from Instance. It sets the account type to 1, starts GameInfo and the shop data,
	/// creates fresh reward, attendance and clear-ticket holders, and builds the shader cache.
	/// </summary>
	public void Init()
	{
		mAccountType = 1;
	
		GameInfo = GameInfo.Instance;
		GameInfo.Init();
		
		mRewardItems = new cRewardItems();
		mAttendance = new cAttendance();
		mClearTicket = new cClearTicket();
		
		ShopData = new cShopData();
		ShopData.Init();
		
		BuildSkletonShader();
	}

	/// <summary>
	/// Replaces the per-account containers with fresh objects, for example when account data must
	/// be reset. UserInfo has to be set already, because its field data is formatted in place
	/// rather than replaced.
	/// </summary>
	public void Format()
	{
		mRewardItems = new cRewardItems();
		
		UserInfo.mField.Format();
		
		RaidInfo = new cRaidInfo();
		
		SpecialField= new cSpecialFieldInfo();
		
		GuildDataInfo = new cGuildDataInfo();
		
		InfiniteShopInfo	= new tInfiniteShopInfo();
		NewLandShopInfo		= new tNewLandShopInfo();
		SubjugationShopInfo = new tSubjugationShopInfo();
		ColosseumMyInfo		= new cColosseumMyInfo();
		ColosseumHistoryList		= new cBattleHistoryList();
		ColosseumTopRankList 	= new cColosseumTopRankList();
		ColosseumEnemyList	= new cColosseumEnemyList();
		ColosseumFriendRankList = new cColosseumFriendRankList();
		ColosseumPreviousTargetRankList 	= new cColosseumTargetRankList();
		ColosseumCurrentTargetRankList 	= new cColosseumTargetRankList();
		BattleSimulateDataManager = new cBattleSimulateDataManager();
		BattleSimulateGASData = new cBattleSimulateDataForGAS();
		HellGateOpen		= new tHellGateOpen();
	}

	/// <summary>
	/// Returns null when no user is loaded; otherwise returns the lord data held by UserInfo.
	/// </summary>
	public cLordInfo	LordInfo
	{
		get{
			if(UserInfo != null){
				return UserInfo.LordInfo;
			}
			return null;
		}
	}

	/// <summary>
	/// Has no condition and returns true in every case.
	/// </summary>
	public bool isSocialLogin
	{
		get
		{
			return true;
		}
	}
	
	/// <summary>
	/// AP cost to enter the current mode. Each branch follows a chain of data lookups and returns 0
	/// as soon as one of them is missing. NewLand and GuildBattle cost 0; GuildStruggle and any
	/// mode not listed cost 1.
	/// </summary>
	public int NeedAP
	{
		get 
		{ 
			switch(CoreType)
			{
			case ECoreType.Normal:
				// Normal stages take their cost from the current stage's base AP after the event
				// manager applies any event discount for that field and stage.
				DataFormStage df = GlobalStageSetting.Instance().GetStage();
				if( df == null ) { return 0; }
				return GlobalData.Instance.mEventManager.GetStageAP_DC(df.field_info_no, df.stage_info_no, df.stageAp);
			case ECoreType.FriendRaid:
			case ECoreType.GuildRaid:
				if(Instance.RaidInfo.CurrentRaid == null){ return 0;}
				return Instance.RaidInfo.CurrentRaid.need_point;
			case ECoreType.InfiniteOrdeal:
				if(Instance.UserInfo.InfiniteOrdealInfo == null){ return 0;}
				// InfiniteOrdeal goes from the user's current stage id to the ordeal form, then to
				// its stage_info_no, and finally to that stage's stageAp.
				DataFormInfiniteOrdeal form = GameData.Instance.mInfiniteOrdeal.Get(Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
				if( form == null ) { return 0; }
				DataFormStage stage_data = GameData.Instance.mStages.GetStage(form.stage_info_no);
				if( stage_data == null ) { return 0; }
				return stage_data.stageAp;
			case ECoreType.InfiniteChallenge:
				if(Instance.UserInfo.InfiniteChallengeInfo == null) { return 0; }
				DataFormInfiniteChallenge infinite_challenge_info = GameData.Instance.mInfiniteChallenge.Get(Instance.UserInfo.InfiniteChallengeInfo.current_stage_id);
				if( infinite_challenge_info == null ) { return 0; }
				return infinite_challenge_info.need_ap;
			case ECoreType.GlobalRaid:
				if(Instance.RaidInfo.CurrentRaid == null){ return 0;}
				// GlobalRaid reads the cost from the boss battle table, keyed by the current
				// raid's boss_info_no rather than by the raid itself.
				DataFormBossBattleInfo data = GameData.Instance.mBossBattleInfo.GetWithBossInfoNo(Instance.RaidInfo.CurrentRaid.boss_info_no);
				if( data == null )
				{ return 0; }
				return data.need_ap;
			case ECoreType.NewLand:
				return 0;
			case ECoreType.GuildBattle:
				return 0;
			case ECoreType.GuildStruggle:
			{
				return 1;
			}
			default:
				return 1;
			}
			
		}
	}
	
	public JsonData ColosseumCompleteResult
	{
		get { return mColosseumCompleteResult; }
		set { mColosseumCompleteResult = value; }
	}
	
	public cBattleHistoryInfo CurrentHistory
	{
		get { return mCurrentHistoryInfo; }
		set { mCurrentHistoryInfo = value; }
	}
	
	public int ColosseumTargetUserNo
	{
		get { return mColosseumTargetUserNo; }
		set { mColosseumTargetUserNo = value; }
	}
	public int ColosseumTargetEnemyIndex
	{
		get { return mColosseumTargetEnemyIndex; }
		set { mColosseumTargetEnemyIndex = value; }
	}

	/// <summary>
	/// Clears the simulating flag and tells the data manager to stop building simulation data. The
	/// protocol-end and error flags stay as they are.
	/// </summary>
	public void EndSimulateBattleState()
	{
		mIsSimulateBattle = false;
		BattleSimulateDataManager.EndMakeSimulate();
	}	
	
	/// <summary>
	/// Marks the simulation protocol as finished and sets the error flag from the argument. Those
	/// two flags stay set until SetSimulateBattleState clears them.
	/// </summary>
	public void EndSimulateProtocol( bool bOccurError )
	{
		mIsEndSimulateProtocol = true;
		mIsOccurSimulateProtocolError = !bOccurError;
	}
	
	/// <summary>
	/// Starts a simulated battle: it clears the protocol-end and error flags and sets the
	/// simulating flag.
	/// </summary>
	public void SetSimulateBattleState()
	{
		mIsOccurSimulateProtocolError = false;
		mIsSimulateBattle = true;
		mIsEndSimulateProtocol = false;
	}
	
	public bool IsEndSimulateProtocol { get { return mIsEndSimulateProtocol; } }
	public bool IsSimulateBattle { get { return mIsSimulateBattle; } }
	public bool IsOccurSimulateProtocolError { get { return mIsOccurSimulateProtocolError; } }
	
	/// <summary>
	/// Lists the six modes whose battles are driven by simulation data: the PvP and replay modes.
	/// </summary>
	public bool IsSimulateCore()
	{
		if(GlobalData.Instance.CoreType == ECoreType.Colosseum ||
		   GlobalData.Instance.CoreType == ECoreType.NewLand ||
		   GlobalData.Instance.CoreType == ECoreType.EventPVP ||
		   GlobalData.Instance.CoreType == ECoreType.Replay||
		   GlobalData.Instance.CoreType == ECoreType.GuildStruggle ||
		   GlobalData.Instance.CoreType == ECoreType.GuildStruggleReplay )
			return true;
		return false;
	}
	
	/// <summary>
	/// False while a simulation is being built, even in a simulate mode. For example, Colosseum
	/// with IsSimulateBattle set returns false; after EndSimulateBattleState it returns true.
	/// </summary>
	public bool IsUseSimulateData()
	{
		if(Instance.IsSimulateBattle)
			return false;
		
		return IsSimulateCore();
	}
	
	/// <summary>
	/// Converts the server constant to a version number. A constant of 12 gives about 1.2, subject
	/// to float rounding.
	/// </summary>
	public float BattleSimulateVersion
	{
		get{ return cDataUtil.GetConstant("simulate_battle_version")*0.1f; }
	}
	
	public HeroMgrEntType ManagementEntType { get {return mManagementEntType;} set {mManagementEntType = value;} }

	/// <summary>
	/// Normal and GuildBattle read the run type from the current stage. TutorialBattleRaid and
	/// GuildRaid use 1, and every other mode uses 3.
	/// </summary>
	public int GetHeroRunType()
	{
		if(GlobalData.Instance.CoreType == ECoreType.Normal || GlobalData.Instance.CoreType == ECoreType.GuildBattle )
			return GlobalStageSetting.Instance().GetStage().hero_run_type;
		if(GlobalData.Instance.CoreType == ECoreType.TutorialBattleRaid ||
			GlobalData.Instance.CoreType == ECoreType.GuildRaid)
			return 1;
		
		return 3;
	}
	
	public static void TempSetScale(cActor actor, float scale = 1.0f)
	{
	}
	
	public static void TempSetScalePlacement(cActor actor)
	{
	}
	
	/// <summary>
	/// Resets the actor's local scale to 1 on every axis.
	/// </summary>
	public static void TempSetScaleOne(cActor actor)
	{
		actor.transform.localScale = new Vector3(1,1,1);
	}
	/// <summary>
	/// Gives each of the actor's renderers the MyDiffuse shader with white color and ambient color.
	/// The renderer that belongs to the actor's shadow object is left alone.
	/// </summary>
	public static void SetHeroMyDiffuseShader(cActor actor)
	{
		// Loaded once before the loop, so every renderer gets the same shader instance.
		Shader shader = Resources.Load("Shaders/MyDiffuse") as Shader;
		
		for(int i=0; i < actor.ActorRenderers.Length; ++i )
		{
			if( null == actor.ActorRenderers[i] )
			{
				continue;
			}
			Renderer render = actor.ActorRenderers[i];
			if(actor.ShadowObject != null && actor.ShadowObject.GetComponent<Renderer>() == render)
				continue;
			// Writes to sharedMaterial, so the change reaches every object that uses the same
			// material asset, not only this actor.
			render.sharedMaterial.shader = shader;
   			render.sharedMaterial.color = new Color(1,1,1);
			render.sharedMaterial.SetColor("_AmbientColor",Color.white);
		}
	}
	
	public static void SetHeroDefaultShader( cActor actor )
	{		
		SetHeroShader(actor);
	}
	 
	/// <summary>
	/// Restores the actor's default shader on each renderer that has a material and shader,
	/// skipping null renderers and the shadow renderer. A null actor returns at once.
	/// </summary>
	public static void SetHeroShader( cActor actor )
	{
		if( actor == null ) { return; }

		for(int i=0; i < actor.ActorRenderers.Length; ++i )
		{
			if( null == actor.ActorRenderers[i] )
			{
				continue;
			}
			Renderer render = actor.ActorRenderers[i];
			if(actor.ShadowObject != null && actor.ShadowObject.GetComponent<Renderer>() == render)
				continue;

			if( render.sharedMaterial == null || render.sharedMaterial.shader == null )
			{ continue; }

			// Loads and assigns the default shader only when the shader name differs, so materials
			// that already use it are not touched.
			if( render.sharedMaterial.shader.name != actor.DefaultShaderName )
			{
				Shader shader = Resources.Load(actor.DefaultShaderName) as Shader;
				render.sharedMaterial.shader = shader;
			}

			// The light direction is written on every renderer that passes the checks, including
			// those whose shader was not swapped.
			render.sharedMaterial.SetVector("_LightDir",new Vector4(0.5f, 1.0f, 0.0f, 2.0f));
		}
	}
	
	/// <summary>
	/// Sets light probe use on every non-null renderer of the actor. Unlike the shader methods, the
	/// shadow renderer is not skipped.
	/// </summary>
	public static void TempSetUseLightProbes(cActor actor, bool bUseLightProbes)
	{
		for(int i=0; i < actor.ActorRenderers.Length; ++i )
		{
			if( null == actor.ActorRenderers[i] )
			{
				continue;
			}
			Renderer render = actor.ActorRenderers[i];
			render.useLightProbes = bUseLightProbes;
		}
	}
	/// <summary>
	/// Applies the rim color only to materials that have a _RimColor property; other renderers are
	/// left unchanged.
	/// </summary>
	public static void TempSetRimLightColor(cActor actor, Color color)
	{
		for(int i=0; i < actor.ActorRenderers.Length; ++i )
		{
			if( null == actor.ActorRenderers[i] )
			{
				continue;
			}
			Renderer render = actor.ActorRenderers[i];
			// The property check keeps SetColor from touching shaders that have no rim color.
			if(render.sharedMaterial.HasProperty("_RimColor"))
				render.sharedMaterial.SetColor("_RimColor",color);
		}
	}

	/// <summary>
	/// All three branches return the same scene name, so every mode loads BattleNormal.
	/// </summary>
	public string GetBattleScene()
	{
		switch( Instance.CoreType )
		{
			case ECoreType.Normal:
			case ECoreType.FriendRaid:
			case ECoreType.FriendMatch:
			case ECoreType.TutorialBattleRaid:
			{
				return "BattleNormal";
			}
			case ECoreType.GlobalRaid:
			{
				return "BattleNormal";
			}
			
			default:
			{
				return "BattleNormal";
			}
		}
	}

	/// <summary>
	/// Guard flag shared by rewardSimple and RewardSimpleBySingleReward. mAutoRewardItemsCallback
	/// is also used by rewardFromMessage, so a call to one method can overwrite a callback another
	/// method has stored.
	/// </summary>
	bool mbProcRewardSimple = false;
	AutoRewardItemsDelegate mAutoRewardItemsCallback;
	public delegate void AutoRewardItemsDelegate();
	/// <summary>
	/// Shows the achievement reward popup filled from the JSON data. A call made while a popup from
	/// either simple-reward method is still open returns without doing anything.
	/// </summary>
	public void rewardSimple(string str_title, string str_sub_title, JsonData data, AutoRewardItemsDelegate callback = null)
	{
		if(mbProcRewardSimple) return;
		mbProcRewardSimple = true;
		
		mAutoRewardItemsCallback = callback;
		
		GameObject pPopupPrefab		= LocalDefine.GetPopupPrefab("Popup_Achieve_Reward");
		GameObject pRoulleteGameObj	= NGUITools.AddChild(UICamera.popupEventHandler.gameObject, pPopupPrefab);
		cUIPopupSimpleRewardAlram d = pRoulleteGameObj.GetComponent<cUIPopupSimpleRewardAlram>();
		d.setData(str_title, str_sub_title, data);
		
		// The guard is cleared only when the popup reports that it closed, not when the callback
		// below runs.
		d.closedCallback = delegate() {
			mbProcRewardSimple = false;
		};
		
		// The caller's callback runs when this popup helper finishes, and is then cleared so it
		// runs at most once.
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock( pRoulleteGameObj, d, false, delegate(ICreateListener popup){
			if(mAutoRewardItemsCallback != null) mAutoRewardItemsCallback();
			mAutoRewardItemsCallback = null;
		});
	}

	/// <summary>
	/// Same flow as rewardSimple, but fills the popup through the single-reward setter.
	/// </summary>
	public void RewardSimpleBySingleReward(string str_title, string str_sub_title, JsonData data, AutoRewardItemsDelegate callback = null)
	{
		if(mbProcRewardSimple) return;
		mbProcRewardSimple = true;
		
		mAutoRewardItemsCallback = callback;
		
		GameObject pPopupPrefab		= LocalDefine.GetPopupPrefab("Popup_Achieve_Reward");
		GameObject pRoulleteGameObj	= NGUITools.AddChild(UICamera.popupEventHandler.gameObject, pPopupPrefab);
		cUIPopupSimpleRewardAlram d = pRoulleteGameObj.GetComponent<cUIPopupSimpleRewardAlram>();
		d.SetDataBySingleReward(str_title, str_sub_title, data);
		
		d.closedCallback = delegate() {
			mbProcRewardSimple = false;
		};
		
		LocalDefine.WaitFrameDropWithTweenAutoTouchLock( pRoulleteGameObj, d, false, delegate(ICreateListener popup){
			if(mAutoRewardItemsCallback != null) mAutoRewardItemsCallback();
			mAutoRewardItemsCallback = null;
		});
	}
	
	bool mbProcRewardFromMessage = false;
	/// <summary>
	/// Applies a reward message to local user data and picks a popup. Any call made before
	/// procAutoRewardCallback has cleared the guard flag is ignored.
	/// </summary>
	public void rewardFromMessage(JsonData data, AutoRewardItemsDelegate callback)
	{
		if(mbProcRewardFromMessage) return;

		mbProcRewardFromMessage = true;
		
		mAutoRewardItemsCallback = callback;

		// The four base currencies are read without checking for the key; hero card and sanctum
		// point default to 0 when absent.
		int add_gold				= Util.ParseInt(data["add_gold"]);
		int add_star				= Util.ParseInt(data["add_star"]);
		int add_ap					= Util.ParseInt(data["add_ap"]);
		int add_honor				= Util.ParseInt(data["add_honor"]);
		int add_hero_card			= 0;

		if(data.Contains("add_hero_card"))
			add_hero_card			= Util.ParseInt(data["add_hero_card"]);

		int add_sanctum_point		= 0;
		if(data.Contains("add_yongok"))
			add_sanctum_point		= Util.ParseInt(data["add_yongok"]);

		int simple_type = 0;
		int reward_count = 0;
		int item_type = 0;
		int item_value = 0;

		// Each positive currency adds 1 to reward_count and overwrites simple_type, item_type and
		// item_value. The last positive one in the order gold, ap, honor, hero card, star, sanctum
		// wins. For example, gold 100 and ap 5 leave item_type 3, item_value 5 and reward_count 2.
		if (add_gold > 0) {
			simple_type = 1;
			reward_count += 1;
			item_type = 1;
			item_value = add_gold;
		}

		if (add_ap > 0) {
			simple_type = 2;
			reward_count += 1;
			item_type = 3;
			item_value = add_ap;
		}

		if (add_honor > 0) {
			simple_type = 3;
			reward_count += 1;
			item_type = 4;
			item_value = add_honor;
		}

		if (add_hero_card > 0)
		{
			simple_type = 3;
			reward_count += 1;
			item_type = 6;
			item_value = add_hero_card;
		}

		if (add_star > 0) {
			simple_type = 4;
			reward_count += 1;
			item_type = 2;
			item_value = add_star;
		}

		if (add_sanctum_point > 0) {
			simple_type = 6;
			reward_count += 1;
			item_type = 8;
			item_value = add_sanctum_point;
		}

		// Stays null when the message has no target list; the branches below treat null the same
		// as an empty list.
		JsonData rewardListData = null;

    if(data.Contains("receive_target_info_list"))
    {
      rewardListData = data["receive_target_info_list"];
    }

		// The single-target path runs only when no currency was positive and the list holds
		// exactly one entry. The popup it shows depends on target_type.
		if (simple_type == 0 && rewardListData != null && rewardListData.Count == 1) {
			simple_type = 5;
			JsonData receive_data = rewardListData[0];
			int target_type			= Util.ParseInt(receive_data["target_type"]);
			int target_info_no = Util.ParseInt (receive_data ["target_info_no"]);
			int target_no = Util.ParseInt (receive_data ["target_no"]);
			int target_cnt			= Util.ParseInt(receive_data["target_cnt"]);

			// The extra additive values from the message are written into a copy of the default
			// array.
			int[] extra_additive = (int[])cEquipInfo.INIT_EXTRA_ADDITIVE.Clone();
			// Only the keys that are present replace the copied defaults; missing slots keep their
			// default values.
			if (receive_data.ContainKey("extra_additive_info_no1"))
				extra_additive[0] = Util.ParseInt(receive_data["extra_additive_info_no1"]);
			if (receive_data.ContainKey("extra_additive_info_no2"))
				extra_additive[1] = Util.ParseInt(receive_data["extra_additive_info_no2"]);

			// Type 2 is equipment. It is added to the user's equipment with default sockets and
			// then shown in the roulette equip popup. An unknown equip number shows nothing.
			if (target_type == 2)
			{
				// The callback and guard reset run before the popup is built, so the guard does
				// not wait for the popup to close.
				procAutoRewardCallback();
				DataFormEquip dfEquip = GameData.Instance.mEquip.Get(target_info_no);
				if(dfEquip != null)
				{
					GameObject popupPrefab = LocalDefine.GetPopupPrefab ("Popup_RoulleteEquip");
					GameObject popupGameObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);

					cRoulleteEquip popup = popupGameObj.GetComponent<cRoulleteEquip> ();
					cEquipInfo equipInfo = new cEquipInfo(target_no, dfEquip, 0, 0, 0, target_cnt, cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, extra_additive, true);
					GlobalData.Instance.UserInfo.AddEquip(equipInfo, true);
					popup.setData(equipInfo, false, 255f);
				}
				else
				{
					procAutoRewardCallback();
				}
			}
			else if (target_type == 3)
			{
				procAutoRewardCallback();
				// Type 3 is a hero. It is added to the user's heroes and shown in the roulette
				// character popup, which closes itself when clicked.
				DataFormHero dfHero = cDataUtil.GetDataFormHero(target_info_no);
				if(dfHero != null)
				{
					GameObject popupPrefab = LocalDefine.GetPopupPrefab ("Popup_RoulleteCharacter");
					GameObject popupGameObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);

					cRoulleteCharacter RoulletHero = popupGameObj.GetComponent<cRoulleteCharacter> ();
					RoulletHero.OnClickCallback = delegate() {
						RoulletHero.ClosePopup();
					};

					GlobalData.Instance.UserInfo.AddNewHero(target_no, target_info_no);
					RoulletHero.setData(dfHero, true, 220, 2);
				}
				else
				{
					procAutoRewardCallback();
				}
			}
            // 영웅 외장
            else if (target_type == 4)
            {
				// Type 4 only finishes the reward; no data is added and no popup is shown.
				procAutoRewardCallback();
            }
			else
			{

				procAutoRewardCallback();
				
				// Any other type is treated as an item. The item is added and shown only when its
				// form data resolves.
				cItemInfo item = new cItemInfo(target_no, target_info_no, true);
				item.mCount = target_cnt;
				
				if(item.mForm != null)
				{
					GameObject popupPrefab		= LocalDefine.GetPopupPrefab("Popup_Reward_Get");
					GameObject getRewardItemGameObj	= NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
					cUIPopupRewardItem popup	= getRewardItemGameObj.GetComponent<cUIPopupRewardItem>();
					
					GlobalData.Instance.UserInfo.AddItem(item);
					popup.setData(DataString.Get("UI_LABEL_GET_REWARD_TITLE"), item);

					LocalDefine.WaitFrameDropWithTweenAutoTouchLock( getRewardItemGameObj, popup, false, null);
				}
				else
				{
					procAutoRewardCallback();
				}
			}
		}
		else
		{
			// The multi path covers every message with at least one positive currency, with an
			// empty list, or with more than one list entry.
			List<cItemInfo> itemList = new List<cItemInfo>();
			
			if( rewardListData != null && rewardListData.Count > 0 )
			{
				// Every list entry counts toward reward_count, including types 2, 3 and 4. Those
				// types are skipped for itemList and are not added locally here.
				reward_count += rewardListData.Count;
				
				for (int i = 0; i < rewardListData.Count; i++) {
					
					JsonData receive_data = rewardListData[i];
					int target_type			= Util.ParseInt(receive_data["target_type"]);
					int target_info_no = Util.ParseInt (receive_data ["target_info_no"]);
					int target_no = Util.ParseInt (receive_data ["target_no"]);
					int target_cnt			= Util.ParseInt(receive_data["target_cnt"]);

					if( target_type == 2 )
					{
						continue;
					}
					else if( target_type == 3 )
					{
						continue;
					}
                    // 영웅 외장
                    else if (target_type == 4)
                    {
                        continue;
                    }

					// 로컬에 저장된 아이템을 추가해야 한다.
					cItemInfo item = new cItemInfo(target_no, target_info_no, true);
					item.mCount = target_cnt;
					// Items whose form data did not resolve are not added to the user but still go
					// into itemList for display.
					if(item.mForm != null)
					{
						GlobalData.Instance.UserInfo.AddItem(item);
					}
					
					itemList.Add(item);
				}
			}

			// Finishes the reward before any popup opens; with reward_count 0 this is the only
			// thing that happens.
			procAutoRewardCallback();

			// Here a count of 1 can only come from a single currency with no list, so the custom
			// popup shows that currency's item_type and item_value.
			if(reward_count == 1)
			{
				GameObject popupPrefab		= LocalDefine.GetPopupPrefab("Popup_Reward_Get");
				GameObject popupGameObj	= NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
				cUIPopupRewardItem popup	= popupGameObj.GetComponent<cUIPopupRewardItem>();
				popup.setCustomData(DataString.Get("UI_LABEL_GET_REWARD_TITLE"),null, item_type, item_value);
				LocalDefine.WaitFrameDropWithTweenAutoTouchLock( popupGameObj, popup, false, null);
			}
			else if(reward_count > 1)
			{
				// With more than one reward, the multi popup receives every currency amount plus
				// the collected items.
				GameObject popupPrefab		= LocalDefine.GetPopupPrefab("Popup_Reward_Get_2");
				GameObject popupGameObj	= NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
				cUIRewardGetMulti popup	= popupGameObj.GetComponent<cUIRewardGetMulti>();
				popup.SetData(DataString.Get("UI_LABEL_GET_REWARD_TITLE"), add_gold, add_ap, add_honor, add_star, add_hero_card, add_sanctum_point, itemList.ToArray() );
			}
		}
	}
	
	/// <summary>
	/// Runs the stored callback at most once, then clears the rewardFromMessage guard so the next
	/// message can be processed.
	/// </summary>
	private void procAutoRewardCallback()
	{
		if(mAutoRewardItemsCallback != null) mAutoRewardItemsCallback();
		mAutoRewardItemsCallback = null;
		
		mbProcRewardFromMessage = false;
	}
	
	public void setServerNoticeTestDummy()
	{
		for(int i = 0; i < 2; i++)
		{
			cServerNoticeInfo snp = new cServerNoticeInfo(i+1, 3,"server_notice_test","test_notice"+i);
		}
	}
	
	/// <summary>
	/// Appends without checking for duplicates; a notice added twice is shown twice by
	/// procServerNotice.
	/// </summary>
	public void setServerNotice(cServerNoticeInfo sn)
	{
		mServerNoticeList.Add(sn);
	}
	
	/// <summary>
	/// Replaces the list, discarding any notices added earlier.
	/// </summary>
	public void initServerNotice()
	{
		mServerNoticeList = new List<cServerNoticeInfo>();
	}

	//server notice 3은 무한 타입, 2는 1회용 타입
	//3은 확인하기 전까지 매 이벤트 마다 출력 , 2는 1회만 출력 ,4는 popup으로 확인
	//팝업 형태가 "ask"면 취소 누를시 다음부터 띄우지 않게 "ok"면 확인만
	public void procServerNotice()
	{
		// Reads the count once. Type 2 is shown once ever, type 3 on every call and type 4 until
		// the user cancels it; any other type is skipped.
		int nCount = mServerNoticeList.Count;

		if(nCount == 0)
			return;
		
		for(int i = 0; i < nCount; i++)
		{
			cServerNoticeInfo sc = mServerNoticeList[i];
			
			if(sc.notice_type == 2)
			{
				// The preference is keyed by type and sequence. It is set to 1 before the popup
				// opens, so a type 2 notice with seq 5 never shows again even if that popup is
				// dismissed early.
				if(cCustomPrefs.GetInt(PlayerPrefsString.GetServerNotice(sc.notice_type,sc.notice_seq),0) <= 0)
				{
					cCustomPrefs.SetInt(PlayerPrefsString.GetServerNotice(sc.notice_type,sc.notice_seq),1,true);
					
					showPopupServerNotice(sc);
				}
			}
			else if(sc.notice_type == 3)
			{
				// Type 3 keeps no stored state and is shown on every call.
				showPopupServerNotice(sc);
			}
			else if(sc.notice_type == 4)
			{
				// Type 4 is only read here; the flag is written by the cancel handler of the ask
				// popup.
				if(cCustomPrefs.GetInt(PlayerPrefsString.GetServerNotice(sc.notice_type,sc.notice_seq),0) <= 0)
				{
					showAskPopupServerNotice(sc);
				}
			}
		}
	}
	
	void showPopupServerNotice(cServerNoticeInfo sn)
	{
		Popup.Show(sn.notice_title, sn.notice_contents);
	}
	
	void showAskPopupServerNotice(cServerNoticeInfo sn)
	{
		// Uses the ask popup type. Only pressing cancel stores the flag that hides this notice
		// from later calls.
		Popup p = Popup.Show(sn.notice_title, sn.notice_contents,Popup.Type.ASK_SEE_SERVER_NOTICE);
		p.clickCancel = delegate() { 
			
			cCustomPrefs.SetInt(PlayerPrefsString.GetServerNotice(sn.notice_type,sn.notice_seq),1,true);
			
		};
	}

	/// <summary>
	/// One server notice. The notice type chooses how procServerNotice shows it, and type and
	/// sequence together form its preference key.
	/// </summary>
	public class cServerNoticeInfo
	{
		public int notice_seq;
		public int notice_type;
		public string notice_title;
		public string notice_contents;
		
		public cServerNoticeInfo(int in_notice_seq, int in_notice_type, string in_notice_title, string in_notice_contents)
		{
			notice_seq = in_notice_seq;
			notice_type = in_notice_type;
			notice_title = in_notice_title;
			notice_contents = in_notice_contents;
		}
		
		/// <summary>
		/// Each missing field gets a default: sequence 0, type 3, so it shows on every call, and
		/// fixed placeholder title and contents.
		/// </summary>
		public cServerNoticeInfo(JsonData data)
		{
			if(data.Contains("notice_seq"))
				notice_seq = Util.ParseInt(data["notice_seq"]);
			else
				notice_seq = 0;
			
			if(data.Contains("notice_type"))
				notice_type = Util.ParseInt(data["notice_type"]);
			else
				notice_type = 3;
			
			if(data.Contains("notice_title"))
				notice_title = (string)data["notice_title"];
			else
				notice_title = "notice_title";
			
			if(data.Contains("notice_contents"))
				notice_contents = (string)data["notice_contents"];
			else
				notice_contents = "notice_contents";
			
		}
	}

	public class cNotifyInfo
	{
		/// <summary>
		/// Works as a set of active notification types. Only presence counts, and addNotifyType
		/// stores the value 1 each time.
		/// </summary>
		public Dictionary<int, int> mNotifyDic = new Dictionary<int, int>();

		// 업적
		public const int _dNOTIFY_ACHIEVE_1_REPEAT		= 1;
		public const int _dNOTIFY_ACHIEVE_2_BATTLE		= 2;
		public const int _dNOTIFY_ACHIEVE_3_HERO			= 3;
		public const int _dNOTIFY_ACHIEVE_4_EQUIPITEM	= 4;
		public const int _dNOTIFY_ACHIEVE_5_SNS			= 5;
		// 이벤트. (탐험)
		public const int _dNOTIFY_EXPLORE				= 6;

		// 수신함.
		public const int _dNOTIFY_MESSAGE_POST			= 10;			// 우편
		public const int _dNOTIFY_FRIEND_BOSS_LIST		= 11;			// 친구보스리스트
		public const int _dNOTIFY_PLUNDER				= 12;			// 약탈 (관련도시)
		public const int _dNOTIFY_GUILD_BOSS_LIST		= 13;			// 협동보스리스트

		// 설정.
		public const int _dNOTIFY_FRIEND_ACCEPT			= 21;			// 친구 요청에 동의 했습니다.
		public const int _dNOTIFY_FRIEND_REQUEST		= 22;			// 친구 신청 요청
		public const int _dNOTIFY_FRIEND_ADD_SOCIAL_POINT	= 23;		// 친구추가(소셜푸인트 추가)
		public const int _dNOTIFY_FRIEND_NEW_SNS_FRIEND		= 24;		// SNS에서 가져온 친구를 체크한다.

		public const int _dNOTIFY_NEWLAND_PLUNDER_HOMELAND	= 25;		// 신대륙 약탈 상품 - 본진
		public const int _dNOTIFY_NEWLAND_OCCUPY_LAND		= 26;		// 신대륙 점령 상품

		public const int _dNOTIFY_GUILD_STRUGGLE_ATTACKED_CASTLE	= 27;		// 길드전 성 함락됨

		// 개별 업적 (1. 2. 3. 4.) 표시를 한꺼번에 하기 위한 그룹.
		public const int _dNOTIFY_GROUP_ACHIEVE			= 1;

		public cNotifyInfo()
		{
		}

		//
		// Notify 타입 추가
		// return true : 성공적 추가 / false : 이미 추가된 타입임.
		public bool addNotifyType(int notify_type)
		{
			// Adding a type that is already present changes nothing and returns false.
			if( !mNotifyDic.ContainsKey(notify_type) )
			{
				mNotifyDic[notify_type] = 1;
				return true;
			}
			return false;
		}

		//
		// Notify 타입 삭제
		public bool clearNotifyType(int notify_type)
		{
			if( mNotifyDic.ContainsKey(notify_type) )
			{
				mNotifyDic.Remove(notify_type);
				return true;
			}
			return false;
		}

		//
		// Notify 타입 모두 삭제.
		public void clearNotifyAll()
		{
			// Clears only the eleven listed types. Types 11 and 23 to 27 stay set, as does any
			// type outside the constants.
			int[] arrDefineList = { _dNOTIFY_ACHIEVE_1_REPEAT, _dNOTIFY_ACHIEVE_2_BATTLE, _dNOTIFY_ACHIEVE_3_HERO,
									_dNOTIFY_ACHIEVE_4_EQUIPITEM, _dNOTIFY_ACHIEVE_5_SNS,
									_dNOTIFY_EXPLORE,
									_dNOTIFY_MESSAGE_POST, _dNOTIFY_GUILD_BOSS_LIST, _dNOTIFY_PLUNDER, _dNOTIFY_FRIEND_REQUEST, _dNOTIFY_FRIEND_ACCEPT
			};

			for(int i=0; i < arrDefineList.Length; ++i) clearNotifyType(arrDefineList[i]);
		}

		//
		// 특정 Notify 타입 상태 반환
		// return -1 : 실패 / return 1 : 성공
		public int getNotifyState(int notify_type)
		{
			// Returns the stored value, which addNotifyType always sets to 1, or -1 when the type
			// is absent.
			if( mNotifyDic.ContainsKey(notify_type) )
			{
				return mNotifyDic[notify_type];
			}
			return -1;
		}

		//
		// 특정 Notify 타입이 추가되어 있는가.
		public bool isNotify(int notify_type)
		{
			return mNotifyDic.ContainsKey(notify_type);
		}

		//
		// 특정 Notify 그룹이 추가되어있는가.
		// 그룹1 : 업적
		public bool isNotifyGroup(int group)
		{
			// Group 1 is true when any of types 1 to 4 is present. Type 5 is not checked, and any
			// other group number returns false.
			if( group == _dNOTIFY_GROUP_ACHIEVE ) {
				int[] arrAchieveList = { _dNOTIFY_ACHIEVE_1_REPEAT, _dNOTIFY_ACHIEVE_2_BATTLE,
										 _dNOTIFY_ACHIEVE_3_HERO, _dNOTIFY_ACHIEVE_4_EQUIPITEM,
				};
				for(int i=0; i < arrAchieveList.Length; ++i){
					if( isNotify(arrAchieveList[i]) ) return true;
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// One instance for each GlobalData; the notification flags last for as long as the singleton.
	/// </summary>
	public cNotifyInfo mNotifyInfo = new cNotifyInfo();

	/// <summary>
	/// Collects rewards for display. The constructor leaves the lists null, so clear or the add
	/// methods must create them before they are read.
	/// </summary>
	public class cRewardItems
	{
		public int type_no;
		
		//재화
		public int gold;
		public int ap;
		public int honor;
		public int star;
		public List<cRewardItemInfo> items;
		public List<int> heros;
		public List<cEquipInfo> equips;
		
		public cRewardItems()
		{
		}
		
		/// <summary>
		/// Zeroes the currencies and replaces the three lists with empty ones.
		/// </summary>
		public void clear()
		{
			gold	= 0;
			ap		= 0;
			honor	= 0;
			star	= 0;
			items	= new List<cRewardItemInfo>();
			heros	= new List<int>();
			equips	= new List<cEquipInfo>();
		}
		
		/// <summary>
		/// Type 10 adds to honor rather than the item list. The honor goes to
		/// GlobalData.Instance.mRewardItems, which is this object only when the method is called on
		/// that shared instance.
		/// </summary>
		public void addItem( int item_type, int item_info_no, int add_cnt)
		{
			if( items == null )
			{
				items	= new List<cRewardItemInfo>();
			}
			
			switch(item_type)
			{
			case 10:
				GlobalData.Instance.mRewardItems.honor += add_cnt;
				break;
			default:
				cRewardItemInfo item = new cRewardItemInfo(item_info_no,add_cnt);
				items.Add(item);
				break;
			}
		}
		
		/// <summary>
		/// Creates the list if needed and appends the hero info number; repeated numbers are kept.
		/// </summary>
		public void addHero( int hero_info_no )
		{
			if( heros == null )
			{
				heros	= new List<int>();
			}
			heros.Add(hero_info_no);
		}

		public void addEquip( cEquipInfo equip )
		{ 
			if( equips == null )
			{ 
				equips	= new List<cEquipInfo>();
			}

			equips.Add(equip); 
		}
		
		/// <summary>
		/// Item info number and added count for one rewarded item, stored exactly as given.
		/// </summary>
		public class cRewardItemInfo
		{
			public int item_info_no;
			public int add_cnt;
			
			public cRewardItemInfo(int item_info_no, int add_cnt)
			{
				this.item_info_no = item_info_no;
				this.add_cnt = add_cnt;
			}
		}
	}

	/// <summary>
	/// Created with the object and exposed read-only through BoostInfo. Callers can still change
	/// its contents but cannot replace it.
	/// </summary>
	MetaData.tBoostData		mBoostInfo = new MetaData.tBoostData();
	public MetaData.tBoostData BoostInfo
	{
		get		{	return mBoostInfo;	}
	}

	/// <summary>
	/// Shader cache keyed by skeleton index; filled once by BuildSkletonShader and read by
	/// GetSpineShader.
	/// </summary>
	Dictionary<int, Shader>	mSpineShader = new Dictionary<int, Shader>();
}

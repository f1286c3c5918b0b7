/*
 * Loads the stage event definitions for one event number from the "db" asset bundle and builds one
 * cStageEventPlayer per event time. Each player holds a sequence of components, and every
 * component is also attached as an observer of this manager. PlayEvent picks the player for an
 * event time, publishes this manager as the current one, hides chat and team effects, and may
 * offer a skip button. Finish undoes those changes and fires the one-shot OnFinishCallback.
 * Hero-change events swap both teams for temporary ones through ChangeHero, and
 * RestoreStageEventHero puts the backed-up teams and actors back. SetCore must be called before
 * anything that touches mCore.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class cStageEventManager : cSubject
{
	public delegate void FinishDelegte();

	public enum EEventTime
	{
		WaveStartPrefix = 0,	// ウェーブ開始演出に使用するイベント時刻のプレフィックス
		WaveEndPrefix = 100,	// ウェーブ終了演出に使用するイベント時刻のプレフィックス
		EndGame = 99,			// ゲーム終了演出に使用するイベント時刻
	}
	

	/// <summary>
	/// Battle core given by SetCore. Finish, PlayEvent, ChangeHero and MakeActors all dereference
	/// it, so it must be set first.
	/// </summary>
	private cBattleCoreBase mCore;

	public FinishDelegte OnFinishCallback = null;
	public FinishDelegte OnSetHeroCallback = null;

	/// <summary>
	/// Maps event_time to the player built for it. Dictionary.Add throws on a repeated key, so two
	/// forms with the same event_time in one load fail.
	/// </summary>
	private Dictionary<int, cStageEventPlayer> mPlayerList = new Dictionary<int, cStageEventPlayer>();
	private int mCurrentPlayerIndex;
	/// <summary>
	/// Player of the event now running. PlayEvent sets it and Finish clears it. IsContainSkill and
	/// MakeActors treat null as "no event running".
	/// </summary>
	private cStageEventPlayer mPlayer;
	
	/// <summary>
	/// Forms returned by the last load. GetEvent searches this list, not mPlayerList.
	/// </summary>
	private List<DataFormStageEvent> mStageEventList;

	/// <summary>
	/// Original team infos, captured on the first ChangeHero. RestoreStageEventHero writes them
	/// back into the core.
	/// </summary>
	private cTeamInfo mUserTeamInfo;
	private cTeamInfo mEnemyTeamInfo;
	/// <summary>
	/// True from the first hero change until RestoreStageEventHero. While true, later hero changes
	/// keep the original backup instead of overwriting it with temporary teams.
	/// </summary>
	private bool mIsBackupMyHero;
	/// <summary>
	/// Actors of the original teams. They are hidden rather than destroyed during a hero change and
	/// re-registered on restore.
	/// </summary>
	private List<cActor> mOriginalActorList = new List<cActor>();
	/// <summary>
	/// Whether a skip button was registered, so Finish knows to close it.
	/// </summary>
	private bool mIsSkipButton = false;

	/// <summary>
	/// Manager whose event is playing. PlayEvent sets it, and Finish clears it only if it still
	/// points at this instance.
	/// </summary>
	private static cStageEventManager gCurrentStageEventManager = null;
	public static cStageEventManager CurrentStageEventManager {
		get { return gCurrentStageEventManager; }
	}

	public void SetCore(cBattleCoreBase core)
	{
		mCore = core;
	}
	
	/// <summary>
	/// Builds a fresh DataStageEvent on every call by reading the "db" asset bundle. Nothing is
	/// cached between loads.
	/// </summary>
	private DataStageEvent LoadData()
	{
		DataStageEvent stage_event_data = new DataStageEvent();

		IDBReader reader = new DBReaderStageEvent(stage_event_data);
		
		AssetBundleOperation op = AssetBundleManager.Instance.GetAssetBundleOperation("db");
		
		reader.Read(op);

		return stage_event_data;
	}
	
	/// <summary>
	/// Builds one player per form. Only detail entries with target_no above 0 become components,
	/// and entries the factory returns null for are skipped, so a player may end up empty.
	/// </summary>
	private void LoadPlayer()
	{
		mCurrentPlayerIndex = 0;
		for (int stage_event_index = 0; stage_event_index < mStageEventList.Count; stage_event_index++)
		{
			DataFormStageEvent form = mStageEventList[stage_event_index];

			cStageEventPlayer player = new cStageEventPlayer();
			for (int detail_index = 0; detail_index < form.detail_info.Length; detail_index++)
			{
				if (form.detail_info[detail_index].target_no > 0)
				{
					cStageEventComponent component = cStageEventComponentFactory.Get(form.detail_info[detail_index]);
					if (component != null)
					{
						player.Add(component);

						// カメラ演出等々の際にリスナーとして登録
						this.Attach(component);
					}
				}
			}
			mPlayerList.Add(form.event_time, player);
		}
	}
	
	/// <summary>
	/// -1 means nothing has been loaded yet. Only Load records the number afterwards.
	/// </summary>
	private int mCurrentStageEventNo = -1;
	// 1ウェーブのみ読み込み
	public void Load(int stage_event_no)
	{
		if (mCurrentStageEventNo == stage_event_no)
		{
			return;
		}
		
		DataStageEvent stage_event_data = LoadData();
		
		// Keeps only the forms that ToList returns for this event number.
		mStageEventList = stage_event_data.ToList(stage_event_no);

		LoadPlayer();

		mCurrentStageEventNo = stage_event_no;
	}

	// 1ウェーブのみ読み込み
	public void LoadMission(int stage_event_no)
	{
		if (mCurrentStageEventNo == stage_event_no)
		{
			return;
		}
		
		DataStageEvent stage_event_data = LoadData();
		
		// Same as Load, but passes 0 as ToList's second argument and does not record the number;
		// LoadScenario passes 1.
		mStageEventList = stage_event_data.ToList(stage_event_no, 0);
		
		LoadPlayer();
	}
	
	// 1ウェーブのみ読み込み
	public void LoadScenario(int stage_event_no)
	{
		if (mCurrentStageEventNo == stage_event_no)
		{
			return;
		}
		
		DataStageEvent stage_event_data = LoadData();
		
		mStageEventList = stage_event_data.ToList(stage_event_no, 1);
		
		LoadPlayer();
	}

	/// <summary>
	/// Asks every player built by the last load to preload its components.
	/// </summary>
	public void PreLoad()
	{
		Dictionary<int, cStageEventPlayer>.Enumerator ie = mPlayerList.GetEnumerator();
		while (ie.MoveNext()) {
			ie.Current.Value.PreLoad();
		}
	}
	
	/// <summary>
	/// Runs when the player runs out of components, when the skip button is pressed, or when
	/// PlayEvent finds no player. When the player's own callback re-enters this method, the inner
	/// call finds the callback already nulled, so the shared steps run twice but the callback fires
	/// only once.
	/// </summary>
	public void Finish()
	{
		if ( mIsSkipButton )
		{
			mIsSkipButton = false;
			cUISkipEvent.Close();
		}

		if (mPlayer != null)
		{
			mPlayer.Finish();
			mPlayer = null;
		}
		
		// ESC演出終了後とはいえマーカーが半透明なままになるのはおかしいので
		cFader.restoreColor();
		
		// 効果音ループを止める
		ESoundManager.Instance.StopEffectLoopSound();
		
		// Restores BGM and sound volumes from saved preferences, defaulting to 0.8 each.
		ESoundManager.Instance.VolumeChange2(
			cCustomPrefs.GetFloat(PlayerPrefsString.GetBGMVolume(), 0.8f),
			cCustomPrefs.GetFloat(PlayerPrefsString.GetSoundVolume(), 0.8f)
			);
		
		cChatManager.Instance.ActiveChat(true);
		mCore.EnemyTeam.ShowEffect(true);
		mCore.UserTeam.ShowEffect(true);
		
		if (this.OnFinishCallback != null)
		{
			// Observers get the finish notice only when a finish callback is waiting. The callback
			// is captured and cleared before it runs, so it fires only once even if it starts
			// another event.
			this.Notify(new cStageEventFinish());
			FinishDelegte onFinishCallback = this.OnFinishCallback;
			this.OnFinishCallback = null;
			onFinishCallback();
		}
		
		if (gCurrentStageEventManager == this)
		{
			gCurrentStageEventManager = null;
		}
	}

	private void SetHeroFinish()
	{
		cFader.FadeIn(0.5f, false);
		
		if (this.OnSetHeroCallback != null)
		{
			FinishDelegte onSetHeroCallback = this.OnSetHeroCallback;
			this.OnSetHeroCallback = null;
			onSetHeroCallback();
		}
	}
	
	/// <summary>
	/// Linear search returning the first form with this event time, or null when none matches or
	/// nothing is loaded.
	/// </summary>
	private DataFormStageEvent GetEvent(int event_time)
	{
		for (int i = 0; i < mStageEventList.Count; i++)
		{
			if (mStageEventList[i].event_time == event_time)
			{
				return mStageEventList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The team infos are captured only while the fields are null, so the originals are not
	/// replaced by temporary teams. The coroutine runs on the battle view and ends when MakeActors
	/// has built every actor.
	/// </summary>
	public IEnumerator ChangeHero(int event_time, DataFormStageHeroEvent form)
	{
		if (mUserTeamInfo == null)
		{
			mUserTeamInfo = mCore.UserTeam;
		}
		
		if (mEnemyTeamInfo == null)
		{
			mEnemyTeamInfo = mCore.EnemyTeam;
		}
		
		cBattleView view = cBattleView.ViewInstance;
		
		this.ChangeHeroData(form);
		
		yield return view.StartCoroutine(this.MakeActors(event_time));
	}
	
	/// <summary>
	/// On the first call, marks the original heroes, plus the helper if any, inactive, hides their
	/// actors at alpha 0 and saves them. On later calls, it destroys the temporary actors from the
	/// previous change instead. Both branches then rebuild both teams from the form.
	/// </summary>
	private void ChangeHeroData(DataFormStageHeroEvent form)
	{
        if (!mIsBackupMyHero)
		{
            List<cHeroInfo> list;
            #region UserTeam
            //現在味方チームをいったん非アクティブに
            list = mUserTeamInfo.GetHeroList();
            if (mCore.Helper != null)
            {
                list.Add(mCore.Helper);
            }
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Active = false;

                cActor actor = cActorManager.Instance.GetActor(list[i]);
                if (actor == null)
                {
                    continue;
                }
                mOriginalActorList.Add(actor);
                actor.SetAlpha(0.0f, 0.0f);
            }
            #endregion

            #region EnemyTeam

            //エネミーチームをいったん非アクティブに
            list = mEnemyTeamInfo.GetHeroList();
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Active = false;

                cActor actor = cActorManager.Instance.GetActor(list[i]);
                if (actor == null)
                {
                    continue;
                }
                mOriginalActorList.Add(actor);
                actor.SetAlpha(0.0f, 0.0f);
            }
            #endregion

            mIsBackupMyHero = true;
		}
		else
		{
			cActorManager.Instance.DestroyUserActor();
			cActorManager.Instance.DestoryEnemyActor();
		}
		
		cActorManager.Instance.Init(false);
		
		int[] positionIndex = LocalDefine.PositionIndex;

        #region ヒーロー情報をもとに、キャラクターを生成している
        // Replaces the core's team with a new one; the original is still held in mUserTeamInfo.
        this.mCore.UserTeam = new cTeamInfo(this.mCore);
		this.mCore.UserTeam.init();
		
		for (int hero_index = 0; hero_index < form.user_hero_info_no.Length; hero_index++)
		{
			int i = hero_index;
			int hero_info_no = form.user_hero_info_no[hero_index];
			int pos_index = hero_index;
			
			// A 0 marks an empty slot. hero_index still advances, so each hero keeps the position
			// of its array slot.
			if (hero_info_no == 0) continue;
			
			// -1 means the lord's hero. When there is no lord form, a fixed hero number is used
			// instead.
			if (hero_info_no == -1)
			{
				if (GlobalData.Instance.LordInfo == null || GlobalData.Instance.LordInfo.Form == null)
				{
					hero_info_no = 1169;
				}
				else
				{
					hero_info_no = GlobalData.Instance.LordInfo.Form.ippn_hero_info_no;
				}
			}
			
			cHeroInfo heroInfo = new cHeroInfo(i, cDataUtil.GetDataFormHero(hero_info_no));
			heroInfo.IsEnemy = false;
			heroInfo.LevelInfo.Level = 1;
			heroInfo.Init();
			heroInfo.SetDefaultSkillLevel();
			// PositionIndex gives a cell on a grid three wide. For example, cell 4 becomes (1, 1)
			// and cell 7 becomes (1, 2).
			heroInfo.position = new Point2D(positionIndex[pos_index] % 3, positionIndex[pos_index] / 3);
			
			heroInfo.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(heroInfo.hero_info_no));

			this.mCore.UserTeam.SetHero(heroInfo, heroInfo.IsLeader);
		}
        #endregion
        #region //UI

        //UIをここで更新している
		cBattleView view = cBattleView.ViewInstance;
		if (view != null && view.BattleUI != null && view.BattleUI.HeroBoxManager != null)
		{
			view.BattleUI.HeroBoxManager.ClearHeroBox();
			view.BattleUI.HeroBoxManager.SetData(mCore.UserTeam.GetHeroList());
		}
        #endregion
        #region EnemyTeam
        this.mCore.EnemyTeam = new cTeamInfo(this.mCore);
		this.mCore.EnemyTeam.init();
		this.mCore.EnemyTeam.AddObserver(view.BattleUI.MissionManager);
		for (int hero_index = 0; hero_index < form.enemy_hero_info_no.Length; hero_index++)
		{
			int i = hero_index;
			int hero_info_no = form.enemy_hero_info_no[hero_index];
			int pos_index = hero_index;
			
			if (hero_info_no == 0) continue;

			if (hero_info_no == -1)
			{
				if (GlobalData.Instance.LordInfo == null || GlobalData.Instance.LordInfo.Form == null)
				{
					hero_info_no = 1169;
				}
				else
				{
					hero_info_no = GlobalData.Instance.LordInfo.Form.ippn_hero_info_no;
				}
			}
			
			cHeroInfo heroInfo = new cHeroInfo(i, cDataUtil.GetDataFormHero(hero_info_no));
			heroInfo.IsEnemy = true;
			heroInfo.LevelInfo.Level = 1;
			heroInfo.Init();
			heroInfo.SetDefaultSkillLevel();
			heroInfo.position = new Point2D(positionIndex[pos_index] % 3, positionIndex[pos_index] / 3);

			heroInfo.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(heroInfo.hero_info_no));
			
			// Enemy heroes are never set as leader.
			this.mCore.EnemyTeam.SetHero(heroInfo, false);
		}
        #endregion
    }
	
	/// <summary>
	/// Looks at the components of the current player that have not started yet and stops at the
	/// first hero-change component. Battle forms with function 3 set the first flag and function 4
	/// the second, when their attacker slot matches the hero's position. With no running player,
	/// both flags stay false.
	/// </summary>
	private void IsContainSkill(int event_time, cHeroInfo hero, out bool contain_skill1, out bool contain_skill2)
	{
		contain_skill1 = false;
		contain_skill2 = false;
		if (mPlayer == null)
		{
			return;
		}
		List<cStageEventComponent> list = mPlayer.GetComponentListWithCurrentIndex();
		for (int i = 0; i < list.Count; i++)
		{
			// 移動演出の区切り以降は参照しない
			if (list[i] is cStageEventComponentHeroChange)
			{
				break;
			}
			
			cStageEventComponentBattle battle = list[i] as cStageEventComponentBattle;
			if (battle == null)
			{
				continue;
			}
			
			List<DataFormStageBattleEvent> form_list = battle.GetDataList();
			if (form_list == null)
			{
				continue;
			}
			
			for (int j = 0; j < form_list.Count; j++)
			{
				DataFormStageBattleEvent form = form_list[j];
				
				// スキル1を使用する場合
				if (!contain_skill1 && form.function == 3)
				{
					if (!hero.IsEnemy)
					{
						if (form.attacker >= 1 && form.attacker <= 5)
						{
							int position_sequence = form.attacker - 1;
							Point2D position = LocalDefine.GetHeroPositionBySequence(position_sequence);
							if (hero.position == position)
							{
								contain_skill1 = true;
							}
						}
					}
					else
					{
						if (form.attacker >= 101 && form.attacker <= 105)
						{
							int position_sequence = form.attacker - 1;
							// Enemy attackers 101–105 map to the same sequence as user attackers
							// 1–5. For example, attacker 103 gives position_sequence 102, then
							// sequence 2, the same cell as user attacker 3.
							Point2D position = LocalDefine.GetHeroPositionBySequence(position_sequence - 100);
							if (hero.position == position)
							{
								contain_skill1 = true;
							}
						}
					}
				}
				
				// スキル2を使用する場合
				if (!contain_skill2 && form.function == 4)
				{
					if (!hero.IsEnemy)
					{
						if (form.attacker >= 1 && form.attacker <= 5)
						{
							int position_sequence = form.attacker - 1;
							Point2D position = LocalDefine.GetHeroPositionBySequence(position_sequence);
							if (hero.position == position)
							{
								contain_skill2 = true;
							}
						}
					}
					else
					{
						if (form.attacker >= 101 && form.attacker <= 105)
						{
							int position_sequence = form.attacker - 1;
							Point2D position = LocalDefine.GetHeroPositionBySequence(position_sequence - 100);
							if (hero.position == position)
							{
								contain_skill2 = true;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Creates actors for the current teams and loads effects sized by IsContainSkill. User actors
	/// wait one frame each, and if the event has ended meanwhile, the user loop stops. The enemy
	/// loop still runs.
	/// </summary>
	private IEnumerator MakeActors(int event_time)
	{
		cBattleView view = cBattleView.ViewInstance;

		int runType = GlobalData.Instance.GetHeroRunType();

		cBattleControllerLoader loader = mCore.BattleController.BCLoader;
		cActorManager actorManager = cActorManager.Instance;

		List<cHeroInfo> heroList = mCore.UserTeam.GetHeroList();
		cHeroInfo heroInfo = null;

		bool contain_skill1 = false;
		bool contain_skill2 = false;
	
		for (int i = 0; i < heroList.Count; i++)
		{
			heroInfo = heroList[i];

			loader.SetInitStatus(heroInfo, true);

			cActor actor = loader.MakeActor(heroInfo);

			actorManager.SetUserActor(heroInfo.position.x, heroInfo.position.y, actor);
			
			// User actors start invisible at their initial position only when event_time is below
			// 10 and runType is 0 or 1. Otherwise they appear at their base position facing their
			// base direction.
			if (event_time < 10 && (runType == 0 || runType == 1))
			{
				actor.SetInitPosition();
				actor.Idle(true);
				actor.SetAlpha(0.0f, 0.0f);
			}
			else
			{
				actor.SetBasePosition();
				actor.SetBaseLookAt();
				actor.Idle(true);
				actor.SetAlpha(1.0f, 0.0f);
			}
			
			if (actor.ActorUI != null)
			{
				actor.ActorUI.ShowAddtiveIcon(false);
			}

			yield return new WaitForEndOfFrame();
			
			if (mPlayer == null)
			{
				break;
			}

			IsContainSkill(event_time, heroInfo, out contain_skill1, out contain_skill2);

			// エフェクトを先に読む
			loader.LoadHeroEffect(heroInfo,contain_skill1,contain_skill2);
			loader.ieLoadAnimationObjectsAndEffectsHero(heroInfo,contain_skill1,contain_skill2);
		}

		heroList = mCore.EnemyTeam.GetHeroList();
		for (int i = 0; i < heroList.Count; i++)
		{
			heroInfo = heroList[i];

			loader.SetInitStatus(heroInfo, false);

			cActor actor = loader.MakeActor(heroInfo);

			actorManager.SetEnemyActor(heroInfo.position.x, heroInfo.position.y, actor);

			// For enemies, runType 0 or 2 gives the hidden initial placement instead.
			if (runType == 0 || runType == 2)
			{
				actor.SetInitPosition();
				actor.SetAlpha(0.0f, 0.0f);
				actor.Idle(true);
			}
			else
			{
				actor.SetBasePosition();
				actor.SetBaseLookAt();
				actor.Idle(true);
				actor.SetAlpha(1.0f, 0.0f);
			}
			if (actor.ActorUI != null)
			{
				actor.ActorUI.ShowAddtiveIcon(false);
			}

			IsContainSkill(event_time, heroInfo, out contain_skill1, out contain_skill2);

			// エフェクトを先に読む
			loader.LoadHeroEffect(heroInfo,contain_skill1,contain_skill2);
			loader.ieLoadAnimationObjectsAndEffectsHero(heroInfo,contain_skill1,contain_skill2);
		}
	}

	/// <summary>
	/// When a backup exists, fades out, reinstalls the original teams, destroys the temporary
	/// actors and re-registers the saved ones. Otherwise it only shows and reactivates living
	/// heroes. Either way, the backup is cleared and the camera reset.
	/// </summary>
	public IEnumerator RestoreStageEventHero()
	{
        cBattleView view = cBattleView.ViewInstance;

		bool is_fade = false;
		
		if (mIsBackupMyHero)
		{
			// Waits for the duration FadeOut returns, so the swap happens behind a fully faded
			// screen.
			yield return new WaitForSeconds(cFader.FadeOut(0.3f, false));

			yield return new WaitForEndOfFrame();

			is_fade = true;

			cActorManager actorManager = cActorManager.Instance;
			
			this.mCore.UserTeam = mUserTeamInfo;
			this.mCore.EnemyTeam = mEnemyTeamInfo;
			
			actorManager.DestroyUserActor();
			actorManager.DestoryEnemyActor();

			for (int i = 0; i < mOriginalActorList.Count; i++)
			{
				actorManager.SetActor(mOriginalActorList[i]);
				// Dead heroes, summons and the helper stay invisible but are still marked active,
				// like every saved actor.
				if (mOriginalActorList[i].HeroInfo.IsDead || 
				    mOriginalActorList[i].HeroInfo.HeroType == cHeroInfo.EHeroType.SummonHero ||
				    mCore.Helper == mOriginalActorList[i].HeroInfo)
				{
					mOriginalActorList[i].SetAlpha(0.0f, 0.0f);
				}
				else
				{
					mOriginalActorList[i].SetAlpha(1.0f, 0.0f);
				}
				mOriginalActorList[i].SetBasePosition();
				mOriginalActorList[i].SetBaseLookAt();
				mOriginalActorList[i].Idle(true);
				mOriginalActorList[i].HeroInfo.Active = true;
			}

			if (view != null && view.BattleUI != null)
			{
				view.BattleUI.UIRootObject.SetActive(true);

				if (view.BattleUI.HeroBoxManager != null)
				{
					view.BattleUI.HeroBoxManager.ClearHeroBox();
					view.BattleUI.HeroBoxManager.SetData(mCore.UserTeam.GetHeroList());
				}
			}
		}
		else
		{
			cTeamInfo team = this.mCore.UserTeam;
			
			List<cHeroInfo> list = team.GetHeroListWithAlive();
			
			for (int i = 0; i < list.Count; i++)
			{
				cActor actor = cActorManager.Instance.GetActor(list[i]);

				if (actor == null) continue;

				actor.SetAlpha(1.0f, 0.0f);
				actor.SetBasePosition();
				actor.SetBaseLookAt();
				actor.Idle(true);

				actor.HeroInfo.Active = true;
			}
			
			team = this.mCore.EnemyTeam;
			
			list = team.GetHeroListWithAlive();
			
			for (int i = 0; i < list.Count; i++)
			{
				cActor actor = cActorManager.Instance.GetActor(list[i]);

				if (actor == null) continue;

				actor.SetAlpha(1.0f, 0.0f);
				actor.SetBasePosition();
				actor.SetBaseLookAt();
				actor.Idle(true);

				actor.HeroInfo.Active = true;
			}

			if (view != null && view.BattleUI != null)
			{
				view.BattleUI.UIRootObject.SetActive(true);
			}
		}

		mOriginalActorList.Clear();
		mIsBackupMyHero = false;
		
		if (view != null)
		{
			view.AnimationManager.RestoreCameraImmediately(true);
		}

        // Assets are unloaded and a garbage collection is forced only after a team swap, before
        // fading back in.
        if (is_fade)
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
            GC.WaitForPendingFinalizers();

            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(cFader.FadeIn(0.3f, false));
        }
    }
	
	/// <summary>
	/// Returns false when no player exists for this time, and Finish has then already run the
	/// finish callback. Otherwise it returns Play's result, which is false when the player had
	/// nothing to play.
	/// </summary>
	public bool PlayEvent(int event_time)
	{
		gCurrentStageEventManager = this;
		
		cChatManager.Instance.ActiveChat(false);
		
		if (!mPlayerList.ContainsKey(event_time))
		{
			this.Finish();
			return false;
		}
		
		this.mPlayer = mPlayerList[event_time];
		
		// Offers the skip button in every case except while tutorial number 101 is current.
		if (cTutorialManager.Instance.CurrentTutorial == null || (cTutorialManager.Instance.CurrentTutorial != null && cTutorialManager.Instance.CurrentTutorial.tutorial_no != 101))
		{
			// Skipping closes any story dialog without its completion handler and then finishes
			// the event.
			mIsSkipButton = cUISkipEvent.SkipEventCallback(null, delegate()
			{
				cStoryDialogBox.OnComplete = null;
				cStoryDialogBox.closeStory();
				this.Finish();
			});
			
			if (mIsSkipButton)
			{
				cUISkipEvent.ShowSkipButtonDelay(3.0f);
			}
		}
		
		mCore.EnemyTeam.ShowEffect(false);
		mCore.UserTeam.ShowEffect(false);
		
		// The player's end is routed into this manager's Finish, which restores chat, effects and
		// sound.
		mPlayer.OnFinishCallback = delegate()
		{
			this.Finish();
		};
		return mPlayer.Play();
	}
	
	/// <summary>
	/// Checks the loaded forms, so an event time counts as present even when its player got no
	/// components.
	/// </summary>
	public bool IsStageEventExist(int event_time)
	{
		DataFormStageEvent form = GetEvent(event_time);
		if (form == null)
		{
			return false;
		}
		return true;
	}
	
	public bool IsStageEventHeroChangeExist(int event_time)
	{
		DataFormStageEvent form = GetEvent(event_time);
		if (form == null || form.detail_info == null)
		{
			return false;
		}
		for (int i = 0; i < form.detail_info.Length; i++)
		{
			// ヒーロー変更イベント
			if (form.detail_info[i].type == 5)
			{
				return true;
			}
		}
		return false;
	}
}

/// <summary>
/// Plays its components one after another. Each component's finish callback calls Play again, which
/// advances to the next component until the list runs out.
/// </summary>
public class cStageEventPlayer
{
	public delegate void FinishDelegate();

	public FinishDelegate OnFinishCallback = null;
	
	private List<cStageEventComponent> mComponentList = new List<cStageEventComponent>();
	private int mCurrentIndex;

	public cStageEventPlayer()
	{
		mCurrentIndex = 0;
	}
	
	public void Add(cStageEventComponent component)
	{
		mComponentList.Add(component);
	}
	
	/// <summary>
	/// Unloads every component. Only when a callback is waiting does it empty the list and fire the
	/// callback once. After that, a later Play finds the list empty and finishes at once.
	/// </summary>
	public void Finish()
	{
		UnLoad();
		if (OnFinishCallback != null) {
			mComponentList.Clear();
			FinishDelegate onFinishCallback = OnFinishCallback;
			OnFinishCallback = null;
			onFinishCallback();
		}
	}

	/// <summary>
	/// Worked example with two components: the first call plays component 0 and sets the index to
	/// 1, and its finish plays component 1 and sets the index to 2. The next finish sees 2 &gt;= 2,
	/// calls Finish and returns false. A null entry ends the chain the same way.
	/// </summary>
	public bool Play()
	{
		if (mComponentList.Count <= 0)
		{
			this.Finish();
			return false;
		}
		
		if (mCurrentIndex >= mComponentList.Count)
		{
			this.Finish();
			return false;
		}
		
		cStageEventComponent component = mComponentList[mCurrentIndex];

		if (component == null)
		{
			this.Finish();
			return false;
		}
		
		// The index advances before the component plays, so a component that finishes at once
		// re-enters Play on the next entry instead of repeating itself.
		mCurrentIndex++;

		component.OnFinishCallback = delegate () {
			this.Play();
		};
		
		component.Play();

		return true;
	}
	
	public void PreLoad()
	{
		for (int i = 0; i < mComponentList.Count; i++)
		{
			mComponentList[i].PreLoad();
		}
	}
	
	public void UnLoad()
	{
		for (int i = 0; i < mComponentList.Count; i++)
		{
			mComponentList[i].UnLoad();
		}
	}
	
	/// <summary>
	/// Returns the live list, not a copy.
	/// </summary>
	public List<cStageEventComponent> GetComponentList()
	{
		return mComponentList;
	}
	
	/// <summary>
	/// Returns a new list of the components after the one now playing, because the index was
	/// already advanced when that component started.
	/// </summary>
	public List<cStageEventComponent> GetComponentListWithCurrentIndex()
	{
		List<cStageEventComponent> list = new List<cStageEventComponent>();
		
		for (int i = mCurrentIndex; i < mComponentList.Count; i++)
		{
			list.Add(mComponentList[i]);
		}
		
        return list;
    }
}

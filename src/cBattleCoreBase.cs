using System.Collections.Generic;
using LitJson;

public abstract class cBattleCoreBase : cFakeMonoBehaviour
{
#region enum
	public enum EState
	{
		Wait,
		Normal,
		NormalAction,
		SkillAction,
		ItemAction,
		Pause,
		EndGame,
		Formation,
		Focus,
		Support,
		Tag,
		LordCommand,
		TutorialRaidNormal,
		TutorialRaidWait,
		TutorialRaidSkillWait,
		TutorialNormal,
		TutorialWait,
		ExtraTime,
		ReviveWait,
		Cheat,
	};

	public enum EFormationType
	{
		Normal,
		Attack,
		Defence
	};
#endregion
    public const float HELPER_TAG_TIME = 30.0f;

#region member variable
	cBattleController _controller;
	cBattleCommandManager mBattleCommandManager;
    public cBattleCommandBase CurrentCommand
    {
        get
        {
            return mCurrentCommand;
        }
    }
    cBattleCommandBase mCurrentCommand;
	EState mBattleState = EState.Wait;
    cTeamInfo mUserTeam;
    cTeamInfo mEnemyTeam;

	public List<cTalent> EnemyTalentList = null;
	public List<cTalent> AttackerTalentList = null;

	cHeroInfo mHelper;
	public float HelperTagRemainTime;

	cAdditiveManager mAdditiveManager;
	float mAdditiveTick = 0.0f;

	cComboSkillList mUserComboskillList;
	cComboSkillList mEnemyComboskillList;

	cItemManager mItemManager;
    bool mbTutoNormal;

    bool mIsSimulateCoreBattleSkip = false;
    int m_nMissionUserTeamTurn;
    int m_nMissionEnemyTeamTurn;
#endregion

#region property
	public cBattleController BattleController
	{
		get
		{
			return _controller;
		}
	}

	public cBattleCommandManager BattleCommandManager
	{
		get
		{
			return mBattleCommandManager;
		}
	}


	// User 팀 정보
	public cTeamInfo UserTeam
	{
		get
		{
			return mUserTeam;
		}
		set
		{
			mUserTeam = value;
		}
	}
	
	// Enemy 팀 정보
	public cTeamInfo EnemyTeam
	{
		get
		{
			return mEnemyTeam;
		}
		set
		{
			mEnemyTeam = value;
		}
	}
	
	// 도우미
	public cHeroInfo Helper
	{
		get
		{
			return mHelper;
		}
		set
		{
			mHelper = value;
            mCoreNotifier.Notify(new cHelperChange(mHelper));
		}
	}

	public cAdditiveManager AdditiveManager
	{
		get 
		{
			return mAdditiveManager;
		}
	}

	public EState BattleState
	{
		get
		{
			return mBattleState;
		}
		set
		{
			mBattleState = value;
		}
	}

	public cComboSkillList UserComboskillList
	{
		get
		{
			return mUserComboskillList;
		}
	}

	public cComboSkillList EnemyComboskillList
	{
		get
		{
			return mEnemyComboskillList;
		}
	}

	public cItemManager ItemManager
	{
		get
		{
			return mItemManager;
		}
	}

    public bool BTutoNormal
    {
        get
        {
            return mbTutoNormal;
        }
    }

    public bool IsSimulateCoreBattleSkip{
        get{
            return mIsSimulateCoreBattleSkip;
        }
    }

    public void SetSimulateCoreBattleSkip(bool is_skip){
        this.mIsSimulateCoreBattleSkip = is_skip;
    }


    public int nMissionUserTeamTurn{ get { return m_nMissionUserTeamTurn;} }
    public int nMissionEnemyTeamTurn { get { return m_nMissionEnemyTeamTurn; } }
    public int nMissionTeamTurn { get { return m_nMissionUserTeamTurn + m_nMissionEnemyTeamTurn; } }

    Stack<bool> mReviveStack = new Stack<bool>();
    public bool IsRevive
    {
        get
        {
            return (mReviveStack.Count > 0);
        }
        set
        {
            if (value)
            {
                mReviveStack.Push(true);
            }
            else
            {
                mReviveStack.Pop();
            }
        }
    }
#endregion
    cSubject mCoreNotifier;
    public void AddObserver(IObserver observer)
    {
        mCoreNotifier.Attach(observer);
    }

    public void RemoveObserver(IObserver observer)
    {
        mCoreNotifier.Deatch(observer);
    }

    public void Notify(cSubjectParam param)
    {
        mCoreNotifier.Notify(param);
    }
	public cBattleCoreBase(cBattleController controller) : base(controller)
	{
		_controller = controller;
		mAdditiveManager = new cAdditiveManager(this);
	}

	public void Init()
	{
		mUserTeam = new cTeamInfo(this);
		mEnemyTeam = new cTeamInfo(this);
		mUserTeam.init();
		mEnemyTeam.init();
		mBattleCommandManager = new cBattleCommandManager( this );
		mUserComboskillList = new cComboSkillList( this );
		mEnemyComboskillList = new cComboSkillList( this );
		mItemManager = new cItemManager(this);
        mCoreNotifier = new cSubject();

        GlobalData.Instance.UserInfo.FormatItemUsed();
        cFuryObjectData.InitValue();

		HelperTagRemainTime = 0.0f;
        m_nMissionUserTeamTurn = 0;
        m_nMissionEnemyTeamTurn = 0;

        mReviveStack.Clear();
	}

	public void Restart()
	{
		mUserTeam = new cTeamInfo(this);
		mEnemyTeam = new cTeamInfo(this);
		mUserTeam.init();
		mEnemyTeam.init();
		mBattleCommandManager = new cBattleCommandManager( this );
		mEnemyComboskillList = new cComboSkillList( this );
		mItemManager = new cItemManager(this);

        GlobalData.Instance.UserInfo.FormatItemUsed();
		cFuryObjectData.InitValue();

        HelperTagRemainTime = 0.0f;
        mReviveStack.Clear();
	}

	public void SetState(EState state)
	{
        if (mBattleState == EState.SkillAction && BattleController.ShowAddtiveIcon)
        {
            BattleController.View.BattleUI.UpdateShowAddtiveIcon(true, true);
        }
		mBattleState = state;
        if (mBattleState == EState.SkillAction && BattleController.ShowAddtiveIcon)
        {
            BattleController.View.BattleUI.UpdateShowAddtiveIcon(false, false);
        }
        if (mBattleState == EState.TutorialRaidNormal)
        {
            this.mbTutoNormal = true;
        }
        else
        {
            this.mbTutoNormal = false;
        }

        if (mBattleState == EState.EndGame)
        {
            if (!GlobalData.Instance.IsSimulateBattle)
            {
                if (GlobalData.Instance.BattleSimulateDataManager != null)
                {
                    if(GlobalData.Instance.IsSimulateCore())
                    {
                        if(this.UserTeam.IsAllDead || this.EnemyTeam.IsAllDead)
                        {
                            bool isReplayCancel = false;
                            if( ( GlobalData.Instance.BattleSimulateDataManager.IsUserWin && this.UserTeam.IsAllDead ) ||
                                !GlobalData.Instance.BattleSimulateDataManager.IsUserWin && this.EnemyTeam.IsAllDead )
                            {
                                isReplayCancel = true;
                            }

                            if(isReplayCancel == false)
                            {
                                List<cHeroInfo> user = this.UserTeam.GetHeroList();
                                for (int i = 0; i < user.Count; i++)
                                {
                                    if (GlobalData.Instance.BattleSimulateDataManager.IsDead(true, user[i].position) != user[i].IsDead)
                                    {
                                        isReplayCancel = true;
                                        break;
                                    }
                                }
                            }

                            if (isReplayCancel == false)
                            {
                                List<cHeroInfo> enemy = this.EnemyTeam.GetHeroList();
                                for (int i = 0; i < enemy.Count; i++)
                                {
                                    if (GlobalData.Instance.BattleSimulateDataManager.IsDead(false, enemy[i].position) != enemy[i].IsDead)
                                    {
                                        isReplayCancel = true;
                                        break;
                                    }
                                }
                            }

                            if(isReplayCancel)
                            {
                                Native.SendGASEventReplay(GlobalData.Instance.BattleSimulateGASData.GetSimulateData(), GlobalData.Instance.BattleSimulateVersion.ToString() );
                            }
                        }

                        
                    }
                    GlobalData.Instance.BattleSimulateDataManager.Clear();
                    GlobalData.Instance.BattleSimulateDataManager.SetSimulateGame(false);
                    GlobalData.Instance.BattleSimulateHPManager.Clear();
                    
                }
            }       
        }

        if(GlobalData.Instance.IsSimulateCore() && state == EState.EndGame)
        {
            GlobalData.Instance.UserInfo.talentManager.SetOrigTalent();
        }
	}

    protected virtual LitJson.JsonData GetMercenariesJsonData(LitJson.JsonData data)
    {
        if (data.ContainKey("mercenary_list"))
        {
            return data["mercenary_list"];
        }

        if (data.ContainKey("posting_mercenary_list"))
        {
            return data["posting_mercenary_list"];
        }

        if (data.ContainKey("enemy"))
        {
            return data["enemy"];
        }

        return null;
    }

    protected JsonData GetSoliderJsonData(JsonData data)
    {
        if (data.ContainKey("hire_soldier_list"))
        {
            return data["hire_soldier_list"];
        }

        if (data.ContainKey("hire_soldier_info"))
        {
            return data["hire_soldier_info"];
        }

        return null;
    }

    protected int GetMercenaryNoData(JsonData data)
    {
        if (data.ContainKey("mercenary_no"))
        {
            return (int)data["mercenary_no"];
        }

        if (data.ContainKey("mercenary_info_no"))
        {
            return (int)data["mercenary_info_no"];
        }

        return 0;
    }

    public void MakeSimulateData()
    {
       
        SetUserHeroData();
        SetEnemyData();
        InitSimulateState();
        MakeSimulateDataCoroutine();
    }

    protected void InitSimulateState()
    {
        List<cHeroInfo> heroList;

        // 필살기 수치 설정
        {
            heroList = UserTeam.GetHeroListWithoutNPC();
            UserComboskillList.MakeComboSkill(heroList, cComboSkillList.GetSkillList(heroList));

            heroList = UserTeam.GetHeroList();

            cHeroInfo hero;

            for (int i = 0; i < heroList.Count; i++)
            {
                hero = heroList[i];

                // AP
                float value = cBattleRandom.Range(0.6f, 0.8f);
                hero.status.AP = cHeroStatus.MAX_AP * value;

                // SP
                value = cBattleRandom.Range(0.5f, 0.5f);
                hero.status.SP = hero.status.MAX_SP * value;

                // BP
                value = cBattleRandom.Range(0.5f, 0.5f);
                hero.status.SetBP(hero.status.MAX_BP * value, false);

                cActorManager.cActorAnimateClipForSimulate aniClip = cActorManager.Instance.LoadActorAnimationClipForSimulate(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);
                GlobalData.Instance.BattleSimulateDataManager.AddActorAnimateClipForSimulate(true, hero.OrigPosition, aniClip);
            }

            heroList = EnemyTeam.GetHeroListWithoutNPC();
            EnemyComboskillList.MakeComboSkill(heroList, cComboSkillList.GetSkillList(heroList));

            heroList = EnemyTeam.GetHeroList();

            for (int i = 0; i < heroList.Count; i++)
            {
                hero = heroList[i];

                // AP
                float value = cBattleRandom.Range(0.6f, 0.8f);
                hero.status.AP = cHeroStatus.MAX_AP * value;

                // SP
                value = cBattleRandom.Range(0.5f, 0.5f);
                hero.status.SP = hero.status.MAX_SP * value;

                // BP
                value = cBattleRandom.Range(0.5f, 0.5f);
                hero.status.SetBP(hero.status.MAX_BP * value, false);

                cActorManager.cActorAnimateClipForSimulate aniClip = cActorManager.Instance.LoadActorAnimationClipForSimulate(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);
                GlobalData.Instance.BattleSimulateDataManager.AddActorAnimateClipForSimulate(false, hero.OrigPosition, aniClip);
            }
        }

        SetWeapon();
        SetDecreaseStatus();
		SetTalent();
        SetPassiveSkillByTeam(this.UserTeam);
        SetPassiveSkillByTeam(EnemyTeam);
		SetLeaderSkill();
		SetEquipAdditives();
        SetMission();
        this.SetSimulateComboSkill();

		AdditiveManager.Run(cAdditiveManager.ECondition.StageStart);
		AdditiveManager.Run(cAdditiveManager.ECondition.WaveStart);
		SetState(EState.Normal);
    }

    public virtual void SetDecreaseStatus() { }
    public virtual void SetWeapon() { }

    void SetMission()
    {
        if (BattleController.BCLoader is cGuildStruggleBCLoader)
        {
            cGuildStruggleBCLoader loader = BattleController.BCLoader as cGuildStruggleBCLoader;
            loader.MissionManager.SetSimulateUpdater();
        }
        else if (BattleController.BCLoader is cGuildStruggleReplayBCLoader)
        {
            cGuildStruggleReplayBCLoader loader = BattleController.BCLoader as cGuildStruggleReplayBCLoader;
            loader.MissionManager.SetSimulateUpdater();
        }
    }

    protected void MakeComoboSkllForSimulate( bool isEnemy )
    {
        if( isEnemy )
        {
            List<cHeroInfo> heroList = EnemyTeam.GetHeroListWithoutNPC();
            EnemyComboskillList.MakeComboSkill(heroList, cComboSkillList.GetSkillList(heroList));
        }
        else
        {
            List<cHeroInfo> heroList = UserTeam.GetHeroListWithoutNPC();
            UserComboskillList.MakeComboSkill(heroList, cComboSkillList.GetSkillList(heroList));
        }
    }

    protected void MakeSimulateDataCoroutine()
    {
        cBattleTimer.Start();

        while (true)
        {
            cBattleTimer.Update();
            if (UpdateSimulate() == false)
            {
                break;
            }
        }

        if (BattleController.SimulateFinishFunc != null)
        {
            BattleController.SimulateFinishFunc();
        }
    }

    bool SimulateGameEndCheck()
    {
        bool isFinish = false;

        if (UserTeam.IsAllDead)
        {
            GlobalData.Instance.BattleSimulateDataManager.IsUserWin = false;
            isFinish = true;
        }

        if(EnemyTeam.IsAllDead)
        {
            GlobalData.Instance.BattleSimulateDataManager.IsUserWin = true;
            isFinish = true;
        }

        if ( !isFinish && GlobalData.Instance.BattleSimulateDataManager.SimulateCount() >= cBattleSimulateDataManager.MAX_TURN)
        {
            UserTeam.SetDead();
            isFinish = true;
            GlobalData.Instance.BattleSimulateDataManager.IsUserWin = false;
        }

        if(isFinish)
        {
            Dictionary<Point2D, bool> user = new Dictionary<Point2D, bool>();

            float totalHP = 0;
            float remainHP = 0;

            int deadCnt = 0;
            List<cHeroInfo> userHero = UserTeam.GetHeroList();
            for (int i = 0; i < userHero.Count; i++)
            {
                totalHP += userHero[i].status.MAX_HP;
                remainHP += userHero[i].status.HP;
                if(userHero[i].IsDead)
                {
                    deadCnt++;
                }

                user.Add(userHero[i].position, userHero[i].IsDead);
            }
            GlobalData.Instance.BattleSimulateDataManager.mUserDeadCnt = deadCnt;

            GlobalData.Instance.BattleSimulateDataManager.UserDamageHP = 100.0f - ( remainHP / totalHP ) * 100.0f;

            GlobalData.Instance.BattleSimulateDataManager.SetRemainDeadCheck(true, user);

            Dictionary<Point2D, bool> enemy = new Dictionary<Point2D, bool>();

            totalHP = 0;
            remainHP = 0;

            deadCnt = 0;
            List<cHeroInfo> enemyHero = EnemyTeam.GetHeroList();
            for ( int i = 0; i < enemyHero.Count; i++)
            {
                totalHP += enemyHero[i].status.MAX_HP;
                remainHP += enemyHero[i].status.HP;

                if (enemyHero[i].IsDead)
                {
                    deadCnt++;
                }

                enemy.Add(enemyHero[i].position, enemyHero[i].IsDead);
            }

            GlobalData.Instance.BattleSimulateDataManager.EnemyDamageHP = 100.0f - (remainHP / totalHP) * 100.0f;

            GlobalData.Instance.BattleSimulateDataManager.mEnemyDeadCnt = deadCnt;
            GlobalData.Instance.BattleSimulateDataManager.SetRemainDeadCheck(false, enemy);

            return true;
        }
        return false;
    }

    bool UpdateSimulate()
    {
        if (mBattleState == EState.Wait)
        {
            return true;
        }



        if (SimulateGameEndCheck())
        {
            return false;
        }

        if (NormalUpdateForSimulate() == false)
        {
            // 실행할 명령이 없으면 영웅 상태를 한번에 업데이트 해준다.
            UpdateHeroStatusForSimulateFull();
            return true;
        }
     
        return true;
    }

    public void UpdateHeroStatusForSimulateFull()
    {
        UpdateHeroStatusForSimulate(cBattleTimer.deltaTime, cBattleTimer.deltaTime * 0.3f);
    }

    bool NormalUpdateForSimulate()
    {
        cBattleCommandBase command = mBattleCommandManager.Run();

        if (command == null)
        {
            return false;
        }

        if (command.Commander.IsDead)
        {
            return false;
        }

        command.OnFinished = () =>
        {
            AdditiveTurnCheck(command);

            if(command is cBattleCommandNormal || command is cBattleCommandSkill)
            {
                if (command.Commander != null)
                {
                    if (command.Commander.IsEnemy)
                    {
                        this.UserTeam.TeamSkillManager.AutoSkill(false, true);
                    }
                    else
                    {
                        this.EnemyTeam.TeamSkillManager.AutoSkill(false, true);
                    }
                }
            }
            
			cBattleTarget.InitInstance();

			CheckAloneExile();

            if(IsRevive)
            {
            }
            else if(_controller.BCLoader.IsEnemyTeamDefeat() || _controller.BCLoader.IsUserTeamDefeat())
            {
              
            }
            else
            {
                if (_controller.IsMissionExist())
                {
                    _controller.RunMission(command.Commander, () =>
                        {
                        });

                }
                else
                {
                    SetState(EState.Normal);
                }
            }


            cBattleSimulateHPData data = new cBattleSimulateHPData();

            List<cHeroInfo> userHeroList = this.UserTeam.GetHeroList();
            for (int i = 0; i < userHeroList.Count; i++)
            {
                data.AddUserHp(userHeroList[i].OrigPosition, (int)userHeroList[i].status.HP);
            }

            List<cHeroInfo> enemyHeroList = this.EnemyTeam.GetHeroList();
            for (int i = 0; i < enemyHeroList.Count; i++)
            {
                data.AddEnemyHp(enemyHeroList[i].OrigPosition, (int)enemyHeroList[i].status.HP);
            }


            
            GlobalData.Instance.BattleSimulateHPManager.EnqueueHP(data);
        };

		StartCoroutine(command.Run());
        return true;
    }
    
	public void Update()
	{
        if (GlobalData.Instance.IsSimulateBattle)
        {
            return;
        }

		switch( mBattleState )
		{
		case EState.Wait:
			WaitUpdate();
			break;

		case EState.Normal:
			UpdateAdditiveTick();
			UpdateHeros();
			NormalUpdate();
			break;

		case EState.NormalAction:
			UpdateAdditiveTick();
			UpdateHeros();
			NormalActionUpdate();
			break;

		case EState.SkillAction:
			UpdateAdditiveTick();
			UpdateHeros();
			SkillActionUpdate();
			break;

		case EState.ItemAction:
			ItemActionUpdate();
			break;

		case EState.Pause:
			PauseUpdate();
			break;

		case EState.EndGame:
			break;

        case EState.TutorialRaidNormal:
            UpdateAdditiveTick();
            UpdateHeros();
            NormalUpdate();
            break;

        case EState.TutorialRaidWait:
            break;

        case EState.TutorialNormal:
            UpdateAdditiveTick();
            UpdateHeros();
            NormalUpdate();
            break;

        case EState.TutorialWait:
            break;

        case EState.ReviveWait:
            ReviveWaitUpdate();
            break;
		};
	}

	//===================================================================================================
	// Wait State
	//===================================================================================================
	void WaitUpdate()
	{
	}

    public void SetSimulateRemainHP()
    {
        cBattleSimulateHPData data = GlobalData.Instance.BattleSimulateHPManager.DequeueHP();
        List<cHeroInfo> list = UserTeam.GetHeroList();
        int hp = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (data != null)
            {
                hp = data.GetUserHp(list[i].OrigPosition);
            }

            if (hp == 0 && list[i].status.HP != 0)
            {
                list[i].status.HP = hp;
                cActor actor = cActorManager.Instance.GetActor(list[i]);
                actor.Die();
            }

            list[i].status.HP = hp;
        }

        list = EnemyTeam.GetHeroList();
        for (int i = 0; i < list.Count; i++)
        {
            if (data != null)
            {
                hp = data.GetEnemyHp(list[i].OrigPosition);
            }
            if (hp == 0 && list[i].status.HP != 0)
            {
                list[i].status.HP = hp;
                cActor actor = cActorManager.Instance.GetActor(list[i]);
                actor.Die();
            }
            list[i].status.HP = hp;
        }
    }
	//===================================================================================================
	// Normal State
	//===================================================================================================
    void NormalUpdateFinishWithSimulate(cBattleCommandBase command)
    {
#if !NOT_SIMULTATE_BATTLE
        command.OnFinished = () =>
        {
            AdditiveTurnCheck( command );
			BattleController.View.AnimationManager.RestoreCamera(true);

			if (IsSimulateCoreBattleSkip)
			{
				BattleController.BattleSkip();
				return;
			}

			if (BattleState == EState.NormalAction || BattleState == EState.SkillAction)
			{
				if (command.Commander != null)
				{
					if (command.Commander.IsEnemy)
                    {
                        this.UserTeam.TeamSkillManager.AutoSkill(false, true);
					}
					else
                    {
                        this.EnemyTeam.TeamSkillManager.AutoSkill(false, true);
					}
				}
			}
            
			cBattleTarget.InitInstance();

			CheckAloneExile();

            bool isSetRemainHp = true;

            if (IsRevive)
            {
                _controller.RunExtraTime();
                SetState(EState.ReviveWait);
            }
            else if ( _controller.FinishWaveCheck() )
            {
                isSetRemainHp = false;
                
                BattleController.HeroSelector.StopSelector();
                SetState(EState.EndGame);
            }
            else if (_controller.IsMissionExist())
            {
                SetState(EState.Wait);
                isSetRemainHp = false;

                _controller.RunMission(CurrentCommand.Commander,
                    () =>
					{
                        this.SetSimulateRemainHP();
						
                        if ( _controller.FinishWaveCheck() )
                        {
                            BattleController.HeroSelector.StopSelector();
                            SetState( EState.EndGame );
                        }
                        else
                        {
                            _controller.RunExtraTime();
                            SetState( EState.Normal );
                        }
                    } );
            }
            else
            {
                _controller.RunExtraTime();
                SetState(EState.Normal);
            }

            if (isSetRemainHp)
            {
                this.SetSimulateRemainHP();
            }
        };
#endif
    }
	//===================================================================================================
	// Additive
	//===================================================================================================
	void AdditiveTurnCheck(cBattleCommandBase command)
	{
        if (command == null ||
            command.Commander == null)
        {
            return;
        }

		cHeroInfo commander = command.Commander;
		List<cAdditiveBase> list = commander.HeroAdditiveManager.GetAllAdditiveList();
		cAdditiveBase additive;
		for ( int i = 0 ; i < list.Count ; i++ )
		{
			additive = list[i];
			if ( additive.Category == cAdditiveManager.ECategory.TurnLimit )
			{
				if ( additive.IsRun )
				{
					additive.Turn--;
				}
				
				if ( additive.Turn <= 0 )
				{
					additive.IsRemove = true;
					commander.HeroAdditiveManager.Remove( additive );
				}
			}
		}

        if (commander.IsEnemy)
        {
            m_nMissionEnemyTeamTurn++;
        }
        else
        {
            m_nMissionUserTeamTurn++;
        }
	}

    void NormalUpdateFinish(cBattleCommandBase command)
	{
		command.OnFinished = () =>
		{
			AdditiveTurnCheck( command );
			BattleController.View.AnimationManager.RestoreCamera(true);

			if (BattleState == EState.NormalAction || BattleState == EState.SkillAction)
			{
				if ( command.Commander != null )
				{
					if ( command.Commander.IsEnemy )
                    {
                        this.UserTeam.TeamSkillManager.AutoSkill(false, true);
					}
					else
                    {
                        this.EnemyTeam.TeamSkillManager.AutoSkill(false, true);
					}
				}
			}

			cBattleTarget.InitInstance();

			CheckAloneExile();

            BattleController.FriendDamage(() =>
            {
                cHeroInfo deadFriend = FriendTagDeadCheck();
                if (deadFriend != null && Helper != null && !Helper.IsDead)
                {
                    _controller.CommandManager.ReserveCommand(_controller.CommandManager.UserTagCommandData);
                    SetState(EState.Normal);
                }
                else
                {
                    if (deadFriend != null)
                    {
                        cHeroInfo oldHelper = Helper;
                        Helper = deadFriend;
                        if (oldHelper != null)
                        {
                            oldHelper.position = deadFriend.position;
                            this.UserTeam.SetHero(oldHelper, oldHelper.IsLeader);
                        }
                        else
                        {
                            this.UserTeam.RemoveHero(deadFriend.position.x, deadFriend.position.y);
                        }
                        if (_controller != null && _controller.View != null && _controller.View.BattleUI != null && _controller.View.BattleUI.HeroBoxManager != null)
                        {
                            cUIHeroBox hb = _controller.View.BattleUI.HeroBoxManager.GetHeroBox(deadFriend);
                            if (hb != null)
                            {
                                if (oldHelper != null)
                                {
                                    hb.SetHero(oldHelper);
                                }
                                else
                                {
                                    _controller.View.BattleUI.HeroBoxManager.RemoveHeroBox(deadFriend);
                                }
                            }
                        }
                    }

                    if (IsRevive)
                    {
                        _controller.RunExtraTime();
                        SetState(EState.ReviveWait);
                    }
                    else if (_controller.FinishWaveCheck())
                    {
                        BattleController.HeroSelector.StopSelector();
                        SetState(EState.EndGame);
                    }
                    else if (_controller.IsMissionExist())
                    {
                        SetState(EState.Wait);
                        _controller.RunMission(CurrentCommand.Commander,
                        () =>
                        {
                            if (_controller.FinishWaveCheck() )
                            {
                                BattleController.HeroSelector.StopSelector();
                                SetState(EState.EndGame);
                            }
                            else
                            {
                                _controller.RunExtraTime();
                                SetState(EState.Normal);
                            }
                        });
                    }
                    else
                    {
                        _controller.RunExtraTime();
                        SetState(EState.Normal);
                    }
                }
            });
		};
	}

	void NormalUpdate()
	{
		cBattleCommandBase command = mBattleCommandManager.Run();
		if ( command == null )
		{
			return;
		}

        mCurrentCommand = command;

        if (command is cBattleCommandItem)
        {
            SetState(EState.ItemAction);
        }
        else if (command is cBattleCommandUserCommandBase || command is cBattleCommandLordCommand)
        {
            SetState(EState.LordCommand);
        }
        else if(command is cBattleCommandExtraBehaviour)
        {
            SetState(EState.ExtraTime);
        }
        else if (command is cBattleCommandExtraBase)
        {
            SetState(EState.ExtraTime);
        }
        else if (command is cBattleCommandTag)
        {
            SetState(EState.Tag);
        }
        else if (command is cBattleCommandCheatBase)
        {
            SetState(EState.Cheat);
        }
        else if(command.Skill == null || command.Skill.SkillType == cHeroSkill.EType.Normal )
        {
			SetState(EState.NormalAction);
        }
        else
        {
            SetState(EState.SkillAction);
        }

        if (GlobalData.Instance.IsUseSimulateData())
        {
            NormalUpdateFinishWithSimulate(command);
        }
		else
        {
			NormalUpdateFinish(command);
        }

        if (_controller != null && _controller.View != null && _controller.View.AnimationManager != null)
        {
            _controller.View.AnimationManager.UseBattleAnimation = LocalDefine.BattleCameraMode;
            _controller.View.AnimationManager.Init();
        }
		StartCoroutine( command.Run() );
	}

	void CheckAloneExile()
	{
		List<cHeroInfo> userHeroArray = mUserTeam.GetHeroListWithAlive();
		if ( userHeroArray.Count == 1 )
		{
			LocalDefine.RemoveAdditive <cAdditive219>(userHeroArray[0]);
		}

		List<cHeroInfo> enemyHeroArray = mEnemyTeam.GetHeroListWithAlive();
		if ( enemyHeroArray.Count == 1 )
		{
			LocalDefine.RemoveAdditive <cAdditive219>(enemyHeroArray[0]);
		}

		if ( mUserTeam.IsAllExile )
		{
			cHeroInfo hero = mUserTeam.GetRandomExileHero();
			if ( hero != null )
			{
				LocalDefine.RemoveAdditive <cAdditive219>(hero);
			}
		}

		if ( mEnemyTeam.IsAllExile )
		{
			cHeroInfo hero = mEnemyTeam.GetRandomExileHero();
			if ( hero != null )
			{
				LocalDefine.RemoveAdditive <cAdditive219>(hero);
			}
		}
	}

    void BurstGainNotify()
    {
        this.mCoreNotifier.Notify(new cUITutoBurstGain(false));
    }

    bool UITutorialRaidCheck()
    {
        if (GlobalData.Instance.CoreType == ECoreType.TutorialBattleRaid)
        {
            return true;
        }
        return false;
    }

    cHeroInfo FriendTagDeadCheck()
    {
        List<cHeroInfo> friendList = UserTeam.GetHeroList();

        for (int i = 0; i < friendList.Count; i++)
        {
            if (friendList[i].IsFriend && friendList[i].IsDead && friendList[i].DeadTime != -1.0f )
            {
                return friendList[i];
            }
        }

        return null;
    }

    bool IsFriendDeadWithTag()
    {
        cHeroInfo friend = FriendTagDeadCheck();
        return friend != null;
    }

    cHeroInfo SummonTagDeadCheck(cTeamInfo team)
    {
        List<cHeroInfo> friendList = team.GetHeroList();

        for (int i = 0; i < friendList.Count; i++)
        {
            if (friendList[i].HeroType == cHeroInfo.EHeroType.SummonHero && friendList[i].IsDead )
            {
                return friendList[i];
            }
        }

        return null;
    }

    bool IsSummonDeadWithTag(cTeamInfo team)
    {
        cHeroInfo summon = SummonTagDeadCheck(team);

        if (summon != null && summon.Team.SummonHero != null)
        {
            return true;
        }
        return false;
    }
	//===================================================================================================
	// Nomral Action State
	//===================================================================================================
	void NormalActionUpdate()
	{
	}

	//===================================================================================================
	// Skill Action State
	//===================================================================================================
	void SkillActionUpdate()
	{
	}

	//===================================================================================================
	// Item Action State
	//===================================================================================================
	void ItemActionUpdate()
	{
	}

	//===================================================================================================
	// Update Additive Tick
	//===================================================================================================
	void UpdateAdditiveTick()
	{
	}

	//===================================================================================================
	// Pause State
	//===================================================================================================
	void PauseUpdate()
	{
	}

    void ReviveWaitUpdate()
    {
        
        // 완료 되어질 때까지 기다린다.
        if(IsRevive)
        {
            return;
        }
        
        // 미션이 있냐?
        if (_controller.IsMissionExist())
        {
            SetState(EState.Wait);

            // 미션을 실행한다.
            _controller.RunMission(CurrentCommand.Commander,
            () =>
            {
                if (_controller.FinishWaveCheck())
                {
                    BattleController.HeroSelector.StopSelector();
                    SetState(EState.EndGame);
                }
                else
                {
                    _controller.RunExtraTime();
                    SetState(EState.Normal);
                }
            });
        }
        // 배틀이 종료될 수 있나?
        else if (_controller.FinishWaveCheck())
        {
            BattleController.HeroSelector.StopSelector();
            SetState(EState.EndGame);
        }
        // 일반적인 상태 진행
        else
        {
            _controller.RunExtraTime();
            SetState(EState.Normal);
        }
    }

    //===================================================================================================
    // 영웅 업데이트
    //===================================================================================================
    protected void UpdateHeros()
    {
        this.UserTeam.Update();
		this.EnemyTeam.Update();

        UpdateTagHero(Helper);
    }

    //Simulate Hero Update
    public void UpdateHeroStatusForSimulate(cActionBase actionBase)
    {
        float fDeltaTime = actionBase.GetSimulateTime();

        cBattleTimer.UpdateForSimul(fDeltaTime);
        this.UserTeam.UpdateHeroForSimulate(fDeltaTime, fDeltaTime);
        this.EnemyTeam.UpdateHeroForSimulate(fDeltaTime, fDeltaTime);
    }

    public void UpdateHeroStatusForSimulate(float fDeltaTime, float fDeltaTime2 = 0.0f)
    {
        if (fDeltaTime2 == 0.0f)
        {
            fDeltaTime2 = fDeltaTime;
        }

        this.UserTeam.UpdateHeroForSimulate(fDeltaTime, fDeltaTime2);
        this.EnemyTeam.UpdateHeroForSimulate(fDeltaTime, fDeltaTime2);
    }
    
    public virtual void UpdateHero(cHeroInfo hero)
    {
		if ( hero == null )
		{
			return;
		}

        if (this._controller != null)
        {
            this._controller.BCLoader.UpdateHero(hero);
        }

        if (hero.IsDead)
        {
            return;
        }

        hero.Update();

        if (hero.State == cHeroInfo.EHeroState.Normal && hero.status.IsMaxAP && GlobalData.Instance.IsUseSimulateData() == false)
		{
            hero.SetState(cHeroInfo.EHeroState.NormalQueue);

            if (hero.IsBallista)
            {
                BattleCommandManager.Enqueue(new cBattleCommandBallista(this, hero));
            }
            else
            {
                this.BattleCommandManager.Enqueue(new cBattleCommandNormal(this, hero, new cHeroSkill(-1, 0, 0, 0, cHeroSkill.EType.Normal), false));
            }
		}

        if (GlobalData.Instance.IsBlockCustomSkill() && hero.status.IsMaxBP && hero.skillManager.GetActiveSkill(2) != null && hero.IsReserveSkill == false)
		{
			if ( hero.IsBlockSkill || hero.IsCanNotSkill )
			{
				return;
			}

            hero.IsReserveSkill = true;
			hero.UseSkill(hero.skillManager.GetActiveSkill(2));
		}
    }

    public virtual void UpdateHeroForSimulate(cHeroInfo hero)
    {
		if ( hero == null )
		{
			return;
		}

        if (hero.IsDead || hero.State == cHeroInfo.EHeroState.Dead)
        {
            return;
        }

        if (hero.State == cHeroInfo.EHeroState.Normal && hero.status.IsMaxAP)
        {
            hero.SetState(cHeroInfo.EHeroState.NormalQueue);
			
			if (hero.IsBallista)
			{
				BattleCommandManager.Enqueue( new cBattleCommandBallista( this, hero ) );
			}
			else
			{
                this.BattleCommandManager.Enqueue(new cBattleCommandNormal(this, hero, new cHeroSkill(-1, 0, 0, 0, cHeroSkill.EType.Normal), false));
			}
        }

        if (GlobalData.Instance.IsBlockCustomSkill() && hero.status.IsMaxBP && hero.skillManager.GetActiveSkill(2) != null && hero.IsReserveSkill == false)
        {
            if (hero.IsBlockSkill || hero.IsCanNotSkill)
            {
                return;
            }

            hero.IsReserveSkill = true;
            hero.UseSkill(hero.skillManager.GetActiveSkill(2));
        }
    }

    bool IsUseNoramlSkill(cHeroInfo hero)
    {
        return hero.Team.TeamSkillManager.AutoSkillWithSingleHero(hero, true);
    }

    float mTagHeroUpdateCurrentTime = 0.0f;
    float mTagHeroUpdateTime = 1.0f;
    float mTagHeroRestoreLife = 0.01f;

    public void UpdateTagHero(cHeroInfo hero)
    {
        if (hero == null)
        {
            return;
        }

        if (hero.IsDead)
        {
            return;
        }

        mTagHeroUpdateCurrentTime += cBattleTimer.deltaTime;
        if (mTagHeroUpdateCurrentTime > mTagHeroUpdateTime)
        {
            hero.status.HP += (int)(mTagHeroRestoreLife * hero.status.MAX_HP);
            mTagHeroUpdateCurrentTime -= mTagHeroUpdateTime;
        }

        if (Helper.IsFriend)
        {
            this.HelperTagRemainTime = UnityEngine.Mathf.Max(0.0f, this.HelperTagRemainTime - cBattleTimer.deltaTime);
        }
    }

	//===================================================================================================
	// Enemy Hero
	//===================================================================================================
    public virtual void SetEnemyData()
	{
	}
	
	//===================================================================================================
	// User Hero
	//===================================================================================================
	public virtual void SetUserHeroData()
	{
        cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
        List<cBattleLocationInfo> locationInfoList = cGlobalPlacement.Instance.GetLocations();
        cHeroInfo hero = null;

        if (LocalDefine.IsDamageMeterBattle())
        {
            cDamageMeterManager.Instance.ClearAttackerTeam();
        }

        for (int i = 0; i < locationInfoList.Count; i++)
		{
            hero = locationInfoList[i].Hero;
            hero.IsEnemy = false;
            hero.Init();
            hero.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(hero.hero_info_no));

            this.UserTeam.SetHero(hero, hero.IsLeader);
            if (LocalDefine.IsDamageMeterBattle() )
            {
                hero.DamageMeter.InitDamageMeter();

                int index = LocalDefine.GetHeroPositionBySequence(hero.position.x, hero.position.y);
                cDamageMeterManager.Instance.AddAttackerTeamHero(index, hero);
            }
        }

        CheckTeamBuff();

        this.UserTeam.SetCore(this);
	}

    void CheckTeamBuff()
    {
        if (LocalDefine.IsRecommendHeroBuffBattle() == false)
        {
            var e = UserTeam.m_dicHeros.GetEnumerator();
            while(e.MoveNext())
            {
                e.Current.Value.status.BaseStatus.InitTeamBuff();
            }
            return;
        }

        // HP, STR, DEF, INT, DEX, SPD
        int[] total = new int[6];
        {
            var e = UserTeam.m_dicHeros.GetEnumerator();
            while (e.MoveNext())
            {
                cEventManager.cHeroBuffEventData teamEvent = e.Current.Value.status.BaseStatus.BuffData;
                if (teamEvent.get_buff_type != cEventManager.cHeroBuffEventData.EBuffType.Team)
                {
                    continue;
                }
                switch (teamEvent.get_map_type)
                {
                    case cEventManager.cHeroBuffEventData.EMapType.Field:
                        if (GlobalData.Instance.CoreType != ECoreType.Normal)
                        {
                            continue;
                        }
                        DataFormStage stage = GlobalStageSetting.Instance().GetStage();
                        if (stage == null)
                        {
                            continue;
                        }
                        if (stage.field_info_no != teamEvent.map_info_no)
                        {
                            continue;
                        }
                        break;

                    case cEventManager.cHeroBuffEventData.EMapType.Stage:
                        if (GlobalData.Instance.CoreType != ECoreType.Normal)
                        {
                            continue;
                        }
                        DataFormStage stage2 = GlobalStageSetting.Instance().GetStage();
                        if (stage2 == null)
                        {
                            continue;
                        }
                        if (stage2.stage_info_no != teamEvent.map_info_no)
                        {
                            continue;
                        }
                        break;

                    case cEventManager.cHeroBuffEventData.EMapType.All:
                        break;

                    default:
                        continue;
                }

                total[0] += teamEvent.hp_buff - 100;
                total[1] += teamEvent.str_buff - 100;
                total[2] += teamEvent.def_buff - 100;
                total[3] += teamEvent.int_buff - 100;
                total[4] += teamEvent.dex_buff - 100;
                total[5] += teamEvent.spd_buff - 100;
            }
        }
        {
            var e = UserTeam.m_dicHeros.GetEnumerator();
            while (e.MoveNext())
            {
                e.Current.Value.status.BaseStatus.InitTeamBuff();
                e.Current.Value.status.BaseStatus.AddTeamBuff(total[0], total[1], total[2]
                    , total[3], total[4], total[5]);
                e.Current.Value.status.HP = e.Current.Value.status.MAX_HP;
            }
        }
    }

    public void SetUserHeroDataByEventPVP()
    {
        List<tEventPVPParty.tEventPartyData> dataList = cEventPVPManager.Instance.EventPVPParty.GetEventParty(cEventPVPManager.Instance.CurrEventPVPSeq);
        cHeroInfo hero = null;

        for (int i = 0; i < dataList.Count; i++)
        {
            hero = GlobalData.Instance.UserInfo.GetHero(dataList[i].mercenary_no);
            hero.IsEnemy = false;
            hero.Init();

            hero.position = LocalDefine.GetHeroPositionBySequence(dataList[i].slot_no);
            hero.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(hero.hero_info_no));

            this.UserTeam.SetHero(hero, dataList[i].is_leader == 1);
        }
    }

	//===================================================================================================
	// Auto User Hero
	//===================================================================================================
    public void SetCustomUserHeroData(List<cBattleLocationInfo> locationInfoList)
    {
        cHeroInfo hero = null;

        for (int i = 0; i < locationInfoList.Count; i++)
        {
            hero = locationInfoList[i].Hero;
            hero.IsEnemy = false;
            hero.Init();
            hero.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(hero.hero_info_no));

            this.UserTeam.SetHero(hero, hero.IsLeader);
        }

        this.UserTeam.SetCore(this);
    }

	//===================================================================================================
	// Talent
	//===================================================================================================
	public void SetTalent()
	{
		if ( EnemyTalentList != null )
		{
			for ( int i = 0 ; i < EnemyTalentList.Count ; i++ )
			{
				AddAdditiveWithTalent( true, EnemyTalentList[i] );
			}
		}

        if (GlobalData.Instance.WaveNo != 0)
        {
            return;
        }

        if(GlobalData.Instance.IsSimulateCore() && AttackerTalentList != null)
        {
            if ( AttackerTalentList != null )
			{
				for ( int i = 0 ; i < AttackerTalentList.Count ; i++ )
				{
					AddAdditiveWithTalent( false, AttackerTalentList[i] );
				}
			}
            
            return;
        }

		List<cTalent> talentList = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList.GetAllTalentList();
		cTalent talent = null;

		for ( int i = 0 ; i < talentList.Count ; i++ )
		{
			talent = talentList[i];
			AddAdditiveWithTalent( false, talent );
		}
	}

	//===================================================================================================
	// Passive Skill
	//===================================================================================================
	public void SetPassiveSkill()
    {
        this.SetPassiveSkillByTeam(UserTeam);
        this.SetPassiveSkillByTeam(EnemyTeam);
    }

    cComboSkill GetContainComboSkill(List<cComboSkill> comboSkillList, int comboSkillInfoNo)
    {
        for (int i = 0; i < comboSkillList.Count; i++)
        {
            if (comboSkillList[i].ComboSkillInfoNo == comboSkillInfoNo)
            {
                return comboSkillList[i];
            }
        }
        return null;
    }
    //===================================================================================================
    // 시뮬레이션 콤보 스킬 셋팅
    //===================================================================================================
    protected void SetSimulateComboSkill()
    {
        List<cComboSkill> userHeroComboSkillList = this.UserComboskillList.GetPassiveSkillList();
        List<cComboSkill> enemyHeroComboSkillList = this.EnemyComboskillList.GetPassiveSkillList();

        List<DataFormComboSkill> comoboSkillList = GameData.Instance.mComboSkill.GetList();

        cComboSkill comboSkill = null;

        cBattleTimer.SetSpeedOnly(0);
        cBattleTimer.LockSpeed = true;

        for (int i = 0; i < comoboSkillList.Count; i++)
        {
            comboSkill = GetContainComboSkill(userHeroComboSkillList, comoboSkillList[i].skillInfoNo);

            if (comboSkill != null)
            {
                AddAdditiveWithComboSkill(comboSkill, false);
            }

            comboSkill = GetContainComboSkill(enemyHeroComboSkillList, comoboSkillList[i].skillInfoNo);

            if (comboSkill != null)
            {
                AddAdditiveWithComboSkill(comboSkill, true);
            }             
        }
    }


	protected void SetPassiveSkillByTeam(cTeamInfo team)
	{
		if ( team.IsUserTeam )
		{
			if ( GlobalData.Instance.WaveNo != 0 )
			{
				return;
			}
		}

		List<cHeroInfo> list = team.GetHeroList();
		cHeroInfo hero;
		List<cHeroSkill> skillList;
		cHeroSkill skill;
		for ( int a = 0 ; a < list.Count ; a++ )
		{
			hero = list[a];
			skillList = hero.skillManager.GetPassiveSkills();
			for ( int b = 0 ; b < skillList.Count ; b++ )
			{
				skill = skillList[b];
				AddAdditiveWithSkill( hero, hero.IsEnemy, skill, 1 );
			}
		}
	}

	//===================================================================================================
	// Leader Skill
	//===================================================================================================
	public void SetLeaderSkill()
	{
		cHeroInfo hero = null;
		if ( GlobalData.Instance.WaveNo == 0 )
		{
			hero = UserTeam.LeaderHero;
			SetLeaderSkill(hero);
		}
		
		hero = EnemyTeam.LeaderHero;
		SetLeaderSkill(hero);
	}

    public void SetLeaderSkill(cHeroInfo leader)
    {
		if ( leader == null )
		{
			return;
		}

		List<cHeroSkill> skillList = leader.skillManager.GetLeaderSkills();
		cHeroSkill skill;
		for ( int i = 0 ; i < skillList.Count ; i++ )
		{
			skill = skillList[i];
			AddAdditiveWithSkill( leader, leader.IsEnemy, skill, 1 );
		}
    }
	//===================================================================================================
	// Equipment Skill
	//===================================================================================================
	public void SetEquipAdditives()
	{
		List<cHeroInfo> list = null;
		if ( GlobalData.Instance.WaveNo == 0 )
		{
			list = UserTeam.GetHeroList();
			for ( int i = 0 ; i < list.Count ; i++ )
			{
				list[i].setEquipAdditive();
			}
		}

		list = EnemyTeam.GetHeroList();
		for ( int i = 0 ; i < list.Count ; i++ )
		{
			list[i].setEquipAdditive();
		}
	}

	public void RemoveAdditiveWithHeroDepenency( cHeroInfo hero, bool is_dead_contidion = false )
	{
		cTeamInfo team = hero.Team;
		List<cHeroInfo> heroList = team.GetHeroList();
		for ( int i = 0 ; i < heroList.Count ; i++ )
		{
			heroList[i].HeroAdditiveManager.Remove( hero, is_dead_contidion );
		}
	}

	public void AddAdditiveWithSkill( cHeroInfo hero, bool is_enemy, cHeroSkill skill, int revive_type, bool force_include_dead = false )
	{
        DataFormSkill skillData = cDataUtil.GetSkill(skill.SkillNo);

		if ( skillData == null || skillData.type == 1 )
		{
			return;
		}

		List<cHeroInfo> targetList = GetTargetList( hero, is_enemy, (cBattleSkill.ETarget)skillData.who, (cBattleType.EBattleType)skillData.battleType, (cBattleType.ETribeType)skillData.tribeType, force_include_dead );

		for ( int i = 0 ; i < targetList.Count ; i++ )
		{
            DataFormSkillUp skillUp = GameData.Instance.mSkillUp.Get(skill.SkillNo, skill.Level);

			for ( int j = 0 ; j < 3 ; j++ )
			{
				DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get( skillData.additive_info_no[j] );

				if ( info == null )
				{
					continue;
				}

				if ( revive_type == 0 && info.additive_no == 61 )
				{
					continue;
				}

                int chance = skillUp == null ? info.chance : skillUp.chance[j];
                int rate = skillUp == null ? info.rate : skillUp.rate[j];
                int value = skillUp == null ? info.value : skillUp.value[j];
                int turn = skillUp == null ? info.turn : skillUp.turn[j];

                // 리더스킬은 시전자 없음
                if (skill.SkillType == cHeroSkill.EType.LeaderSkill)
                {
                    hero = null;
                }

                targetList[i].HeroAdditiveManager.Add( cAdditiveFactory.GetAdditive( info.additive_info_no, chance, rate, value, turn, hero, targetList[i], true, skill.Level ) );
			}
		}
	}

	public void AddAdditiveTargetWithSkill( cHeroInfo hero, bool is_enemy, cHeroInfo target, cHeroSkill skill, int revive_type, bool force_include_dead = false)
	{
        DataFormSkill skillData = cDataUtil.GetSkill(skill.SkillNo);

		if ( skillData == null || skillData.type == 1 )
		{
			return;
		}

		List<cHeroInfo> targetList = GetTargetList( hero, is_enemy, (cBattleSkill.ETarget)skillData.who, (cBattleType.EBattleType)skillData.battleType, (cBattleType.ETribeType)skillData.tribeType, force_include_dead );

		for ( int i = 0 ; i < targetList.Count ; i++ )
		{
			if ( targetList[i] != target )
			{
				continue;
			}

            DataFormSkillUp skillUp = GameData.Instance.mSkillUp.Get(skill.SkillNo, skill.Level);

			for ( int j = 0 ; j < 3 ; j++ )
			{
				DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get( skillData.additive_info_no[j] );

				if ( info == null )
				{
					continue;
				}

				if ( revive_type != 2 && info.additive_no == 61 || revive_type != 2 && info.additive_no == 228 )
				{
					continue;
				}

				if ( revive_type != 2 && info.additive_no == 361 )
				{
					continue;
				}

                int chance = skillUp == null ? info.chance : skillUp.chance[j];
                int rate = skillUp == null ? info.rate : skillUp.rate[j];
                int value = skillUp == null ? info.value : skillUp.value[j];
                int turn = skillUp == null ? info.turn : skillUp.turn[j];

                // 리더스킬은 시전자 없음
                if (skill.SkillType == cHeroSkill.EType.LeaderSkill)
                {
                    hero = null;
                }

                targetList[i].HeroAdditiveManager.Add( cAdditiveFactory.GetAdditive( info.additive_info_no, chance, rate, value, turn, hero, targetList[i], true, skill.Level ) );
			}
		}
	}
	//=============================================================================
//	talent
	public void AddAdditiveWithTalent( bool is_enemy, cTalent talent, cHeroInfo target_hero = null, int revive_type = 0, bool include_force_dead = false )
	{
		if ( talent.CurrentPoint <= 0 )
		{
			return;
		}
		
		DataFormTalent talentData = cDataUtil.GetTalent( talent.TalentInfoNo );
		
		if ( talentData == null )
		{
			return;
		}
		
		List<cHeroInfo> targetList = GetTargetList( null, is_enemy, (cBattleSkill.ETarget)talentData.who, (cBattleType.EBattleType)talentData.battle_type, (cBattleType.ETribeType)talentData.tribe_type, include_force_dead );
		List<cHeroInfo> sendList = new List<cHeroInfo>();
		if ( target_hero != null )
		{
			if ( targetList.Contains( target_hero ) )
			{
				sendList.Add( target_hero );
			}
		}
		else
		{
			sendList = targetList;
		}
		
		for ( int i = 0 ; i < sendList.Count ; i++ )
		{
			for ( int j = 0 ; j < 3 ; j++ )
			{
				DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get( talentData.additive_info_no[j] );
				if (info != null)
				{
					if ( revive_type == 0 && info.additive_no == 61 )
					{
						continue;
					}
					
					int valueIncrease = 0;
					int rateIncrease = 0;
					if ( GameData.Instance.mAdditives.IsTalentIncreaseRate( info.additive_no ) )
					{
						rateIncrease = talent.form.value_increase[j] * (talent.CurrentPoint - 1);
					}
					else
					{
						valueIncrease = talent.form.value_increase[j] * (talent.CurrentPoint - 1);
					}
					
					sendList[i].HeroAdditiveManager.Add( cAdditiveFactory.GetAdditive( info.additive_info_no, info.chance, info.rate + rateIncrease, info.value + valueIncrease, info.turn, null, sendList[i] ) );
				}
			}
		}
	}

	//=============================================================================
//	equip
	public void AddAdditiveWithEquip( cHeroInfo hero, bool is_enemy, int equip_info_no, cHeroInfo target_hero = null, bool force_include_dead = false )
	{
        DataFormEquip equip = GameData.Instance.mEquip.Get(equip_info_no);

		if ( equip == null )
		{
			return;
		}
		List<cHeroInfo> targetList = GetTargetList( hero, is_enemy, cBattleSkill.ETarget.Me, cBattleType.EBattleType.All, cBattleType.ETribeType.All, force_include_dead);
		List<cHeroInfo> sendList = new List<cHeroInfo>();
		if ( target_hero != null )
		{
			if ( targetList.Contains( target_hero ) )
			{
				sendList.Add( target_hero );
			}
		}
		else
		{
			sendList = targetList;
		}

		for ( int i = 0 ; i < sendList.Count ; i++ )
		{
			for ( int j = 0 ; j < 3 ; j++ )
			{
				DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get( equip.additive_info_no[j] );
				
				if ( info != null )
				{
                    sendList[i].HeroAdditiveManager.Add(cAdditiveFactory.GetAdditive(info.additive_info_no, info.chance, info.rate, info.value, info.turn, hero, sendList[i]));
				}
			}
		}
	}

    List<cHeroInfo> GetTargetList(cHeroInfo caster, bool is_enemy, cBattleSkill.ETarget who, cBattleType.EBattleType battle_type, cBattleType.ETribeType tribe_type, bool force_include_dead = false)
	{
		List<cHeroInfo> targetList = new List<cHeroInfo>();

		bool team_is_enemy = is_enemy;

		switch ( who )
		{
		case cBattleSkill.ETarget.Me:
            if (caster != null)
			{
				targetList.Add( caster );
			}
			break;
        case cBattleSkill.ETarget.Dead_Me:
            if (caster != null && caster.IsDead )
            {
                targetList.Add(caster);
            }
            break;
		case cBattleSkill.ETarget.Enemy:		
			targetList.AddRange( getHeroListWithTeam( team_is_enemy ? this.UserTeam : EnemyTeam, false, battle_type, tribe_type, force_include_dead ) );
			break;
        case cBattleSkill.ETarget.Dead_Enemy:
            targetList.AddRange(getHeroListWithTeam(team_is_enemy ? this.UserTeam : EnemyTeam, true, battle_type, tribe_type, force_include_dead));
            break;
		case cBattleSkill.ETarget.Ally:
			targetList.AddRange( getHeroListWithTeam( team_is_enemy ? EnemyTeam : this.UserTeam, false, battle_type, tribe_type, force_include_dead ) );
			break;
        case cBattleSkill.ETarget.Dead_Ally:
            targetList.AddRange(getHeroListWithTeam(team_is_enemy ? EnemyTeam : this.UserTeam, true, battle_type, tribe_type, force_include_dead));
            break;
        case cBattleSkill.ETarget.All:
			targetList.AddRange( getHeroListWithTeam( EnemyTeam, false, battle_type, tribe_type, force_include_dead ) );
            targetList.AddRange(getHeroListWithTeam(this.UserTeam, false, battle_type, tribe_type, force_include_dead));
			break;
        case cBattleSkill.ETarget.Dead_All:
			targetList.AddRange( getHeroListWithTeam( EnemyTeam, true, battle_type, tribe_type, force_include_dead ) );
            targetList.AddRange(getHeroListWithTeam(this.UserTeam, true, battle_type, tribe_type, force_include_dead));
			break;
		}
		
		return targetList;
	}

    protected List<cHeroInfo> getHeroListWithTeam(cTeamInfo team, bool isDead, cBattleType.EBattleType battleType, cBattleType.ETribeType tribeType, bool force_include_dead)
	{
		List<cHeroInfo> targetList = new List<cHeroInfo>();
		
		cHeroInfo hero = null;
		for ( int i = 0 ; i < LocalDefine.BattlePositionSize.y ; i++ )
		{
			for ( int j = 0 ; j < LocalDefine.BattlePositionSize.x ; j++ )
			{
                hero = team.GetHero(j, i);
				if ( hero == null )
				{
					continue;
				}
				
				if ( !force_include_dead )
				{
					if ( isDead == false && hero.IsDead )
					{
						continue;
					}
					
					if ( isDead != hero.IsDead )
					{
						continue;
					}
				}
				
				if ( battleType != 0 )
				{
					if ( hero.BattleType != battleType )
					{
						continue;
					}
				}
				
				if ( tribeType != 0 )
				{
					if ( hero.TribeType != tribeType )
					{
						continue;
					}
				}
				
				targetList.Add( hero );
			}
		}
		
		return targetList;
	}

    public void AddAdditiveWithComboSkill(cComboSkill comboSkill, bool is_enemy)
    {
        if (comboSkill.SkillType != cBattleSkill.EType.Active)
        {
            cHeroSkill skill = new cHeroSkill(comboSkill.GetSkillInfoNo(0), -1, -1, -1, cHeroSkill.EType.PassiveSkill);

            AddAdditiveWithSkill(null, is_enemy, skill, 1);
        }
    }

    public static void Dead (cHeroInfo attacker, cHeroInfo target, int dead_index = 0)
	{
		cActor targetActor = cActorManager.Instance.GetActor(target);

		if ( targetActor != null )
		{
			targetActor.Die();
			targetActor.ShowUI( !target.IsDead );
		}
        target.status.TempStatus.WillDead = false;

        cBattleCoreBase core = target.Core;
		if ( core == null )
		{
			return;
		}

		if ( target.IsEnemy && !target.is_reward )
        {
			cBattleView battleView = cBattleView.ViewInstance;
			if ( battleView != null )
			{
				battleView.BattleUI.AddGold( target.hunt_gold );
			}

            target.is_reward = true;
		}

		core.BattleCommandManager.RemoveHeroCommand( target ); // 기존 예약명령을 취소시킨다.

		cTeamInfo targetTeam = target.IsEnemy ? core.UserTeam : core.EnemyTeam;
		if ( targetTeam.FocusHero == target )
		{
			targetTeam.ReleaseFocus();

			cActor actor = cActorManager.Instance.GetActor( target );
			if ( actor != null )
			{
				actor.RemoveFocusEffect();
			}
		}

		core.RemoveAdditiveWithHeroDepenency( target, true ); // 리바이브 불가능한 효과 모두 제거

        if (!GlobalData.Instance.IsSimulateBattle)
        {
            core.BattleController.HeroSelector.RemoveIcon(target);
        }
		target.SetCastState( cHeroInfo.ECastState.None );
        target.SetDeadTime(cBattleTimer.ElapseTime);
		core.AdditiveManager.Run(cAdditiveManager.ECondition.Dead, attacker, target, dead_index);

		//부활 불능한 어빌 삭제
		if ( target.IsDead )
		{
			target.HeroAdditiveManager.DeadRemoveAll();
            target.SetState(cHeroInfo.EHeroState.Dead);
			target.CancelSkill( false );
            target.FinishLordCommandData();
		}

		// 웨이브 처치수 관련
		if ( target.HeroType == cHeroInfo.EHeroType.Normal )
		{
			if ( !target.IsEnemy && target.IsIgnoreDeadCount == false )
            {
				GlobalData.Instance.DamageInfo.Dead();
            }
			else
			{
				if ( GlobalData.Instance.CoreType != ECoreType.GuildBattle || !core.IsRevive )
					GlobalData.Instance.DamageInfo.EnemyDead();
			}
		}

        if(GlobalData.Instance.IsSimulateCore())
        {
            if(target.simulateReviveCallback != null)
            {
                target.simulateReviveCallback();
            }
            target.simulateReviveCallback = null;
        }

		// 리워드 효과
		if ( target.IsEnemy )
		{
			MetaData.cBattleReward reward = MetaData.GetEnemyReward( target.hero_no );
			if ( reward != null )
			{
				MetaData.RemoveEnemyReward( target.hero_no );

				reward.IsObtain = true;

				cBattleView battleView = cBattleView.ViewInstance;
				if ( battleView != null )
				{
					battleView.MakeRewardItem( target, reward );
				}
			}
		}
	}

	public bool IsBossWave()
	{
		List<cHeroInfo> list = EnemyTeam.GetHeroListWithAlive();
		cHeroInfo hero;
		for ( int i = 0 ; i < list.Count ; i++ )
		{
			hero = list[i];
			if ( hero.BossType == cHeroInfo.EBossType.Boss )
			{
				return true;
			}
		}
		
		return false;
	}

    public void SetTempHero(List<int> listSlot, ref int leader_mercenary_no, int land_type)
    {
        int[] positionIndex = LocalDefine.PositionIndex;
        
        DataFormTempPostingHero tempPostingHero = GameData.Instance.mTempPostingHero.Get(land_type);
        if (tempPostingHero == null)
        {
            return;
        }

        for (int index = 0; index < 5; index++)
        {
            if (listSlot.Contains(index))
            {
                continue;
            }

            listSlot.Add(index);

            DataFormHero hero_data_form = GameData.Instance.mHeros.GetHero(tempPostingHero.heros[index]);
            cHeroInfo hero_info = new cHeroInfo(tempPostingHero.heros[index], hero_data_form);
            hero_info.LevelInfo.Level = hero_info.hero_data.maxLv;
            hero_info.status.Init();

            int position = index;
            
            hero_info.IsEnemy = true;
            hero_info.position = new Point2D(positionIndex[position] % 3, positionIndex[position] / 3);

            if (leader_mercenary_no == -1 && position == 0)
            {
                this.EnemyTeam.SetHero(hero_info, true);
                leader_mercenary_no = hero_info.hero_info_no;
            }
            else
            {
                this.EnemyTeam.SetHero(hero_info, false);
            }

            if (LocalDefine.IsDamageMeterBattle())
            {
                hero_info.DamageMeter.InitDamageMeter();

                int damageMeterArrayIndex = LocalDefine.GetHeroPositionBySequence(hero_info.position.x, hero_info.position.y);
                cDamageMeterManager.Instance.AddDefenderTeamHero(damageMeterArrayIndex, hero_info);
            }
        }
    }

    protected void SetSimulateAttackerInfo(string compressString)
    {
        JsonData attackUserdata = JsonMapper.ToObject(compressString);

        int leader_mercenary_no = -1;

        List<cTalent> talentList = new List<cTalent>();

        if (attackUserdata.ContainKey("talent_list"))
        {
            JsonData talentInfo = attackUserdata["talent_list"];
            for (int i = 0; i < talentInfo.Count; i++)
            {
                cTalent talent = new cTalent(GameData.Instance.mTalent.Get((int)talentInfo[i]["talent_info_no"]));
                talent.CurrentPoint = (int)talentInfo[i]["count"];
                talentList.Add(talent);
            }
        }


        AttackerTalentList = talentList;

        int[] positionIndex = LocalDefine.PositionIndex;


        int position = -1;


        if (LocalDefine.IsDamageMeterBattle())
        {
            cDamageMeterManager.Instance.ClearAttackerTeam();
        }


        List<int> slotList = new List<int>();

        JsonData mercenaryList = GetMercenariesJsonData(attackUserdata);
        int mercenaryCount = mercenaryList.Count;
        for (int index = 0; index < mercenaryCount; index++)
        {
            // 용병 생성
            cHeroInfo hero_info = LocalDefine.AddDetailHero(mercenaryList[index], true);

            // 포지션 지정
            {
                position = (int)mercenaryList[index]["slot_no"];
                int is_leader = LocalDefine.GetJsonDataToIsLeader(mercenaryList[index]);

                slotList.Add(position);

                hero_info.IsEnemy = false;
                hero_info.position = new Point2D(positionIndex[position] % 3, positionIndex[position] / 3);

                if (is_leader == 1)
                {
                    leader_mercenary_no = hero_info.hero_no;
                }

                this.UserTeam.SetHero(hero_info, hero_info.hero_no == leader_mercenary_no);

            }

            if (LocalDefine.IsDamageMeterBattle())
            {
                hero_info.DamageMeter.InitDamageMeter();

                int damageMeterArrayIndex = LocalDefine.GetHeroPositionBySequence(hero_info.position.x, hero_info.position.y);
                cDamageMeterManager.Instance.AddAttackerTeamHero(damageMeterArrayIndex, hero_info);
            }

        }
        
        this.UserTeam.SetCore(this);

        return;
    }

    protected virtual void SetSimulateDefenderInfo(string compressString, bool isUseTempHero, int land_type = 0)
    {
        JsonData defenderUserData = JsonMapper.ToObject(compressString);


        int leader_mercenary_no = -1;

        List<cTalent> talentList = new List<cTalent>();

        if (defenderUserData.ContainKey("talent_list"))
        {
            JsonData talentInfo = defenderUserData["talent_list"];
            for (int i = 0; i < talentInfo.Count; i++)
            {
                cTalent talent = new cTalent(GameData.Instance.mTalent.Get((int)talentInfo[i]["talent_info_no"]));
                talent.CurrentPoint = (int)talentInfo[i]["count"];
                talentList.Add(talent);
            }
        }

        int[] positionIndex = LocalDefine.PositionIndex;

        int position = -1;

        List<int> slotList = new List<int>();

        if (LocalDefine.IsDamageMeterBattle())
        {
            cDamageMeterManager.Instance.ClearDefenderTeam();
        }

        JsonData mercenaryList = GetMercenariesJsonData(defenderUserData);
        int mercenaryCount = mercenaryList.Count;
        for (int index = 0; index < mercenaryCount; index++)
        {
            // 용병 생성
            cHeroInfo hero_info = LocalDefine.AddDetailHero(mercenaryList[index], false);

            // 포지션 지정
            {
                position = 0;

                // 기존 적 배치 v2:9
                if (mercenaryList[index].ContainKey("slot_no"))
                {
                    position = (int)mercenaryList[index]["slot_no"];
                }
                // 기존 적 배치 v3:5 / v1:2
                else if (mercenaryList[index].ContainKey("slot"))
                {
                    position = (int)mercenaryList[index]["slot"];
                }

                slotList.Add(position);

                hero_info.IsEnemy = true;
                hero_info.position = new Point2D(positionIndex[position] % 3, positionIndex[position] / 3);

                int is_leader = LocalDefine.GetJsonDataToIsLeader(mercenaryList[index]);

                if (is_leader == 1 && leader_mercenary_no == -1)
                {
                    leader_mercenary_no = hero_info.hero_info_no;
					EnemyTeam.SetHero( hero_info, hero_info.hero_info_no == leader_mercenary_no );
                }
                else
                {
                    EnemyTeam.SetHero(hero_info, false);
                }
            }

            if (LocalDefine.IsDamageMeterBattle())
            {
                hero_info.DamageMeter.InitDamageMeter();

                int damageMeterArrayIndex = LocalDefine.GetHeroPositionBySequence(hero_info.position.x, hero_info.position.y);
                cDamageMeterManager.Instance.AddDefenderTeamHero(damageMeterArrayIndex, hero_info);
            }
        }

        JsonData solierList = GetSoliderJsonData(defenderUserData);
        if (solierList != null)
        {
            for (int index = 0; index < solierList.Count; index++)
            {
                JsonData mercenaryDict = solierList[index];

                // 용병 생성
                cHeroInfo heroInfo = LocalDefine.AddDetailHero(mercenaryDict, false);
                if (heroInfo != null)
                {
                    float rate = cDataUtil.GetConstant("mercenary_panelty_value") * 0.01f;

                    heroInfo.status.CustomStatus.STR_RATE -= rate;
                    heroInfo.status.CustomStatus.DEF_RATE -= rate;
                    heroInfo.status.CustomStatus.INT_RATE -= rate;
                    heroInfo.status.CustomStatus.DEX_RATE -= rate;
                    heroInfo.status.CustomStatus.SPD_RATE -= rate;


                    heroInfo.IsEnemy = true;

                    heroInfo.position = new Point2D(1, 0);

                    EnemyTeam.SetHero(heroInfo, false);
                    break;
                }
            }
        }

        if (isUseTempHero)
        {
            this.SetTempHero(slotList, ref leader_mercenary_no, land_type);
        }

        this.EnemyTalentList = talentList;
    }

    protected void SetSimulateBuffData( cNewLandManager.EBattleType emBattleType, int attacker_buy_buff_type, int defender_attack_plus_level, int defender_defense_plus_level, int defender_hp_plus_level)
    {
        cTeamInfo attacker = this.UserTeam;
        cTeamInfo defender = this.EnemyTeam;

        float plusAttackLevel = 0;
        float plusDefenseLevel = 0;
        float plusHpLevel = 0;

        switch( attacker_buy_buff_type )
        {
            case 1:
                plusAttackLevel = NewLandDefine.NEW_LAND_BUFF_RATE;
                break;

            case 2:
                plusDefenseLevel = NewLandDefine.NEW_LAND_BUFF_RATE;
                break;

            case 3:
                plusHpLevel = NewLandDefine.NEW_LAND_BUFF_RATE;
                break;
        }

        List<cHeroInfo> userHeroList = attacker.GetHeroList();
        for (int i = 0; i < userHeroList.Count; i++)
        {
            userHeroList[i].status.CustomStatus.PHYSICS_ATTACK_RATE += plusAttackLevel;
            userHeroList[i].status.CustomStatus.PHYSICS_DEF_RATE += plusDefenseLevel;
            userHeroList[i].status.CustomStatus.HP_RATE += plusHpLevel;
            userHeroList[i].status.HP = userHeroList[i].status.MAX_HP;
        }

        plusAttackLevel = 0;
        plusDefenseLevel = 0;
        plusHpLevel = 0;

        if ( emBattleType == cNewLandManager.EBattleType.Plunder )
        {
            if (defender_attack_plus_level != 0)
            {
                DataFormHomeLandUpgradeInfo data = GameData.Instance.mHomeLandUpgradeInfo.Get(301);
                plusAttackLevel = (defender_attack_plus_level - 1) * (data.value * 0.01f);
            }

            if (defender_defense_plus_level != 0)
            {
                DataFormHomeLandUpgradeInfo data = GameData.Instance.mHomeLandUpgradeInfo.Get(302);
                plusDefenseLevel = (defender_defense_plus_level - 1) * (data.value * 0.01f);
            }

            if (defender_hp_plus_level != 0)
            {
                DataFormHomeLandUpgradeInfo data = GameData.Instance.mHomeLandUpgradeInfo.Get(303);
                plusHpLevel = (defender_hp_plus_level - 1) * (data.value * 0.01f);
            }

            List<cHeroInfo> emenyHeroList = defender.GetHeroList();
            for (int i = 0; i < emenyHeroList.Count; i++)
            {
                emenyHeroList[i].status.CustomStatus.PHYSICS_ATTACK_RATE += plusAttackLevel;
                emenyHeroList[i].status.CustomStatus.PHYSICS_DEF_RATE += plusDefenseLevel;
                emenyHeroList[i].status.CustomStatus.HP_RATE += plusHpLevel;
                emenyHeroList[i].status.HP = emenyHeroList[i].status.MAX_HP;
            }
        }
        else if( emBattleType == cNewLandManager.EBattleType.Occupy )
        {
            int buffAmount = 0;

            if (defender_attack_plus_level != 0)
            {
                buffAmount = GameData.Instance.mLandTowerInfo.Get(DataLandTowerInfo.EType.Attack, defender_attack_plus_level).land_strengthen_amount;
            }

            plusAttackLevel = buffAmount * 0.001f;

            buffAmount = 0;
            if (defender_defense_plus_level != 0)
            {
                buffAmount = GameData.Instance.mLandTowerInfo.Get(DataLandTowerInfo.EType.Defense, defender_defense_plus_level).land_strengthen_amount;
            }

            plusDefenseLevel = buffAmount * 0.001f;

            buffAmount = 0;
            if (defender_hp_plus_level != 0)
            {
                buffAmount = GameData.Instance.mLandTowerInfo.Get(DataLandTowerInfo.EType.HP, defender_hp_plus_level).land_strengthen_amount;
            }

            plusHpLevel = buffAmount * 0.001f;

            List<cHeroInfo> emenyHeroList = defender.GetHeroList();
            for (int i = 0; i < emenyHeroList.Count; i++)
            {
                emenyHeroList[i].status.CustomStatus.PHYSICS_ATTACK_RATE += plusAttackLevel;
                emenyHeroList[i].status.CustomStatus.PHYSICS_DEF_RATE += plusDefenseLevel;
                emenyHeroList[i].status.CustomStatus.HP_RATE += plusHpLevel;
                emenyHeroList[i].status.HP = emenyHeroList[i].status.MAX_HP;
            }
        }
    }
}

/*
 * Shows one hero slot in the battle HUD, with a face icon, HP bar, tag cooldown fill, friend
 * marker and command effects. Awake registers the box as an observer of the battle's command
 * manager and user team. UpdateSubject sends reserve, cancel, use and cooldown notices to handlers
 * that switch effects only when the notice concerns the user's tag command. LateUpdate polls the
 * bound hero each frame to refresh the cooldown fill and the HP bar. A tap goes through
 * IsPossible, and if it passes, the shared user tag command is reserved.
 */
using System;
using UnityEngine;

public class cUIFriendBox : MonoBehaviour, IObserver
{
	public cHeroInfo Hero;
	public cUIHeroBoxManager HeroBoxManager;

	public UITexture HeroIcon;
	public UISprite CoolTime;
	public UISprite FriendIcon;

	public UISprite GlobalCoolTime;

	public UIProgressBar HPBar;
	
	public GameObject TouchEffect;
	public GameObject PossibleEffect;
	public GameObject ReserveEffect;
	public GameObject UseEffect;
	public GameObject ActiveEffect;

	public GameObject Recovery;
	
	/// <summary>
	/// 배틀 컨트롤러 초기화시 호출될 함수
	/// </summary>
	private void Awake()
	{
		// Registration happens only when a battle view and controller already exist; otherwise
		// this box never receives UpdateSubject notices.
		var view = cBattleView.ViewInstance;
		if (view != null && view.BattleController != null) 
		{
			view.BattleController.CommandManager.AddObserver(this);
			view.BattleController.Core.UserTeam.AddObserver(this);
		}

		// Starts with the global cooldown empty and every effect hidden, so nothing shows until a
		// notice or LateUpdate turns it on.
		GlobalCoolTime.fillAmount = 0.0f;
		TouchEffect.SetActive(false);
		this.ShowPossibleEffect(false);
		this.ShowReservedEffect(false);
		this.ShowUseEffect(false);
		this.ShowActiveEffect(false);
	}

	private void Start()
	{
		
	}

	public void UpdateSubject(cSubjectParam param)
	{
		// Reserve, cancel and use notices all carry a cCommandParamBase, whose Data is compared
		// against the user's tag command in each handler.
		if (param is cCommandReserve)
		{
			cCommandParamBase casted = param as cCommandParamBase;
			UpdateCommandReserve(casted.Data);
		}
		if (param is cCommandCancel)
		{
			cCommandParamBase casted = param as cCommandParamBase;
			UpdateCommandCancel(casted.Data);
		}
		else if (param is cCommandUse)
		{
			cCommandParamBase casted = param as cCommandParamBase;
			this.UpdateCommandUse(casted.Data);
		}
		else if (param is cCommandCooltime)
		{
			this.UpdateCommandCooltime(param as cCommandCooltime);
		}
	}

	public void UpdateCommandReserve(cCommandDataBase data)
	{
		var view = cBattleView.ViewInstance;
		if (view == null)
		{
			return;
		}

		var manager_command = view.BattleController.CommandManager;
		var reserve_command = manager_command.UserTagCommandData;

		// Any reserved command other than the user's tag hides the reserve effect instead of
		// leaving it unchanged.
		if (reserve_command != data)
		{
			this.ShowReservedEffect(false);
			return;
		}
	
		// Hiding and then showing restarts the effect's object, so its animation replays even if
		// it was already visible.
		this.ShowReservedEffect(false);
		this.ShowReservedEffect(true);
	}

	public void UpdateCommandCancel(cCommandDataBase data)
	{
		var view = cBattleView.ViewInstance;
		if (view == null)
		{
			return;
		}
		
		var manager_command = view.BattleController.CommandManager;
		var reserve_command = manager_command.UserTagCommandData;

		// Only a cancel of the user's tag command clears the reserve effect; other cancels are
		// ignored.
		if (reserve_command != data)
		{
			return;
		}

		this.ShowReservedEffect(false);
	}

	public void UpdateCommandUse(cCommandDataBase data)
	{
		var view = cBattleView.ViewInstance;
		if (view == null)
		{
			return;
		}
		
		var manager_command = view.BattleController.CommandManager;
		var reserve_command = manager_command.UserTagCommandData;

		if (reserve_command != data)
		{
			return;
		}

		// Once the tag is used, the reserve marker gives way to the use effect, which is reset and
		// then replayed.
		this.ShowReservedEffect(false);
		this.ShowUseEffect(false);
		this.ShowUseEffect(true);
	}

	private void UpdateCommandCooltime(cCommandCooltime param)
	{
		// Cooldown notices for the enemy team are ignored.
		if (!param.Team.IsUserTeam)
		{
			return;
		}

		if (this.Hero == null || this.Hero.IsDead)
		{
			if (this.GlobalCoolTime.gameObject.activeSelf) { this.GlobalCoolTime.gameObject.SetActive(false); } //못움직이는 경우 글로벌 쿨타입 안보이기

			return;
		}
		// Fill is the cooldown time remaining divided by its length, floored at 0, for example
		// Last 12, elapsed 10, Cooltime 4 gives 0.5.
		var fill_amount = Mathf.Max(0.0f, ((param.Last - cBattleTimer.ElapseTime) / param.Cooltime));
		if (!this.GlobalCoolTime.gameObject.activeSelf) { this.GlobalCoolTime.gameObject.SetActive(true); }

		this.GlobalCoolTime.fillAmount = fill_amount;
	}

	/// <summary>
	/// 매 LateUpdate 프레임마다 호출되는 함수
	/// </summary>
	private void LateUpdate()
	{
		// Nothing refreshes until SetHero has bound a hero that has a Core.
		if (this.Hero == null)
		{
			return;
		}
		if (this.Hero.Core == null)
		{
			return;
		}

		var view = cBattleView.ViewInstance;
		float percent = 0.0f;
		// A running team command cooldown sets the fill to -1, which also keeps the ready effect
		// hidden in SetCoolTime.
		if (view != null && view.BattleController != null && view.BattleController.Core.UserTeam.IsCommandCooltime)
		{
			percent = -1.0f;
		}

		if (percent == 0.0f)
		{
			// With no team cooldown, the fill is the helper tag time left out of 30, for example
			// 15 gives 0.5 and 0 means ready.
			percent = this.Hero.Core.HelperTagRemainTime / 30.0f;
		}

		this.SetCoolTime(percent);
		this.SetRecoveryActive();
		// For example, HP 300 of MAX_HP 1200 sets the bar to 0.25.
		this.HPBar.value = (float)this.Hero.status.HP / (float)this.Hero.status.MAX_HP;
	}
	
	private void SetRecoveryActive()
	{
		if (this.Hero.status.HP < this.Hero.status.MAX_HP) { this.Recovery.SetActive(true); }
		else { this.Recovery.SetActive(false); }
	}

	private void SetCoolTime(float percent)
	{
		// A dead hero gets 2 and a non-friend gets -1. The friend check runs last, so it wins for
		// a dead non-friend.
		if (this.Hero.IsDead)
		{
			percent = 2.0f;
		}
		if (this.Hero.IsFriend == false)
		{
			percent = -1.0f;
		}

		this.CoolTime.fillAmount = percent;
		// The ready effect is shown only at exactly 0, and it is toggled only on a change so its
		// animation is not restarted every frame.
		if (percent == 0.0f && this.PossibleEffect.activeSelf == false) { this.ShowPossibleEffect(true); }
		else if (percent != 0.0f && this.PossibleEffect.activeSelf == true) { this.ShowPossibleEffect(false); }
	}

	/// <summary>
	/// 영웅 정보를 설정하는 함수
	/// </summary>
	/// <param name="hero">영웅 유닛 정보</param>
	public void SetHero(cHeroInfo hero)
	{
		// A null hero hides the whole box, and a hero makes it visible again.
		if (hero == null)
		{
			this.gameObject.SetActive(false);
			return;
		}
		else { this.gameObject.SetActive(true); }

		this.Hero = hero;
		this.SetIcon();

		this.FriendIcon.gameObject.SetActive(this.Hero.IsFriend);
	}

	/// <summary>
	/// 아이콘을 설정하는 함수
	/// </summary>
	public void SetIcon()
	{
		this.HeroIcon.mainTexture = Util.getFaceTex(this.Hero.hero_data, this.Hero.CostumeInfo.costume_info_no);
	}

	private void OnHeroButton()
	{
		this.ShowTouchEffect();

		// The touch effect plays even when the tap is then rejected.
		if (!this.IsPossible()) { return; }

		// Both branches reserve the same user tag command; a non-friend hero goes through
		// ReturnFriend, which first requires a friend in the team.
		if (!this.Hero.IsFriend)
		{
			this.ReturnFriend();
		}
		else
		{
			this.TagHero();
		}
	}

	/// <summary>
	/// Gate for a tap that fails when any of the battle view, controller, helper or tag command is
	/// missing, when commands are locked, when the helper is dead or blocked, or when a hero
	/// selection is in progress. A friend hero must also have no tag time left.
	/// </summary>
	private bool IsPossible()
	{
		if (this.Hero == null)
		{
			return false;
		}

		var view = cBattleView.ViewInstance;
		if (view == null)
		{
			return false;
		}
		if (view.BattleController == null)
		{
			return false;
		}
		var manager_command = view.BattleController.CommandManager;
		if (manager_command.LockCommand)
		{
			return false;
		}
		if (view.BattleController.Core.Helper == null)
		{
			return false;
		}
		if (view.BattleController.Core.Helper.IsDead == true)
		{
			return false;
		}

		var reserve_command = manager_command.UserTagCommandData;
		if (reserve_command == null)
		{
			return false;
		}
		if (reserve_command.is_block)
		{
			return false;
		}

		if (reserve_command.state == cCommandDataBase.EState.Active)  //이미 발동을 시작한 테그입니다.
		{
			return false;
		}
		else if (reserve_command.state == cCommandDataBase.EState.Reserve)  //쿨타임을 취소하고 캔슬하도록 합니다.
		{
			// A second tap on a pending tag cancels it, and the tap itself still reports not
			// possible, so nothing new is reserved.
			manager_command.CancelCommand(reserve_command);
			return false;
		}

		if (this.Hero.IsFriend == true)  //용병 ->바로 실행 가능 기존의 태그하는 캐릭터
		{
			if (this.Hero.Core.HelperTagRemainTime != 0.0f)
			{
				return false;
			}
		}

		if (view.BattleController.HeroSelector.CurrentSelectType != 0)
		{
			return false;
		}

		return true;
	}

	private void TagHero()
	{
		var view = cBattleView.ViewInstance;
		view.BattleController.CommandManager.ReserveCommand(view.BattleController.CommandManager.UserTagCommandData);
	}

	private void ReturnFriend()
	{
		cHeroInfo hero = null;
		var team = cBattleView.ViewInstance.BattleController.Core.UserTeam;
		var list = team.GetHeroList();
		// Finds the first friend in the user team; if there is none, the tap does nothing.
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].IsFriend) { hero = list[i]; break; }
		}

		if (hero != null)
		{
			var view = cBattleView.ViewInstance;
			view.BattleController.CommandManager.ReserveCommand(view.BattleController.CommandManager.UserTagCommandData);
		}
	}

	private void ShowTouchEffect()
	{
		// Turning the object off and back on restarts the effect on each tap.
		this.TouchEffect.SetActive(false);
		this.TouchEffect.SetActive(true);
	}
	
	private void ShowPossibleEffect(bool is_show)
	{
		if (is_show)
		{
			this.PossibleEffect.SetActive(false);
			this.PossibleEffect.SetActive(true);
			// The animation is played through a LocalDefine coroutine helper that, by its name,
			// plays without the time scale.
			StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(this.PossibleEffect, "command_direction_1"));
		}
		else { this.PossibleEffect.SetActive(false); }
	}

	private void ShowReservedEffect(bool is_show)
	{
		if (is_show)
		{
			this.ReserveEffect.SetActive(false);
			this.ReserveEffect.SetActive(true);

			StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(this.ReserveEffect, "command_direction_2"));
		}
		else { this.ReserveEffect.SetActive(false); }
	}

	private void ShowUseEffect(bool is_show)
	{
		if (is_show)
		{
			this.UseEffect.SetActive(false);
			this.UseEffect.SetActive(true);

			StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(this.UseEffect, "command_direction_3"));
		}
		else
		{
			this.UseEffect.SetActive(false);
		}
	}

	private void ShowActiveEffect(bool is_show)
	{
		if (is_show)
		{
			this.ActiveEffect.SetActive(false);
			this.ActiveEffect.SetActive(true);
		}
		else
		{
			this.ActiveEffect.SetActive(false);
		}
	}
}

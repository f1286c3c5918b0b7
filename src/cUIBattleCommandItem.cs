/*
 * Drives one battle command button. SetCommand binds it to a command record and its icon, and the
 * public Update* methods then switch the fury, cooldown, block, reserve and use visuals. A tap
 * runs IsPossible, which may refuse through the owning cUIBattleCommand, cancel a reserved
 * command, or let the tap reserve the command with the battle's command manager. Update polls the
 * bound record every frame so that the active effect and its sound follow the record's state. A
 * long touch shows this item's tooltip for three seconds and hides the tooltips of the other
 * items.
 */
using UnityEngine;
using System.Collections;

public class cUIBattleCommandItem : MonoBehaviour
{
	/// <summary>
	/// Position of this button in the owning command UI. It is passed back in cUIBattleCommand's
	/// messages and is used to match this item in OnLongTouch.
	/// </summary>
	private int mIndex = 0;

	public int Index { get { return mIndex; } }

	private cCommandDataLord mData = null;

	public UISprite Icon = null;

	public UISprite ImpossibleIcon = null;
	public UISprite Cooltime = null;

	public UILabel PossibleCount = null;

	private GameObject mBlockEffect = null;

	public GameObject TouchEffect = null;
	public GameObject PossibleEffect = null;
	public GameObject ReserveEffect = null;
	public GameObject UseEffect = null;
	public GameObject ActiveEffect = null;

	public GameObject ToolTipCommand = null;
	public UILabel ToolTipCommandTitle = null;
	public UILabel ToolTipCommandDesc = null;
	
	public cUIBattleCommand CommandUI = null;
	
	void Awake()
	{
		// Every effect starts hidden. The false branches only deactivate, so no sound or animation
		// plays here.
		this.TouchEffect.SetActive(false);
		this.ShowPossibleEffect(false);
		this.ShowReservedEffect(false);
		this.ShowUseEffect(false);
		this.ShowActiveEffect(false);
	}
	
	void Start()
	{
		cUIParticlePlayerIgnoreTimescale particle = gameObject.AddComponent<cUIParticlePlayerIgnoreTimescale>();
		particle.SetData(gameObject);
	}
	
	void Update()
	{
		if (this.mData == null)
			return;

		// Only changes of state are acted on. ActiveEffect's own active flag holds the last shown
		// state, so ShowActiveEffect(true) and its sound run once when the record becomes Active,
		// not on every frame.
		if (this.mData.state == cCommandDataBase.EState.Active)
		{
			if (this.ActiveEffect.activeSelf == false)
			{
				this.ShowActiveEffect(true);
			}
		}
		else
		{
			if (this.ActiveEffect.activeSelf == true)
			{
				this.ShowActiveEffect(false);
			}
		}
	}
	
	public void SetCommand(cUIBattleCommand ui, int index, cCommandDataLord data)
	{
		this.CommandUI = ui;
		this.mIndex = index;
		this.mData = data;

		if (this.mData == null || this.mData.form == null)
		{
			this.Icon.spriteName = string.Empty;
		}
		else
		{
			this.Icon.spriteName = this.mData.form.icon;
		}
	}

	public void UpdateCommandBlock()
	{
		if (this.mData == null)
			return;

		// Only blocked commands get the chain effect.
		if (this.mData.is_block == false)
			return;

		cBattleView view = cBattleView.ViewInstance;

		this.MakeBlockCommandEffect(view);
	}

	private void MakeBlockCommandEffect(cBattleView view)
	{
		this.mBlockEffect = cEffectManager.InstantiateEffect("mission_iconchain_circle", true);
		this.mBlockEffect.transform.parent = this.transform;
		this.mBlockEffect.transform.localPosition = Vector3.zero;
		// The effect is placed at the button centre with a base scale of 120 before SetEffectScale
		// adjusts it. It is then moved, with its children, to the BattleUIEffect layer.
		this.mBlockEffect.transform.localScale = new Vector3(120f, 120f, 120f);
		cEffectManager.SetEffectScale(this.mBlockEffect);
		NGUITools.SetLayer(this.mBlockEffect, LayerMask.NameToLayer("BattleUIEffect"));
	}

	public void UpdateCommandReserve(cCommandDataBase data)
	{
		// Records are compared by reference. An item whose record is not the reserved one hides
		// its highlight, so if every item gets the same call, only the matching item keeps it.
		if (this.mData != data)
		{
			this.ShowReservedEffect(false);
			return;
		}

		// Switching off before switching on restarts the effect and its animation even when it is
		// already showing.
		this.ShowReservedEffect(false);
		this.ShowReservedEffect(true);
	}

	public void UpdateCommandCancel(cCommandDataBase data)
	{
		if (this.mData != data)
			return;

		this.ShowReservedEffect(false);
	}

	public void UpdateCommandUse(cCommandDataBase data)
	{
		if (this.mData != data)
			return;

		this.ShowReservedEffect(false);
		this.ShowUseEffect(false);
		this.ShowUseEffect(true);
	}

	public void UpdateCommandFuryValueChange(float fury_value, bool is_ready_sound)
	{
		if (this.mData == null)
			return;

		if (this.mData.is_block == true)
			return;

		if (this.mData.form == null)
			return;

		// The command counts as ready when its cost is within the given fury, so a cost of 60 with
		// fury 60 is ready. The effect and the sound start only on the change from not ready, so
		// repeated updates at the same level stay silent.
		if (this.mData.form.fury_value <= fury_value)
		{
			if (this.PossibleEffect.activeSelf == false)
			{
				if(is_ready_sound == true)
					this.SoundPossiblePlay();

				this.ShowPossibleEffect(true);
			}

			if (this.ImpossibleIcon.gameObject.activeSelf == true)
				this.ImpossibleIcon.gameObject.SetActive(false);
		}
		else
		{
            if (this.PossibleEffect.activeSelf == true)
            {
				this.ShowPossibleEffect(false);
            }

			if (this.ImpossibleIcon.gameObject.activeSelf == false)
				this.ImpossibleIcon.gameObject.SetActive(true);
		}



		// The label shows the command's cost divided by 20 with integer truncation, so a cost of
		// 100 gives "5" and a cost of 50 gives "2". The current fury does not change it.
		this.UpdatePossibleCount(this.mData.form.fury_value);
	}
	
	private void SoundPossiblePlay()
	{
		ESoundManager.Instance.Play(162, false);
	}

	private void UpdatePossibleCount(int count)
	{
		this.PossibleCount.text = (count / 20).ToString();
	}

	public void UpdateCommandCooltime(float value)
	{
		if (this.mData == null)
			return;
		
		if (this.mData.is_block == true)
			return;

		// The cooldown overlay follows the impossible icon: it is hidden while that icon shows and
		// shown otherwise.
		if (this.Cooltime.gameObject.activeSelf == true)
		{
			if (this.ImpossibleIcon.gameObject.activeSelf == true)
				this.Cooltime.gameObject.SetActive(false);
		}
		else
		{
			if (this.ImpossibleIcon.gameObject.activeSelf == false)
				this.Cooltime.gameObject.SetActive(true);
		}
		
		this.Cooltime.fillAmount = value;
	}

	public void OnCommandClick()
	{
		// Touch feedback plays on every tap, including taps that IsPossible refuses or turns into
		// a cancel.
		this.ShowTouchEffect();

		if (this.IsPossible() == false)
			return;

		cBattleView view = cBattleView.ViewInstance;
		
		if (view != null)
		{
			view.BattleController.CommandManager.ReserveCommand(this.mData);
		}
	}

	/// <summary>
	/// The checks run in a fixed order and the first one that fails decides the result. A null view
	/// or record, a blocked command and a missing form fail silently. The later checks report
	/// through CommandUI or act through the command manager before returning false.
	/// </summary>
	private bool IsPossible()
	{
		cBattleView view = cBattleView.ViewInstance;
		
		if(view == null)
			return false;
		
		if (this.mData == null)
			return false;
		
		if (this.mData.is_block)
			return false;

		if (this.mData.form == null)
			return false;

		// 커맨드 잠금 상태이면.
		if (view.BattleController.CommandManager.LockCommand)
		{
			this.CommandUI.ShowCommandLock(this.mIndex);
			return false;
		}

		// 이 커맨드가 사용중.
		if (this.mData.state == cCommandDataBase.EState.Active)
		{
			this.CommandUI.ShowThisCommandUsed(this.mIndex);
			return false;
		}

		// 이 커맨드가 예약중
		if (this.mData.state == cCommandDataBase.EState.Reserve)
		{
			// Tapping a reserved command cancels the reservation. Returning false keeps
			// OnCommandClick from calling ReserveCommand again.
			view.BattleController.CommandManager.CancelCommand(this.mData);
			return false;
		}
		
		// 분노 게이지 체크.
		if (this.mData.form.fury_value > view.BattleController.CommandManager.FuryValue)
		{
			// The cost is checked against the command manager's FuryValue, not against the value
			// last passed to UpdateCommandFuryValueChange.
			this.CommandUI.ShowNotEnoughFuryGauge(this.mIndex);
			return false;
		}
		
		// 다른 커맨드가 사용중.
		if (this.mData.form.use_selector != 0 && view.BattleController.HeroSelector.CurrentSelectType != 0)
		{
			this.CommandUI.ShowOtherCommandUsed(this.mIndex);
			return false;
		}

		if (this.IsCustomCondition(this.mData) == false)
			return false;

		return true;
	}

	private bool IsSelectorUse(cCommandDataLord data)
	{
		if (data.form.use_selector == 0)
			return false;

		return true;
	}

	private void ShowTouchEffect()
	{
		this.TouchEffect.SetActive(false);
		this.TouchEffect.SetActive(true);
	}

	private void ShowPossibleEffect(bool is_show)
	{
		if(is_show == true)
		{
			this.PossibleEffect.SetActive(false);
			this.PossibleEffect.SetActive(true);
			// StartCoroutine cannot run on an inactive object, so when the item is hidden the
			// effect is switched on without its animation.
			if (this.gameObject.activeInHierarchy == false)
				return;

			StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(this.PossibleEffect, "command_direction_1", false));
		}
		else
		{
			this.PossibleEffect.SetActive(false);
		}
	}

	private void ShowReservedEffect(bool is_show)
	{
		if (is_show == true)
		{
			this.ReserveEffect.SetActive(false);
			this.ReserveEffect.SetActive(true);
			StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(this.ReserveEffect, "command_direction_2", false));
		}
		else
		{
			this.ReserveEffect.SetActive(false);
		}
	}

	private void ShowUseEffect(bool is_show)
	{
		if (is_show == true)
		{
			this.UseEffect.SetActive(false);
			this.UseEffect.SetActive(true);
			StartCoroutine(LocalDefine.PlayAnimationWithoutTimescale(this.UseEffect, "command_direction_3", false));
		}
		else
		{
			this.UseEffect.SetActive(false);
		}
	}

	private void ShowActiveEffect(bool is_show)
	{
		if (is_show == true)
		{
			this.ActiveEffect.SetActive(false);
			this.ActiveEffect.SetActive(true);
			this.PlayEffectSound();
		}
		else
		{
			this.ActiveEffect.SetActive(false);
		}
	}

	// 커맨드 사용시 발동되는 사운드
	private void PlayEffectSound()
	{
        int sound_id = 0;

		// The sound id is chosen by the form's parent_info_no. Numbers that are not listed leave
		// sound_id at 0, and then no sound plays.
		switch(this.mData.form.parent_info_no)
		{
			case 101: sound_id = 2154; break;
			case 102: sound_id = 2149; break;
			case 104: sound_id = 2150; break;
			case 201: sound_id = 2155; break;
			case 202: sound_id = 2153; break;
			case 203: sound_id = 2157; break;
			case 204: sound_id = 2151; break;
			case 301: sound_id = 2158; break;
			case 302: sound_id = 2152; break;
			case 303: sound_id = 2159; break;
			case 304: sound_id = 2156; break;
			default: break;
		}

		if (sound_id > 0)
		{
			ESoundManager.Instance.Play(sound_id, false);
		}
	}

	#region ETC custom command
	private bool IsCustomCondition(cCommandDataLord command_data)
	{
		// 길드 수비전 스뉼 세이브 커맨드는 팀원 스뉼 중 한명이라도 생존 해 있으면 스킬 실행 가능 하게.
		if (command_data.form.parent_info_no == 201)
		{
			cBattleView view = cBattleView.ViewInstance;
			cTeamInfo targetTeam = command_data.is_user_team ? view.BattleController.Core.UserTeam : view.BattleController.Core.EnemyTeam;

			cHeroInfo front = targetTeam.GetHero(0, 2);
			cHeroInfo back = targetTeam.GetHero(2, 2);

			// A missing hero counts the same as a dead one. The command is refused only when both
			// positions fail, for example front dead and back null.
			if ((front == null || front.IsDead) && (back == null || back.IsDead))
			{
				CommandUI.ShowCommandImpossible(mIndex);
				return false;
			}
			return true;
		}

		return true;
	}
	#endregion

	// 커맨드 툴팁
	private void OnLongTouch()
	{
		// Items are matched by Index, not by reference. The matching item starts its timed tooltip
		// and every other item in CommandUI.Commands hides its own.
		for (int tooltipIndex = 0; tooltipIndex < this.CommandUI.Commands.Length; tooltipIndex++) 
		{
			if(this.CommandUI.Commands[tooltipIndex].Index == this.Index)
			{
				StartCoroutine(this.ieShowCommandToolTip());
			}
			else
			{
				this.CommandUI.Commands[tooltipIndex].ShowCommandToolTip(false);
			}

		}// for
	}

	private IEnumerator ieShowCommandToolTip()
	{
		this.ShowCommandToolTip(true);
		// WaitForSeconds uses scaled time, so these three seconds follow Time.timeScale.
		yield return new WaitForSeconds(3.0f);
		this.ShowCommandToolTip(false);
	}
	
	public void ShowCommandToolTip(bool tf)
	{
		this.ToolTipCommand.SetActive(tf);

		if(tf)
		{
			// The text is filled only when showing and is read from the bound record's form, so a
			// record with a form must be set before a tooltip is shown.
			this.ToolTipCommandTitle.text = this.mData.form.command_name;
			this.ToolTipCommandDesc.text = this.mData.form.desc;
		}
	}
}

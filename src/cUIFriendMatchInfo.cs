/*
 * Top bar for a friend match, showing remaining play time, and for each side a name, a leader icon
 * and a team HP gauge. Start schedules the clock to refresh every half second, Init fills the left
 * side from the player's data and the right from the friend's, and UpdateGauge is called from
 * outside to refresh both HP gauges, either at once or with a short tween and shake.
 */
using UnityEngine;

public class cUIFriendMatchInfo : MonoBehaviour
{
	public UILabel Time;

	public GameObject LeftGaugeParent;
	public UIProgressBar LeftBar;
	public UITexture LeftIcon;
	public UILabel LeftName;
	public GameObject LeftGaugeEffect;

	public GameObject RightGaugeParent;
	public UIProgressBar RightBar;
	public UITexture RightIcon;
	public UILabel RightName;
	public GameObject RightGaugeEffect;

	private void Start()
	{
		// First refresh after 0.5 seconds, then every 0.5 seconds, looked up by method name.
		this.InvokeRepeating("TimeUpdate", 0.5f, 0.5f);
	}

	private void TimeUpdate()
	{
		// Remaining seconds are truncated to an int before formatting, for example 180 - 65.7
		// gives 114.
		this.Time.text = UIUtil.GetTimeStringMMSS((int)(cDataUtil.GetConstant("colosseum_play_time") - cBattleTimer.ElapseTime));
	}

	/// <summary>
	/// 초기화 함수
	/// </summary>
	public void Init()
	{
		// Left side uses the leader of placement group 1 from the player's own hero list; right
		// side uses the friend's leader hero data.
		var leader_no = cPlacementGroupManager.Instance.getGroupLeaderHeroNo(1); //첫번째 그룹의 대장 영웅번호 

		var hero = GlobalData.Instance.UserInfo.GetHero(leader_no);
		DataFormHero data = hero.hero_data;

		this.LeftName.text = GlobalData.Instance.UserInfo.mNick;
		this.LeftIcon.mainTexture = Util.getFaceTex(data, hero.CostumeInfo.costume_info_no);

		var friend_info = GlobalData.Instance.FriendInfo;
		var friend_nick = friend_info.mNick;
		var leader_no_right = friend_info.LeaderHero.hero_info_no;

		data = cDataUtil.GetDataFormHero(leader_no_right);
		this.RightName.text = friend_nick;
		this.RightIcon.mainTexture = Util.getFaceTex(data, friend_info.LeaderHero.CostumeInfo.costume_info_no);
	}

	/// <summary>
	/// Last team HP totals drawn for each side; starting at -1 lets the first call always draw.
	/// </summary>
	int prevLeftValue = -1;
	int prevRightValue = -1;
	public void UpdateGauge(bool immediately)
	{
		this.SetGauge(true, immediately);
		this.SetGauge(false, immediately);
	}

	/// <summary>
	/// Sums current and max HP over every hero of the chosen team and draws the ratio. If the total
	/// HP has not changed since the last draw, the call returns before any effect, even when
	/// immediately is true.
	/// </summary>
	public void SetGauge(bool isUserTeam, bool immediately)
	{
		int maxHP = 0;
		int currHP = 0;

		var team = isUserTeam ? cBattleView.ViewInstance.BattleController.Core.UserTeam : cBattleView.ViewInstance.BattleController.Core.EnemyTeam;

		var list = team.GetHeroList();
		for (int i = 0; i < list.Count; i++)
		{
			maxHP += (int)list[i].status.MAX_HP;
			currHP += (int)list[i].status.HP;
		}
		float ratio = (float)currHP / (float)maxHP;

		UITweener[] tweens;

		if (isUserTeam)
		{
			if (prevLeftValue == currHP)
			{
				return;
			}
			else
			{
				prevLeftValue = currHP;
			}

			tweens = this.LeftGaugeEffect.GetComponentsInChildren<UITweener>();

			// Moves the hit effect to the bar's empty edge, for example width 400 at ratio 0.75
			// shifts it right by 100.
			var effectBonusPos = this.LeftBar.foregroundWidget.width * (1.0f - ratio);

			var tempPos = this.LeftBar.foregroundWidget.transform.localPosition;
			tempPos.x += effectBonusPos;
			this.LeftGaugeEffect.transform.localPosition = tempPos;
		}
		else
		{
			if (prevRightValue == currHP)
			{
				return;
			}
			else
			{
				prevRightValue = currHP;
			}

			tweens = this.RightGaugeEffect.GetComponentsInChildren<UITweener>();

			var effectBonusPos = this.RightBar.foregroundWidget.width * (1.0f - ratio);

			var tempPos = this.RightBar.foregroundWidget.transform.localPosition;
			tempPos.x += effectBonusPos;
			this.RightGaugeEffect.transform.localPosition = tempPos;
		}
		
		for (int i = 0; i < tweens.Length; i++)
		{
			// Restarts every tween under the effect object from the beginning, so each hit replays
			// it.
			tweens[i].ResetToBeginning();
			tweens[i].PlayForward();
		}
		
		bool bHit = false;
		Vector3 amout = Vector3.zero;
		var target = cBattleTarget.Instance;
		if (target != null)
		{
			// Whenever a battle target exists, the gauge shakes: 20 units on a critical from its
			// commander, otherwise 10.
			if (target.MainTarget.status.TempStatus.IsCri(target.Commander))
			{
				bHit = true;
				amout = new Vector3(20.0f, 20.0f, 0.0f);
			}
			else
			{
				bHit = true;
				amout = new Vector3(10.0f, 10.0f, 0.0f);
			}
		}

		if (immediately)
		{
			if (isUserTeam)
			{
				this.UpdateUserGauge(ratio);
			}
			else
			{
				this.UpdateEnemyGauge(ratio);
			}
		}
		else
		{
			// The tween starts from the bar's current value, and stopping the previous tween first
			// keeps two tweens from fighting over the bar.
			var lastValue = isUserTeam ? this.LeftBar.value : this.RightBar.value;

			if (isUserTeam)
			{
				iTween.Stop(this.LeftBar.gameObject);
				// Over 0.2 seconds, iTween calls UpdateUserGauge by name on this object with each
				// interpolated value.
				iTween.ValueTo(this.LeftBar.gameObject, iTween.Hash("from", lastValue, "to", ratio, "time", 0.2f, "onupdatetarget", this.gameObject, "onupdate", "UpdateUserGauge"));
				if (bHit)
				{
					iTween.ShakePosition(LeftGaugeParent, iTween.Hash("amount", amout, "time", 0.2f, "islocal", true));
				}
			}
			else
			{
				iTween.Stop(this.RightBar.gameObject);
				iTween.ValueTo(this.RightBar.gameObject, iTween.Hash("from", lastValue, "to", ratio, "time", 0.2f, "onupdatetarget", this.gameObject, "onupdate", "UpdateEnemyGauge"));
				if (bHit)
				{
					iTween.ShakePosition(RightGaugeParent, iTween.Hash("amount", amout, "time", 0.2f, "islocal", true));
				}
			}
		}
	}

	private void UpdateUserGauge(float v)
	{
		this.LeftBar.value = v;
	}

	private void UpdateEnemyGauge(float v)
	{
		this.RightBar.value = v;
	}
}

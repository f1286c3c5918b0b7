/*
 * Head-to-head battle HUD. Init fills the left side from the local user and the right side from
 * the target in the battle start data, while a repeating timer shows the remaining play time every
 * half second. UpdateGauge sums current and max HP over each team's heroes to set each side's bar,
 * either at once or through a 0.2 second iTween. When a battle target exists, the animated path
 * also shakes the gauge. Per-side last HP totals let unchanged sides skip all of this work.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIPlunderInfo : MonoBehaviour {

	public UILabel Time;
	public GameObject LeftGaugeParent;
	public UIProgressBar LeftBar;
	public UITexture LeftIcon;
	public UILabel LeftName;
	public UILabel LeftScore;
	public GameObject LeftGaugeEffect;
	public GameObject RightGaugeParent;
	public UIProgressBar RightBar;
	public UITexture RightIcon;
	public UILabel RightName;
	public UILabel RightScore;
	public GameObject RightGaugeEffect;

	/// <summary>
	/// Last summed HP per side; -1 makes the first SetGauge call always draw.
	/// </summary>
	private int mPrevLeftValue = -1;
	private int mPrevRightValue = -1;
	
	// Use this for initialization
	void Start () {
		// Runs by method name, so renaming TimeUpdate would stop the clock without any error.
		InvokeRepeating("TimeUpdate",0.5f,0.5f);
	}


	private void TimeUpdate()
	{
		// Remaining seconds are the play-time constant minus elapsed time, truncated: 180 and 42.7
		// give 137. It is not clamped, so it drops below zero after the limit.
		Time.text = UIUtil.GetTimeStringMMSS( (int)(cDataUtil.GetConstant("colosseum_play_time") - cBattleTimer.ElapseTime) );
	}

	public void Init()
	{
		var heroNo = cPlacementGroupManager.Instance.getCurrentLeaderHeroNo();
		var hero = GlobalData.Instance.UserInfo.GetHero( heroNo );
		var heroData = hero.hero_data;
		LeftName.text = GlobalData.Instance.UserInfo.mNick;
		LeftScore.text = cPlunderManager.Instance.Data.MyInfo.plunder_item_cnt.ToString();
		LeftIcon.mainTexture = Util.getFaceTex(heroData, hero.CostumeInfo.costume_info_no); 

		// The opponent's face is looked up from its leader number with no costume, unlike the left
		// icon.
		var sendData = LocalDefine.BattleStartData["target"];
		var nick = (string)sendData["nick_name"];
		var cont = (int)sendData["plunder_item_cnt"];
		var face = (int)sendData["leader_mercenary_info_no"];
		heroData = cDataUtil.GetDataFormHero(face);

		RightName.text = nick;
		RightScore.text = cont.ToString();
		RightIcon.mainTexture = Util.getFaceTex(heroData);
	}

	public void UpdateGauge( bool immediately )
	{
		SetGauge( true, immediately );
		SetGauge( false, immediately );
	}

	public void SetGauge( bool isUserTeam, bool immediately )
	{
		int max = 0;
		int nowHP = 0;
		cTeamInfo team = isUserTeam ? cBattleView.ViewInstance.BattleController.Core.UserTeam : cBattleView.ViewInstance.BattleController.Core.EnemyTeam;
		List<cHeroInfo> heroList = team.GetHeroList();
		for( int i = 0; i < heroList.Count; i++ ) {
			max += (int)heroList[i].status.MAX_HP;
			nowHP += (int)heroList[i].status.HP;
		}
		float value = (float)nowHP / max;

		UITweener[] target;
		if( isUserTeam ) {
			// Compares the HP total, not the fraction, so an unchanged total skips the effect, the
			// tween and the shake.
			if( mPrevLeftValue == nowHP ) {
				return;
			}
			mPrevLeftValue = nowHP;
			target = LeftGaugeEffect.GetComponentsInChildren<UITweener>();
			// The effect sits at the foreground position shifted right by the lost width: with
			// width 200 and value 0.25 that is 150 units.
			float barWidth = LeftBar.foregroundWidget.width * (1.0f - value);
			Vector3 pos = LeftBar.foregroundWidget.transform.localPosition;
			pos.x += barWidth;
			LeftGaugeEffect.transform.localPosition = pos;
		} else {
			if( mPrevRightValue == nowHP ) {
				return;
			}
			mPrevRightValue = nowHP;
			target = RightGaugeEffect.GetComponentsInChildren<UITweener>();
			float barWidth = RightBar.foregroundWidget.width * (1.0f - value);
			Vector3 pos = RightBar.foregroundWidget.transform.localPosition;
			pos.x += barWidth;
			RightGaugeEffect.transform.localPosition = pos;
		}
		// Restarts every tween under the effect so the hit flash replays from the start on each
		// change.
		for( int i = 0; i < target.Length; i++ ) {
			target[ i ].ResetToBeginning();
			target[ i ].PlayForward();
		}

		bool shake = false;
		Vector3 shakeVal = Vector3.zero;
		// CRI
		var actor = cBattleTarget.Instance;
		// Shake is 20 units for a critical on the main target and 10 otherwise; only the animated
		// path uses it.
		if( actor != null ) {
			if(actor.MainTarget.status.TempStatus.IsCri(actor.Commander)) {
				shake = true;
				shakeVal = new Vector3(20, 20, 0);
			} else {
				shake = true;
				shakeVal = new Vector3(10, 10, 0);
			}
		}

		if( immediately ) {
			if( isUserTeam ) {
				UpdateUserGauge( value );
			} else {
				UpdateEnemyGauge( value );
			}
		} else {
			// Stops any running tween on the bar and starts from its current value, so quick
			// successive hits continue smoothly instead of stacking.
			float from = isUserTeam ? LeftBar.value : RightBar.value;
			if( isUserTeam ) {
				iTween.Stop( LeftBar.gameObject );
				// iTween calls UpdateUserGauge by name on this object on each step of the tween.
				iTween.ValueTo( LeftBar.gameObject, iTween.Hash( "from", from, "to", value, "time", 0.2f, "onupdatetarget", gameObject,"onupdate","UpdateUserGauge" ) );
				if( shake ) {
					iTween.ShakePosition( LeftGaugeParent, iTween.Hash("amount", shakeVal, "time", 0.2f, "islocal", true ) );
				}
			} else {
				iTween.Stop( RightBar.gameObject );
				iTween.ValueTo( RightBar.gameObject, iTween.Hash( "from", from, "to", value, "time", 0.2f, "onupdatetarget", gameObject,"onupdate","UpdateEnemyGauge" ) );
				if( shake ) {
					iTween.ShakePosition( RightGaugeParent, iTween.Hash("amount", shakeVal, "time", 0.2f, "islocal", true ) );
				}
			}
		}
	}

	/// <summary>
	/// Receives each tweened value from iTween, and the final value directly when the update is
	/// immediate.
	/// </summary>
	private void UpdateUserGauge( float v )
	{
		LeftBar.value = v;
	}

	private void UpdateEnemyGauge( float v )
	{
		RightBar.value = v;
	}

}

/*
 * Drives a two-sided battle header: a countdown clock, each side's name, rank and leader face, and
 * an HP gauge per team. One of three Init variants fills the labels and icons from colosseum
 * globals, caller-supplied values or replay values. The last two variants also draw both gauges at
 * once. UpdateGauge recomputes each team's HP ratio from the live battle core and skips sides
 * whose HP total has not changed. It then moves and replays the gauge-edge effect and either snaps
 * the bar or tweens it through iTween callbacks, shaking the gauge when a battle target exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIColosseumInfo : MonoBehaviour
{
	public UILabel Time;

	public GameObject PauseMenu;
	public GameObject ExitReplay;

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
	/// Starts at -1, which no non-negative HP total matches, so the first SetGauge call for each
	/// side always draws.
	/// </summary>
	private int mPrevLeftValue = -1;	// 値の変化がない時のチェック用
	private int mPrevRightValue = -1;	// 値の変化がない時のチェック用

	private void Start()
	{
		// The first refresh comes after 0.5 s, then one every 0.5 s. TimeUpdate is found by its
		// string name, so renaming it silently stops the clock.
		InvokeRepeating("TimeUpdate", 0.5f, 0.5f);
	}
	
	private void TimeUpdate()
	{
		// The limit defaults to the colosseum play time and is replaced by the challenge limit in
		// InfiniteChallenge mode.
		int timeValue = cDataUtil.GetConstant("colosseum_play_time");
		if( GlobalData.Instance.CoreType == ECoreType.InfiniteChallenge){
			timeValue = cDataUtil.GetConstant("challengebattle_limit_time");
		}
		// Elapsed time is subtracted and the result truncated to int: a limit of 180 with
		// ElapseTime 61.7 shows 118 seconds. After time runs out, the negative value is passed on
		// as it is.
		Time.text = UIUtil.GetTimeStringMMSS( (int)(timeValue - cBattleTimer.ElapseTime) );
	}
	
	/// <summary>
	/// Colosseum setup: the left side comes from a group leader and the player's rank, and the
	/// right side from the enemy at ColosseumTargetEnemyIndex. The gauges are not drawn here.
	/// </summary>
	public void Init( bool isColosseum = true)
	{
		// 一時停止ボタン
		if( this.PauseMenu != null ){
			this.PauseMenu.SetActive( true );
		}
		if( this.ExitReplay != null ){
			this.ExitReplay.SetActive( false );
		}

		// 編成情報
		int leaderMercenaryInfoNo = cPlacementGroupManager.Instance.getGroupLeaderHeroNo(1);
		// The leader is read with the fixed argument 1, not the current group's sort number that
		// InitWithCustomData uses.
		cHeroInfo leaderMercenary = GlobalData.Instance.UserInfo.GetHero(leaderMercenaryInfoNo);
		DataFormHero dataFormHero = leaderMercenary.hero_data;
		
		this.LeftName.text = GlobalData.Instance.UserInfo.mNick;

		// クリア報酬を受け取る前は前の情報になってるので、old_rankが入っていたらそれを見るようにしている
		LitJson.JsonData returnValue = GlobalData.Instance.ColosseumCompleteResult;
		int leftScore;
		// old_rank from the completion result wins when present; a null result or a missing key
		// falls back to the stored colosseum rank.
		if( returnValue != null && returnValue.ContainKey("old_rank")){
			leftScore = (int)returnValue["old_rank"];
		}else{
			leftScore = GlobalData.Instance.ColosseumMyInfo.rank;
		}
		// The rank fills the <>RANK<> token of the UI_TEXT_RANK string.
		this.LeftScore.text = DataString.Get("UI_TEXT_RANK", new object[]{"<>RANK<>", leftScore});
		this.LeftIcon.mainTexture = Util.getFaceTex(dataFormHero, leaderMercenary.CostumeInfo.costume_info_no);
		
		// The enemy list is indexed directly, so ColosseumTargetEnemyIndex must be in range before
		// Init runs.
		cColosseumEnemyList.cColosseumEnemyInfo ennemyUserInfo = GlobalData.Instance.ColosseumEnemyList.list[GlobalData.Instance.ColosseumTargetEnemyIndex];
		string enemyNickname = ennemyUserInfo.nickname;
		int enemyRank = ennemyUserInfo.rank;
		int enemyMercenaryNo = ennemyUserInfo.leader_mercenary_info_no;
		int enemyCostumeNo = ennemyUserInfo.costume_info_no;
		
		// The enemy face is looked up in master data by the enemy's leader number and drawn with
		// the enemy's own costume number.
		dataFormHero = cDataUtil.GetDataFormHero(enemyMercenaryNo);
		
		this.RightName.text = enemyNickname;
		this.RightScore.text = DataString.Get("UI_TEXT_RANK", new object[]{"<>RANK<>", enemyRank});
		this.RightIcon.mainTexture = Util.getFaceTex(dataFormHero, enemyCostumeNo);
	}

	/// <summary>
	/// Caller-supplied variant. A negative rank hides that side's rank label, and a missing hero
	/// record on either side falls back to hero 1001. Both gauges are drawn immediately at the end.
	/// </summary>
	public void InitWithCustomData( string nick, int my_rank, int enemy_rank, int leader_mercenary_info_no, int costume_info_no = 0 )
	{
		// 一時停止ボタン
		if( this.PauseMenu != null ){
			this.PauseMenu.SetActive( true );
		}
		if( this.ExitReplay != null ){
			this.ExitReplay.SetActive( false );
		}
		
		// 編成情報
		int leaderMercenaryInfoNo = cPlacementGroupManager.Instance.getGroupLeaderHeroNo(cPlacementGroupManager.Instance.getCurrentGroupIndexToSortNo());
		cHeroInfo leaderMercenary = GlobalData.Instance.UserInfo.GetHero(leaderMercenaryInfoNo);
		DataFormHero dataFormHero = leaderMercenary.hero_data;
		if( dataFormHero == null ){
			dataFormHero = cDataUtil.GetDataFormHero(1001);
		}
		
		this.LeftName.text = GlobalData.Instance.UserInfo.mNick;
		// Labels are only ever hidden here, never re-shown, so a label stays off on later calls
		// once a negative rank has hidden it.
		if( my_rank < 0 ){
			this.LeftScore.gameObject.SetActive(false);
		}else{
			this.LeftScore.text = DataString.Get("UI_TEXT_RANK", new object[]{"<>RANK<>", my_rank});
		}
		this.LeftIcon.mainTexture = Util.getFaceTex(dataFormHero, leaderMercenary.CostumeInfo.costume_info_no);
		
		dataFormHero = cDataUtil.GetDataFormHero(leader_mercenary_info_no);
		if( dataFormHero == null ){
			dataFormHero = cDataUtil.GetDataFormHero(1001);
		}

		this.RightName.text = nick;
		if( enemy_rank < 0 ){
			this.RightScore.gameObject.SetActive(false);
		}else{
			this.RightScore.text = DataString.Get("UI_TEXT_RANK", new object[]{"<>RANK<>", enemy_rank});
		}
		this.RightIcon.mainTexture = Util.getFaceTex(dataFormHero, costume_info_no);

		// 先にゲージを変えてしまう
		UpdateGauge(true);
	}

	/// <summary>
	/// Replay variant. isReplay swaps the pause menu for the exit-replay button, both rank labels
	/// are hidden, and icons come from master data by leader number and costume.
	/// </summary>
	public void InitWithReplayData( string attackNick, string defenderNick, int attack_leader_info_no, int defender_leader_info_no, bool isReplay, int attacker_costume_info_no = 0, int defender_costume_info_no = 0 )
	{
		if( isReplay ){
			// 一時停止ボタン
			if( this.PauseMenu != null ){
				this.PauseMenu.SetActive( false );
			}
			if( this.ExitReplay != null ){
				this.ExitReplay.SetActive( true );
			}
		}else{
			// 一時停止ボタン
			if( this.PauseMenu != null ){
				this.PauseMenu.SetActive( true );
			}
			if( this.ExitReplay != null ){
				this.ExitReplay.SetActive( false );
			}
		}

		// 編成情報
		DataFormHero dataFormHero = cDataUtil.GetDataFormHero(attack_leader_info_no);
		
		this.LeftName.text = attackNick;
		this.LeftScore.gameObject.SetActive(false);
		this.LeftIcon.mainTexture = Util.getFaceTex(dataFormHero, attacker_costume_info_no);
		
		dataFormHero = cDataUtil.GetDataFormHero(defender_leader_info_no);
		
		this.RightName.text = defenderNick;
		this.RightScore.gameObject.SetActive(false);
		// In a plunder event battle with BattleType 0 and event type index 1, the defender icon is
		// the current event's icon instead of the defender hero's face.
		if( cNewLandManager.Instance.BattleType == 0 && cNewLandManager.Instance.m_bEventPlunder && cNewLandManager.Instance.EventPlunderInfo.m_nEventTypeIndex == 1){
			this.RightIcon.mainTexture = Util.getFaceTex(cNewLandManager.Instance.EventPlunderInfo.GetCurrentEventDataInfo().icon);
		}else{
			this.RightIcon.mainTexture = Util.getFaceTex(dataFormHero, defender_costume_info_no);
		}

		// 先にゲージを変えてしまう
		UpdateGauge(true);
	}

	/// <summary>
	/// The left (user) gauge is updated before the right (enemy) one, and each side is skipped on
	/// its own when its HP total is unchanged.
	/// </summary>
	public void UpdateGauge( bool immediately )
	{
		SetGauge( true, immediately );
		SetGauge( false, immediately );
	}

	/// <summary>
	/// Sums MAX_HP and HP, each cast to int, over every hero in the chosen team and shows
	/// current/all. For example, heroes at 300/500 and 0/500 give 300/1000 = 0.3.
	/// </summary>
	public void SetGauge( bool isUserTeam, bool immediately )
	{
		int all = 0;
		int current = 0;

		cTeamInfo targetTeam = (isUserTeam == true) ? 
			cBattleView.ViewInstance.BattleController.Core.UserTeam : 
			cBattleView.ViewInstance.BattleController.Core.EnemyTeam;

		List<cHeroInfo> list = targetTeam.GetHeroList();

		for( int i = 0; i < list.Count; ++i ){
			all += (int)list[i].status.MAX_HP;
			current += (int)list[i].status.HP;
		}

		// An empty team gives 0/0, which is NaN in float division.
		float val = (float)current / (float)all;

		// 変化なしだったら飛ばす
		if( isUserTeam == true ){
			// The check compares the raw HP sum, not the ratio, and runs before any effect, so a
			// repeat call with the same HP does nothing at all.
			if( this.mPrevLeftValue == current ){
				return;
			}else{
				this.mPrevLeftValue = current;
			}
		}else{
			if( this.mPrevRightValue == current ){
				return;
			}else{
				this.mPrevRightValue = current;
			}
		}

		// ゲージ側のエフェクトを先に出す
		UITweener[] go;
		if( isUserTeam == true ){
			// 左ティーム
			go = this.LeftGaugeEffect.GetComponentsInChildren<UITweener>();

			// The effect is placed at the foreground widget's local position, shifted along x by
			// the width times the lost fraction. A width of 400 at val 0.3 shifts it 280 units.
			float moveVal = LeftBar.foregroundWidget.width * (1.0f - val);

			Vector3 pos = this.LeftBar.foregroundWidget.transform.localPosition;
			pos.x += moveVal;

			this.LeftGaugeEffect.transform.localPosition = pos;
		}else{
			// 右ティーム
			go = this.RightGaugeEffect.GetComponentsInChildren<UITweener>();

			float moveVal = RightBar.foregroundWidget.width * (1.0f - val);

			Vector3 pos = RightBar.foregroundWidget.transform.localPosition;
			pos.x += moveVal;

			if ( this.RightGaugeEffect != null ) {
				this.RightGaugeEffect.transform.localPosition = pos;
			}
		}
		// Every UITweener under the chosen effect restarts from its beginning on each HP change.
		for( int i = 0; i < go.Length; ++i ){
			go[i].ResetToBeginning();
			go[i].PlayForward();
		}
		
		//クリティカル判定フラグ
		bool str_cri = false;
		//振動幅
		Vector3 str_amout = Vector3.zero;
		// Both branches set the shake flag, so a shake follows whenever a battle target instance
		// exists: 20 units on a critical against the main target, 10 otherwise.
		cBattleTarget bt = cBattleTarget.Instance;
		if ( bt != null) {
			//クリティカルの場合
			if ( bt.MainTarget.status.TempStatus.IsCri( bt.Commander ) ) {
				str_cri = true;
				str_amout = new Vector3(20.0f, 20.0f, 0.0f);
			}
			//クリティカルでなく当たった場合
			else{
				str_cri = true;
				str_amout = new Vector3(10.0f, 10.0f, 0.0f);
			}
		}
		
		// 振り切り状態
		if( immediately == true ){
			// Immediate mode writes the ratio straight to the bar with no tween and no shake.
			if( isUserTeam == true ){
				UpdateUserGauge( val );
			}else{
				UpdateEnemyGauge( val );
			}
		}else{
			// The tween starts from the bar's displayed value, so a change arriving mid-tween
			// continues from where the bar currently is.
			float from = isUserTeam == true ? LeftBar.value : RightBar.value;

			if( isUserTeam == true ){
				// Stopping first keeps an older ValueTo on the same bar from competing with the
				// new one.
				iTween.Stop( LeftBar.gameObject );
				// iTween calls UpdateUserGauge by name on this object during the 0.2 s tween, so
				// that method's name and float parameter must not change.
				iTween.ValueTo( LeftBar.gameObject, iTween.Hash(
					"from", from,
					"to", val,
					"time", 0.2f,
					"onupdatetarget", this.gameObject,
					"onupdate", "UpdateUserGauge" )
				);
				if ( str_cri == true ) {
					iTween.ShakePosition( LeftGaugeParent,
						iTween.Hash( "amount" , str_amout, 
									"time" , 0.2f, 
									"islocal", true) );
				}
				
			}else{
				iTween.Stop( RightBar.gameObject );
				iTween.ValueTo( RightBar.gameObject, iTween.Hash(
					"from", from,
					"to", val,
					"time", 0.2f,
					"onupdatetarget", this.gameObject,
					"onupdate", "UpdateEnemyGauge" )
				);
				if ( str_cri == true ) {
					iTween.ShakePosition( RightGaugeParent,
					                     iTween.Hash( 
						"amount" , str_amout, 
						"time" , 0.2f, 
						"islocal", true) );
				}
			}
		}

	}
	
	/// <summary>
	/// Private, but reached through iTween's name-based callback as well as by direct calls in
	/// immediate mode.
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

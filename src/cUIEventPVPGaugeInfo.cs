/*
 * Battle header for event PVP, showing a clock, each side's name, rank and leader face, and a team
 * HP gauge. Init reads the player's leader and rank and the targeted enemy from the event PVP
 * manager. UpdateGauge recomputes each team's HP ratio from the battle core and skips unchanged
 * sides. It then repositions and replays the gauge-edge effect and snaps or tweens the bars,
 * shaking them when a battle target exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIEventPVPGaugeInfo : MonoBehaviour
{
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
	/// -1 matches no non-negative HP total, so the first SetGauge call for each side always draws.
	/// </summary>
	private int mPrevLeftValue = -1;	// 値の変化がない時のチェック用
	private int mPrevRightValue = -1;	// 値の変化がない時のチェック用
	
	private void Start()
	{
		// The first refresh comes after 0.5 s, then one every 0.5 s; TimeUpdate is invoked by its
		// string name.
		InvokeRepeating("TimeUpdate", 0.5f, 0.5f);
	}
	
	private void TimeUpdate()
	{
		// Always counts down from the colosseum play time constant, with the remainder truncated
		// to int: 180 minus 61.7 shows 118.
		Time.text = UIUtil.GetTimeStringMMSS( (int)(cDataUtil.GetConstant("colosseum_play_time") - cBattleTimer.ElapseTime) );
	}
	
	public void Init()
	{
		// 編成情報
		int mercenaryNo = cEventPVPManager.Instance.EventPVPParty.GetLeaderNo(cEventPVPManager.Instance.CurrEventPVPSeq);
		
		// The leader is the one returned for the current event PVP sequence number.
		cHeroInfo mercenary = GlobalData.Instance.UserInfo.GetHero(mercenaryNo);
		DataFormHero user = mercenary.hero_data;
		this.LeftName.text = GlobalData.Instance.UserInfo.mNick;
		
		// クリア報酬を受け取る前は前の情報になってるので、old_rankが入っていたらそれを見るようにしている
		LitJson.JsonData returnValue = cEventPVPManager.Instance.EventPVPCompleteResult;
		int leftScore;
		// The completion result is dereferenced without a null check, so EventPVPCompleteResult
		// must be set before Init.
		if( returnValue.ContainKey("old_rank")){
			leftScore = (int)returnValue["old_rank"];
		}else{	// 稀に報酬を受け取る前に戦闘画面に来ているケースがあるので、その時のためでもある
			leftScore = cEventPVPManager.Instance.EventPVPDetail.my_rank;
		}
		this.LeftScore.text = DataString.Get("UI_TEXT_RANK", new object[]{"<>RANK<>", leftScore});
		this.LeftIcon.mainTexture = Util.getFaceTex(user, mercenary.CostumeInfo.costume_info_no);
		
		// 相手情報を取得 ＋ 初期化
		tEventPVPEnemyData enemyInfo = cEventPVPManager.Instance.EventPVPEnemyList.enemy_list[cEventPVPManager.Instance.TargetIndex];
		// The enemy record is picked from enemy_list by TargetIndex, which must be in range.
		string enemyNickname = enemyInfo.nickname;
		int enemyRank = enemyInfo.rank;
		int enemyMercenaryNo = enemyInfo.GetLeaderHeroInfoNo();

		// The right face is looked up in master data by the enemy's leader number.
		user = cDataUtil.GetDataFormHero(enemyMercenaryNo);
		
		this.RightName.text = enemyNickname;
		this.RightScore.text = DataString.Get("UI_TEXT_RANK", new object[]{"<>RANK<>", enemyRank});
		this.RightIcon.mainTexture = Util.getFaceTex(user, mercenary.CostumeInfo.costume_info_no);
	}
	
	/// <summary>
	/// The user side is updated first, then the enemy side, and each is skipped on its own when its
	/// HP sum is unchanged.
	/// </summary>
	public void UpdateGauge( bool immediately )
	{
		SetGauge( true, immediately );
		SetGauge( false, immediately );
	}
	
	/// <summary>
	/// Sums MAX_HP and HP, each cast to int, over the chosen team's heroes and shows current/all.
	/// For example, 300/500 plus 0/500 gives 0.3.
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
			// The raw HP sum is compared, not the ratio, and the comparison comes before any
			// effect, so a repeat with the same HP does nothing.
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
			
			// The effect moves from the foreground widget's local x by the width times the lost
			// fraction: a width of 400 at val 0.3 moves it 280 units.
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
			
			this.RightGaugeEffect.transform.localPosition = pos;
		}
		// Every UITweener under the chosen effect restarts from its beginning on each change.
		for( int i = 0; i < go.Length; ++i ){
			go[i].ResetToBeginning();
			go[i].PlayForward();
		}
		
		//クリティカル判定フラグ
		bool str_cri = false;
		//振動幅
		Vector3 str_amount = Vector3.zero;
		// Both branches set the shake flag, so a shake follows whenever a battle target exists: 20
		// units on a critical against the main target, 10 otherwise.
		cBattleTarget bt = cBattleTarget.Instance;
		if ( bt != null) {
			//クリティカルの場合
			if ( bt.MainTarget.status.TempStatus.IsCri( bt.Commander ) ) {
				str_cri = true;
				str_amount = new Vector3(20.0f, 20.0f, 0.0f);
			}
			//クリティカルでなく当たった場合
			else{
				str_cri = true;
				str_amount = new Vector3(10.0f, 10.0f, 0.0f);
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
			// The tween starts from the bar's displayed value, so a change mid-tween continues
			// smoothly.
			float from = isUserTeam == true ? LeftBar.value : RightBar.value;
			
			if( isUserTeam == true ){
				// Stopping first keeps an older ValueTo on this bar from competing with the new
				// one.
				iTween.Stop( LeftBar.gameObject );
				// iTween calls UpdateUserGauge by name during the 0.2 s tween, so that method's
				// name and float parameter must not change.
				iTween.ValueTo( LeftBar.gameObject, iTween.Hash(
					"from", from,
					"to", val,
					"time", 0.2f,
					"onupdatetarget", this.gameObject,
					"onupdate", "UpdateUserGauge" )
				              );
				if ( str_cri == true ) {
					iTween.ShakePosition( LeftGaugeParent,
					                     iTween.Hash( "amount" , str_amount, 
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
						"amount" , str_amount, 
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

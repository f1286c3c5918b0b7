/*
 * Shows the home land level and a reward gauge that turns into a reward button once the
 * accumulated reward seconds reach the required seconds, or at any time during a tutorial. Start
 * builds the labels once, and Update then refreshes the gauge every half second, but only outside
 * the tutorial. Pressing the button shows a fixed tutorial reward popup during the tutorial;
 * otherwise it hands the claim to OnReceiveMiningCallback.
 */
using UnityEngine;

/// <summary>
/// Home base panel: shows the home land level, the reward gauge, and the reward button once the
/// gauge is full or while a tutorial runs.
/// </summary>
public class cUIHomeLandInfo : MonoBehaviour 
{
	// Delegate
	public delegate void HomeLandDelegate();
	/// <summary>
	/// 光石受け取り時コールバック
	/// </summary>
	public HomeLandDelegate OnReceiveMiningCallback = null;

	// UILabel
	public UILabel LevelName;

	// UISlider
	public UISlider RemainRewardBar;

	// GameObjct
	public GameObject RewardButton;

	// Variable
	// cNewLandManager
	private cNewLandManager mNewLand;
	// 次の更新時間
	private float mNextUpdateTime = 0.0f;

	void Start()
	{
		// Cached for BuildUI, which reads the home land level from it.
		this.mNewLand = cNewLandManager.Instance;
		
		// During the tutorial the button is switched on here, because Update returns before
		// refreshing the gauge for as long as the tutorial runs.
		if( cTutorialManager.Instance.IsTutorial() )
		{
			this.RewardButton.SetActive( true );
		}

		// UI作成
		this.BuildUI();
	}

	void Update()
	{
		// 各種演出が衝突してしまうため、チュートリアル中は報酬ゲージ更新停止
		// 光石獲得ボタンを表示することもしない
		if( cTutorialManager.Instance.IsTutorial() )
		{
			return;
		}

		// Throttles the gauge refresh to at most once per 0.5 seconds of game time instead of
		// every frame.
		if( this.mNextUpdateTime < Time.time )
		{
			this.mNextUpdateTime = Time.time + 0.5f;
			this.UpdateRewardBar();
		}
	}

	/// <summary>
	/// 光石獲得ボタンをクリックした時のイベント処理
	/// </summary>
	void OnReceiveMining()
	{
		if( cTutorialManager.Instance.IsTutorial() )
		{
			cUserInfo myUserInfo = GlobalData.Instance.UserInfo;

			int[] itemNoTable = null;
			int[] quantityTable = { 100, 200 };
			// 現在選んでいる草原に合わせて、表示するアイテムを光石と鉄鉱に切り替え
			switch( myUserInfo.LordInfo.Form.lordInfoNo )
			{
			case 1000:
				{
					itemNoTable = new int[]{ 70003, 10300 };
				}
				break;
			case 1001:
				{
					itemNoTable = new int[]{ 70001, 10300 };
				}
				break;
			case 1002:
				{
					itemNoTable = new int[]{ 70002, 10300 };
				}
				break;
			}

			// 表彰ウィンドウを表示し、光石と鉄鉱を手に入れた挙動を演出
			GameObject popupPrefab = LocalDefine.GetPopupPrefab( "Popup_Reward_Get_2" );
			// The popup is created as a child of the popup event handler's object, so it shows in
			// the popup layer.
			GameObject pop = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, popupPrefab );
			cUIRewardGetMulti script = pop.GetComponent<cUIRewardGetMulti>();

			// itemNoTable and quantityTable are parallel two-entry arrays. Item i gets the
			// placeholder id -1000-i, so the two entries get ids -1000 and -1001 with counts 100
			// and 200.
			cItemInfo[] result = new cItemInfo[itemNoTable.Length];
			for( int i = 0; i < itemNoTable.Length; i++ )
			{
				result[i] = new cItemInfo( -1000-i, itemNoTable[i], true );
				result[i].mCount = quantityTable[i];
			}

			script.SetData( DataString.Get("UI_TEXT_MINING_TUTORIAL_TITLE"), 0, 0, 0, 0, 0, 0, result );
		}
		// 光石獲得時コールバックを実行
		else if( this.OnReceiveMiningCallback != null )
		{
			// Outside the tutorial the real claim is left entirely to the owner's callback, and
			// with none assigned the click does nothing.
			this.OnReceiveMiningCallback();
		}
	}

	// LabelBuild
	public void BuildUI()
	{
		// Public so the owner can refresh the level text and gauge after the home land data
		// changes.
		LevelName.text = LocalDefine.GetConcatString( "Lv", this.mNewLand.MyHomeLandInfo.home_land_level );

		this.UpdateRewardBar();
	}

	/// <summary>
	/// 光石バーを更新
	/// </summary>
	void UpdateRewardBar()
	{
		// Returns without changes when either UI reference is unassigned.
		if( this.RewardButton == null || this.RemainRewardBar == null )
		{
			return;
		}

		// 光石が獲得できる
		if( cTutorialManager.Instance.IsTutorial() || cNewLandManager.Instance.NewLandMyInfo.current_home_land_reward_sec >= cNewLandManager.Instance.NewLandMyInfo.home_land_reward_sec )
		{
			// 光石獲得ボタンを表示
			this.RewardButton.SetActive( true );
			// 光石ゲージを非表示
			this.RemainRewardBar.gameObject.SetActive( false );
		}
		else
		{
			// 光石獲得ボタンを非表示
			this.RewardButton.SetActive( false );
			// 光石ゲージを表示
			this.RemainRewardBar.gameObject.SetActive( true );

			// The fill is current seconds over required seconds, clamped to 1. For example, 30 of
			// 120 seconds gives a fill of 0.25.
			this.RemainRewardBar.value = Mathf.Min( 1.0f, (float)cNewLandManager.Instance.NewLandMyInfo.current_home_land_reward_sec / (float)cNewLandManager.Instance.NewLandMyInfo.home_land_reward_sec );
		}
	}
}

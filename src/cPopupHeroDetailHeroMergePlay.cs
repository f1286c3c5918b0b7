/*
 * Plays the merge scene and offers a paid repeat. setData fills the labels, spawns the main and
 * material heroes, and starts a coroutine. The coroutine hides those heroes, fires a whiteout,
 * spawns the merged hero and only then reveals the buttons. The repeat path goes OnMergeAgain
 * (star check and confirm popup), then QueryHeroMergeAgain (request), then ResultHeroMergeAgain
 * (roster update), and ends by swapping this popup for a fresh one. Chat is off while the popup is
 * open.
 */
using UnityEngine;
using System.Collections;

/*
 * Class: cPopupHeroDetailHeroMergePlay
 * Desc: 합성시 하위 영웅이 소멸하는 이펙트를 보여준다.
 * (cPopupHeroDetailEvolution 에 사용되는 카메라와 같은LayerMask Camera2 카메라를 사용한다)
 */
public class cPopupHeroDetailHeroMergePlay : PopupRootType
{	
	public delegate void showHeroDetailHeroMergeDelegate();
	// Public Member Variable --------------------------	
	public Camera mEffect2Camera;

	public GameObject mHeroMainPos;
	public GameObject mHeroMat1Pos;	
	public GameObject mHeroMat2Pos;
	public GameObject mHeroEvoPos;
	public GameObject mLightEffectPos;

	public GameObject mBackButton;

	public UILabel mHeroName;
	public UISprite mHeroGrade;

	// 영웅 인스턴스(실제 사용되는 것을 외부에 전달한다)
	public cHeroInfo HeroMain;
	public cHeroInfo HeroEvo;
	public cHeroInfo Hero1;

	public UILabel RefundSkillPotion;

	public GameObject AgainMergeButton;
	public UILabel AgainMergeCost;

	public GameObject HaveStarParent;
	public UILabel HaveStar;

	public const int mTYPE_MAT_ONE = 0;
	public const int mTYPE_MAT_TWO = 1;

	// Private Member - Variable --------------------------
	private GameObject mLightEffect;
	
	private cActor[] mActor;
	/// <summary>
	/// Set from setData; decides whether the repeat button and the star count appear when the scene
	/// ends.
	/// </summary>
	private bool mIsPossibleAgainMerge;
	private cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate mCallback;

	/// <summary>
	/// Set only by a 200 reply in ResultHeroMergeAgain; while it is null, the popup swap in
	/// QueryHeroMergeAgain does not happen.
	/// </summary>
	private cHeroInfo mAgainMergeHero;

	public override void Awake()
	{
		mbUseDarkBG = false;	
		base.Awake();

		// Balanced by ActiveChat(true) in ClosePopup and in the repeat swap.
		cChatManager.Instance.ActiveChat(false);
	}

	public void setData(cHeroInfo hero_main, cHeroInfo hero_evo, cHeroInfo hero_mat1, int refund_red_ball_cnt, bool is_possible_again_merge, cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate callback = null)
	{
		if(callback != null)
			mCallback = callback;

		HeroMain = hero_main;
		HeroEvo = hero_evo;
		Hero1 = hero_mat1;
		mIsPossibleAgainMerge = is_possible_again_merge;

		ActiveUI(false);
		AgainMergeButton.SetActive(false);
		AgainMergeCost.text = cDataUtil.GetConstant("again_hero_merge_cost").ToString("#,##0");
		HaveStarParent.SetActive(false);
		HaveStar.text = GlobalData.Instance.UserInfo.mStar.ToString("#,##0");

		// HeroEvo must be assigned before this call, because the name and grade are read from it.
		SetHeroMergeInfoUI();
		SetRefundSkillPotionDesc(refund_red_ball_cnt);

		// Always three slots: main in 0, material in 1 and the merged hero in 2, so only the
		// merged hero plays the victory action.
		mActor = new cActor[3];
		makeActor(hero_main, mHeroMainPos);
		makeActor(hero_mat1, mHeroMat1Pos);
		SoundSynthesisPlay();

		StartCoroutine(DestroyHeroActor());
	}

	private void ActiveUI(bool tf)
	{
		mBackButton.SetActive(tf);
		mHeroName.gameObject.SetActive(tf);
		mHeroGrade.gameObject.SetActive(tf);
	}

	private void SetHeroMergeInfoUI()
	{
		mHeroName.text = HeroEvo.hero_data.mRealName;
		mHeroGrade.spriteName = HeroEvo.getIconGrade();
		mHeroGrade.MakePixelPerfect();
	}

	private void SetRefundSkillPotionDesc(int refund_red_ball_cnt)
	{
		// A count of zero or less hides the refund line. For 3, the label shows the string with 3
		// in place of its count token.
		if (refund_red_ball_cnt <= 0)
		{
			RefundSkillPotion.gameObject.SetActive(false);
			return;
		}

		RefundSkillPotion.gameObject.SetActive(true);
		RefundSkillPotion.text = DataString.Get("UI_LABEL_SKILL_LEVEL_POTION_REFUND_DESC", "<>CNT<>", refund_red_ball_cnt);
	}

	private IEnumerator DestroyHeroActor()
	{
		yield return new WaitForSeconds(2.0f);

		// Same timing as the evolution scene (2.0 + 0.9 + 0.1 + 0.5 s). The name, grade and
		// buttons stay hidden until the last step.
		mHeroMainPos.SetActive(false);
		mHeroMat1Pos.SetActive(false);
		mHeroMat2Pos.SetActive(false);

		yield return new WaitForSeconds(0.9f);

		mLightEffect = MakeEffect("heroevolution_whiteout_pt", mEffect2Camera.gameObject ,mLightEffectPos, 0, 0, 0);
		yield return new WaitForSeconds(0.1f);

		makeActor(HeroEvo, mHeroEvoPos);
		SoundSuccessSynthesisPlay();

		yield return new WaitForSeconds(0.5f);

		ActiveUI(true);
		// Both follow the flag. A popup built by the repeat path gets false, so a popup made by a
		// repeat offers no further repeat.
		AgainMergeButton.SetActive(mIsPossibleAgainMerge);
		HaveStarParent.SetActive(mIsPossibleAgainMerge);
		CreateFinished();
	}

	private void SoundSynthesisPlay()
	{
		// Played when setData spawns the starting heroes; the other id plays when the merged hero
		// appears.
		ESoundManager.Instance.Play(1782, false);
	}

	private void SoundSuccessSynthesisPlay()
	{
		ESoundManager.Instance.Play(1784, false);
	}

	private GameObject MakeEffect(string Eff_Name ,GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z)
	{
		GameObject obj_bg_effect = cEffectManager.GetEffect(Eff_Name);
		GameObject obj_tween = (GameObject)GameObject.Instantiate(obj_bg_effect);
		obj_tween.SetActive(true);
		NGUITools.SetLayer(obj_tween, _layerObj.layer);
		obj_tween.transform.parent = _ParentObj.transform;
		obj_tween.transform.localPosition = new Vector3(_x, _y, _z);

		return obj_tween;
	}

	private void makeActor(cHeroInfo hero, GameObject ActorPos)
	{
		int idx = 0;

		cActorManager actorManager = cActorManager.Instance;

		actorManager.LoadActorImmediately(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no);

		for (idx = 0; idx < mActor.Length; idx++)
		{
			if (mActor[idx] == null)
				break;
		}

		mActor[idx] = actorManager.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);

		if (mActor[idx] != null)
		{
			mActor[idx].SetBattleView(null); // cActor.SetBattleView
			mActor[idx].transform.parent = ActorPos.transform;
			mActor[idx].transform.localPosition = Vector3.zero;

			if(idx == 0)
				mActor[idx].transform.localEulerAngles = new Vector3(0, 160, 0); // 몸은 약간 오른쪽으로 틀고 얼굴만 왼쪽을 바라보게 만든다.
			else
				mActor[idx].transform.localEulerAngles = new Vector3(0, 180, 0); // 마주보고 싸우는 것처럼 보여줌.

			NGUITools.SetLayer(mActor[idx].gameObject, ActorPos.layer);
			mActor[idx].SetActorInfo(hero);

			// 카메라의 구도를 위해 크기 1로 조정
			GlobalData.TempSetScaleOne(mActor[idx]);
			GlobalData.SetHeroDefaultShader(mActor[idx]);
			GlobalData.TempSetUseLightProbes(mActor[idx], false);

			// 영웅 클릭 이벤트를 팝업으로 전달한다.
			UIForwardEvents forwardEvents = mActor[idx].gameObject.AddComponent<UIForwardEvents>();
			forwardEvents.target = gameObject;
			forwardEvents.onClick = forwardEvents.onPress = forwardEvents.onDrag = true;

			// 영웅 콜라이더 조정
			BoxCollider collider = mActor[idx].gameObject.AddComponent<BoxCollider>();
			collider.center = new Vector3(0f, 1, 0f);
			collider.size = new Vector3(1f, 1.6f, 1f);
		}

		// 마지막 캐릭터일 경우에만 승리의 액션으로 보여준다.
		if ((mActor.Length - 1) == idx && mActor[idx] != null)
			mActor[idx].Victory(false);
	}

	private void OnMergeAgain()
	{
		// With fewer stars than the cost, for example 200 against 300, the star charge shop opens
		// instead and no request is sent.
		int again_hero_merge_cost = cDataUtil.GetConstant("again_hero_merge_cost");
		if (GlobalData.Instance.UserInfo.mStar < again_hero_merge_cost)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR, false);
			return;
		}

		GameObject prefab_object = LocalDefine.GetPopupPrefab("Popup_Buy_Restart_Merge");
		GameObject popup_object = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab_object);
		cUIAgainMerge again_merge = popup_object.GetComponent<cUIAgainMerge>();
		again_merge.SetData(cUIAgainMerge.EAgainType.Merge);
		// QueryHeroMergeAgain runs when the confirm popup invokes this callback.
		again_merge.OnAgainCallback = QueryHeroMergeAgain;
	}

	private void QueryHeroMergeAgain()
	{
		ScreenLock.Instance.LockNetwork();
		// The swap closes through base.ClosePopup, which skips this class's ClosePopup, so
		// mCallback is not fired here. It is handed to the new popup instead and fires when that
		// one closes.
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success && mAgainMergeHero != null)
			{
				base.ClosePopup();
				
				// Chat is turned back on just before the new popup's Awake turns it off again,
				// which keeps the on/off pair balanced.
				cChatManager.Instance.ActiveChat(true);
				GameObject prefab_object = LocalDefine.GetPopupPrefab("Popup_HeroDetailHeroMergePlay");
				GameObject popup_object = NGUITools.AddChild(null, prefab_object);
				cPopupHeroDetailHeroMergePlay merge_play = popup_object.GetComponent<cPopupHeroDetailHeroMergePlay>();
				// The new popup reuses the original main and material heroes with the new hero as
				// the result, no refund line and no further repeat.
				merge_play.setData(HeroMain, mAgainMergeHero, Hero1, 0, false, mCallback);
			}
		};

		// The previous result HeroEvo is sent along with the main and material heroes.
		Protocol.HeroMergeAgain(HeroMain.hero_no, Hero1.hero_no, HeroEvo.hero_no,
			new tNetworkReceiver(this, ResultHeroMergeAgain, cNetworkManager.ERetryType.ForceRetry));
	}

	private void ResultHeroMergeAgain(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		ScreenLock.Instance.UnLock();

		int status_code = res.Status;
		// Any non-200 status ends with next_step_callback(0): at once for a global error,
		// otherwise after the player confirms the error popup. mAgainMergeHero is left as it was.
		if (status_code != 200)
		{
			if (res.is_global_error)
				next_step_callback(0);
			else
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate() { next_step_callback(0); };
			return;
		}

		LitJson.JsonData result_json = res.ResultJson;
		int add_merc_mercenary_info_no = Util.ParseInt(result_json["mercenary_info_no"]);
		int add_merc_mercenary_no = Util.ParseInt(result_json["mercenary_no"]);

		GlobalData.Instance.UserInfo.mStar = Util.ParseInt(result_json["current_star"]);
		// The previous merge result leaves the roster and is replaced by the hero from the reply,
		// whose next strengthen exp is set for level 0.
		GlobalData.Instance.UserInfo.RemoveHero(HeroEvo.hero_no);

		cHeroInfo add_hero_info = GlobalData.Instance.UserInfo.AddNewHero(add_merc_mercenary_no, add_merc_mercenary_info_no);
		add_hero_info.UpgradeLevelInfo.mNextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(0, add_hero_info.hero_data.strengthen_exp_rate, add_hero_info.hero_data.grade);

		mAgainMergeHero = add_hero_info;
		next_step_callback(1);
	}

	public override void ClosePopup()
	{
		// Chat is restored before the callback fires; both happen only on a normal close.
		base.ClosePopup();

		cChatManager.Instance.ActiveChat(true);
		if(mCallback != null)
			mCallback();
	}

	protected override void onResume()
	{
		base.onResume();
		// Refreshes the star count whenever the popup resumes, so a change to the user's stars
		// shows up here.
		RefreshUI();
	}

	private void RefreshUI()
	{
		HaveStar.text = GlobalData.Instance.UserInfo.mStar.ToString("#,##0");
	}
}

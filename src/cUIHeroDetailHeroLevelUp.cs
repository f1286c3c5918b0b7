// Hero level-up panel: the hero's model, level and exp with the preview of the chosen material heroes, the gold cost, and the level-up request.
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Shows one hero's level-up preview and sends the level-up request. SetData stores the hero,
/// rebuilds its model under mHeroDetailPos and refreshes the panel. As an observer, notifications
/// that materials were added or reset refresh it again. UpdateUI reads the gained exp and the
/// chosen material heroes from cHeroDetailManager.Instance.HeroLevelUp, so that controller's list
/// drives both the cost and the preview. OnLevelUp checks materials and gold before sending;
/// ResultLevelUp applies the server's exp and gold, removes the spent heroes, resets the controller
/// and fires AfterHeroLevelCallback.
/// </summary>
public class cUIHeroDetailHeroLevelUp : MonoBehaviour, IObserver
{
	public GameObject	mHeroDetailPos;		// 모델 위치
	public UILabel		mLblName;
	public UILabel		mLblLevel;
	public UILabel		mLblExp;			// 얻는 경험치
	public UILabel		mLblCost;
	public UISlider		mSliderExp;			// 현재 경험치
	public UISlider		mSliderPreExp;		// 재료를 더한 경험치

	public PopupBase.ResultHandler AfterHeroLevelCallback;

	private cHeroInfo						mHero;
	private cActor							mActor;

	/// <summary>
	/// MakeActor reads hero_data and CostumeInfo, so hero must not be null here; setData_NoneBase
	/// covers the case with no hero.
	/// </summary>
	public void SetData(cHeroInfo hero, cPopupHeroDetailHeroLevelUp popup, cHeroDetail main)
	{
		mHero = hero;
		MakeActor();
		UpdateUI();
	}

	// 대상 영웅 없이 연다.
	public void setData_NoneBase(cPopupHeroDetailHeroLevelUp popup)
	{
		mHero = null;
		RemoveActor();
		UpdateUI();
	}

	public void UpdateSubject(cSubjectParam param)
	{
		if (param is cHeroLevelUpMaterialHeroParam || param is cHeroLevelUpMaterialResetParam)
			UpdateUI();
	}

	// 미리보기를 현재 상태로 되돌린다 (재료 목록은 컨트롤러가 비운다).
	public void DoReset()
	{
		UpdateUI();
	}

	public void RemoveActor()
	{
		if (mActor != null)
		{
			// Clearing the reference makes repeated calls harmless, which MakeActor relies on when
			// it calls this first.
			Destroy(mActor.gameObject);
			mActor = null;
		}
	}

	private void MakeActor()
	{
		RemoveActor();
		cActorManager manager = cActorManager.Instance;
		manager.LoadActorImmediately(mHero.hero_data, mHero.BossType, mHero.CostumeInfo.costume_info_no);
		mActor = manager.MakeActor(mHero.hero_data, mHero.BossType, mHero.CostumeInfo.costume_info_no);
		// When no actor is made, no model is shown and mActor stays null, so a later RemoveActor
		// does nothing.
		if (mActor == null)
			return;

		mActor.SetBattleView(null);
		mActor.transform.parent = mHeroDetailPos.transform;
		mActor.transform.localPosition = Vector3.zero;
		mActor.transform.localScale = new Vector3(360f, 360f, 360f);
		mActor.transform.localEulerAngles = new Vector3(0f, 160f, 0f);
		// The model takes the position object's layer so it renders on the same layer as the
		// panel.
		NGUITools.SetLayer(mActor.gameObject, mHeroDetailPos.layer);
		mActor.SetActorInfo(mHero);
	}

	private void UpdateUI()
	{
		if (mHero == null)
		{
			mLblName.text = string.Empty;
			mLblLevel.text = string.Empty;
			mLblExp.text = string.Empty;
			mLblCost.text = "0";
			mSliderExp.value = 0f;
			mSliderPreExp.value = 0f;
			return;
		}

		cHeroLevelUpController controller = cHeroDetailManager.Instance.HeroLevelUp;
		cHeroLevel level = mHero.LevelInfo;
		int gain_exp = controller.GetGainHeroExp();

		mLblName.text = mHero.hero_data.mRealName;
		mLblLevel.text = LocalDefine.GetConcatString("LV.", level.Level, " / ", level.MaxLevel);
		mLblExp.text = LocalDefine.GetConcatString("+", gain_exp);
		mLblCost.text = Util.getValueWithCommaToString(mHero.GetHeroLevelUpCost(controller.GetHeroMaterialList()));

		mSliderExp.value = mHero.getExpPer();
		int max_exp = level.GetCurrentLevelMaxExp(level.Level);
		// The preview fraction is the exp already in this level plus the gain, over the level's
		// max exp, clamped to 1. For example, 300 plus 500 over 1000 gives 0.8, while 300 plus 900
		// gives 1. A max of zero or less shows a full bar instead of dividing by zero.
		mSliderPreExp.value = max_exp <= 0 ? 1f : Mathf.Clamp01((float)(level.GetCurrentLevelExp(level.Level) + gain_exp) / max_exp);
	}

	void OnLevelUp()
	{
		if (mHero == null)
			return;

		cHeroLevelUpController controller = cHeroDetailManager.Instance.HeroLevelUp;
		List<cHeroInfo> materials = controller.GetHeroMaterialList();
		if (materials.Count <= 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HERO_DETAIL_UPGRADE_MAT_IMPOSSIBLE_DESC"));
			return;
		}

		// This is the same cost the panel shows, and having exactly that much gold is enough.
		if (GlobalData.Instance.UserInfo.mGold < mHero.GetHeroLevelUpCost(materials))
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, false);
			return;
		}

		ScreenLock.Instance.LockNetwork();
		// Unlocks the screen when the call finishes, whether or not it succeeded.
		Protocol.OnFinish = delegate(bool is_success) { ScreenLock.Instance.UnLock(); };
		Protocol.HeroLevelUpByMaterialHero(mHero.hero_no, controller.GetHeroMaterialHeroNoListToArray(),
			new tNetworkReceiver(this, ResultLevelUp, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// The server's exp and gold replace the local ones and the material heroes leave the user's list.
	/// </summary>
	void ResultLevelUp(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		// Global errors go straight to the next queue step with 0. Other errors wait for the
		// popup's OK before passing 0.
		if (res.Status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate { next_step_callback(0); };
			return;
		}

		JsonData json = res.ResultJson;
		cUserInfo user = GlobalData.Instance.UserInfo;
		// Keys the server leaves out keep their local values.
		if (json.ContainKey("exp"))		mHero.LevelInfo.Exp = (int)json["exp"];
		if (json.ContainKey("gold"))	user.mGold = (int)json["gold"];

		// These are taken from the controller before Reset, which DoReset's note says empties the
		// material list.
		int[] materials = cHeroDetailManager.Instance.HeroLevelUp.GetHeroMaterialHeroNoListToArray();
		for (int i = 0; i < materials.Length; i++)
			user.RemoveHero(materials[i]);

		cHeroDetailManager.Instance.HeroLevelUp.Reset();
		UpdateUI();

		if (AfterHeroLevelCallback != null)
			AfterHeroLevelCallback();

		// This is passed only on the success path.
		next_step_callback(1);
	}
}

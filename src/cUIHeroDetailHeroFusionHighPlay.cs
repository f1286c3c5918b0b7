/*
 * Plays the high-grade hero fusion result scene. SetData fills the labels, spawns the main and
 * material heroes as 3D actors, and starts a timed coroutine. The coroutine hides those heroes,
 * shows a whiteout effect, spawns the fused hero, then reveals the UI and the optional retry
 * controls. Actors fill mActor in call order, so the fused hero always lands after the others. A
 * confirmed retry queries the fusion controller and replaces this popup with a fresh instance.
 */
using UnityEngine;
using System.Collections;

public class cUIHeroDetailHeroFusionHighPlay : PopupRootType {
	public Camera Effect2Camera;

	public GameObject HeroMainPos;
	public GameObject[] HeroMatPos;
	public GameObject HeroEvoPos;
	public GameObject LightEffectPos;

	public GameObject BackButton;
	public UILabel HeroName;
	public UISprite HeroGrade;

	public cHeroInfo HeroMain;
	public cHeroInfo HeroEvo;
	public System.Collections.Generic.List<cHeroInfo> HeroMat;

	public UILabel RefundSkillPotion;

	public GameObject AgainFusionButton;
	public UILabel AgainFusionCost;
	public GameObject HaveStarParent;
	public UILabel HaveStar;
	
	private GameObject mLightEffect = null;
	private cActor[] mActor = null;
	private bool mIsPossibleAgainFusion = false;
	/// <summary>
	/// Fired by ClosePopup. It is passed on to the replacement popup after a retry, so the caller
	/// is still notified when the last popup closes.
	/// </summary>
	private cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate mCallback;


	/// <summary>
	/// Chat stays off while the popup exists. ClosePopup and the retry path turn it back on.
	/// </summary>
	public override void Awake() {
		mbUseDarkBG = false;
		base.Awake();
		cChatManager.Instance.ActiveChat(false);
	}
		
	/// <summary>
	/// A null callback keeps any earlier mCallback. Counts use "#,##0", so 12345 stars shows as
	/// "12,345". The retry button and star balance stay hidden until DestroyHeroActor finishes.
	/// </summary>
	public void SetData( cHeroInfo hero_main, cHeroInfo hero_evo, System.Collections.Generic.List<cHeroInfo> hero_mat, int refund_red_ball_cnt, bool is_possible_again_fusion, cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate callback = null ) {
		if (callback != null) {
			mCallback = callback;
		}
		
		HeroMain = hero_main;
		HeroEvo = hero_evo;
		HeroMat = hero_mat;

		mIsPossibleAgainFusion = is_possible_again_fusion;

		ActiveUI(false);

		AgainFusionButton.SetActive(false);
		AgainFusionCost.text = cDataUtil.GetConstant("hero_fusion_high_again_star_cost").ToString("#,##0");
		HaveStarParent.SetActive(false);
		HaveStar.text = GlobalData.Instance.UserInfo.mStar.ToString("#,##0");
		
		SetHeroMergeInfoUI();
		SetRefundSkillPotionDesc(refund_red_ball_cnt);

		// Slot 0 holds the main hero and slots 1 to 3 the materials. The fused hero takes the next
		// free slot when the coroutine spawns it; with three materials that is slot 4.
		mActor = new cActor[5];
		makeActor(hero_main, HeroMainPos);
		
		// Capped at three so materials stay within slots 1 to 3. With five materials, only the
		// first three are shown.
		for (int i = 0, max_i = Mathf.Min(3, HeroMat.Count); i < max_i; ++i) {
			makeActor(HeroMat[i], HeroMatPos[i]);
		}
		
		SoundSynthesisPlay();
		StartCoroutine( DestroyHeroActor() );
	}
	
	private void ActiveUI(bool tf) {
		BackButton.SetActive(tf);
		HeroName.gameObject.SetActive(tf);
		HeroGrade.gameObject.SetActive(tf);
	}

	
	private void SetHeroMergeInfoUI() {
		HeroName.text = HeroEvo.hero_data.mRealName;
		HeroGrade.spriteName = HeroEvo.getIconGrade();
		HeroGrade.MakePixelPerfect();
	}
	
	/// <summary>
	/// A zero or negative count hides the label. A positive count fills the "&lt;&gt;CNT&lt;&gt;"
	/// token of the localized text.
	/// </summary>
	private void SetRefundSkillPotionDesc(int refund_red_ball_cnt) {
		if (refund_red_ball_cnt <= 0) {
			RefundSkillPotion.gameObject.SetActive(false);
		}
		else {
			RefundSkillPotion.gameObject.SetActive(true);
			RefundSkillPotion.text = DataString.Get("UI_LABEL_SKILL_LEVEL_POTION_REFUND_DESC", new object[] {"<>CNT<>", refund_red_ball_cnt});				
		}
	}

	/// <summary>
	/// Timeline from SetData. At 2.0 s, deactivating the main and material positions hides their
	/// actors without destroying them. At 2.9 s the whiteout effect spawns, and at 3.0 s the fused
	/// hero appears with the success sound. At 3.5 s the UI and, if allowed, the retry controls
	/// show, and CreateFinished is called.
	/// </summary>
	private IEnumerator DestroyHeroActor() {
		yield return new WaitForSeconds( 2.0f );

		HeroMainPos.SetActive(false);
		for (int i = 0; i < HeroMatPos.Length; ++i) {
			HeroMatPos[i].SetActive(false);
		}

		yield return new WaitForSeconds( 0.9f );
		mLightEffect = MakeEffect("heroevolution_whiteout_pt",Effect2Camera.gameObject, LightEffectPos,  0f, 0f, 0f );
		yield return new WaitForSeconds( 0.1f );
		
		makeActor(HeroEvo, HeroEvoPos);
		SoundSuccessSynthesisPlay();
		
		yield return new WaitForSeconds( 0.5f );
		ActiveUI(true);
		
		AgainFusionButton.SetActive(mIsPossibleAgainFusion);
		HaveStarParent.SetActive(mIsPossibleAgainFusion);
		
		CreateFinished();
	}
	
	private void SoundSynthesisPlay() {
		ESoundManager.Instance.Play(1782, false);
	}

	private void SoundSuccessSynthesisPlay() {
		ESoundManager.Instance.Play(1784, false);
	}


	private GameObject MakeEffect(string Eff_Name, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z )
	{		
		GameObject EffectPrefab = cEffectManager.GetEffect(Eff_Name);						
		GameObject eff = (GameObject)GameObject.Instantiate ( EffectPrefab );
		eff.SetActive(true);

		NGUITools.SetLayer(eff, _layerObj.layer);
		eff.transform.parent = _ParentObj.transform;
		eff.transform.localPosition = new Vector3(_x, _y, _z);

		return eff;
	}
	
	/// <summary>
	/// Loads the hero's model synchronously before building the actor, then stores the actor in the
	/// first null slot of mActor. If MakeActor returns null, the slot stays empty and the next call
	/// reuses it.
	/// </summary>
	void makeActor(cHeroInfo hero, GameObject ActorPos ) {
		int index = 0;

		cActorManager am = cActorManager.Instance;
		am.LoadActorImmediately( hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no );

		for ( index = 0; index < mActor.Length; ++index ) {			
			if ( mActor[index] == null ) {
				break;
			}
		}
		
		mActor[index] = am.MakeActor( hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);
		
		if ( mActor[index] != null ) {			
			mActor[index].SetBattleView( null );

			mActor[index].transform.parent = ActorPos.transform;
			mActor[index].transform.localPosition = Vector3.zero;

			// Yaw per slot: 140, 185, 150 and 190 degrees for slots 0 to 3, and 180 for the last
			// slot.
			if ( index == 0 ) {
				mActor[index].transform.localEulerAngles = new Vector3(0f, 140f, 0f);
			}
			else if ( index == 1 ) {
				mActor[index].transform.localEulerAngles = new Vector3(0f, 185f, 0f);
			}
			else if ( index == 2 ) {
				mActor[index].transform.localEulerAngles = new Vector3(0f, 150f, 0f);
			}
			else if ( index == 3 ) {
				mActor[index].transform.localEulerAngles = new Vector3(0f, 190f, 0f);
			}
			else {
				mActor[index].transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			}

			NGUITools.SetLayer(mActor[index].gameObject, ActorPos.layer );
			
			mActor[index].SetActorInfo( hero );
			
			GlobalData.TempSetScaleOne(mActor[index]);
			GlobalData.SetHeroDefaultShader(mActor[index]);
			GlobalData.TempSetUseLightProbes(mActor[index], false);
			
			// Clicks, presses and drags on the actor are forwarded to this popup. The box collider
			// spans 0.2 to 1.8 units above the actor's origin as its hit area.
			UIForwardEvents forwardevent = mActor[index].gameObject.AddComponent<UIForwardEvents>();
			forwardevent.target = gameObject;
			forwardevent.onClick = forwardevent.onPress = forwardevent.onDrag = true;
			
			BoxCollider collider = mActor[index].gameObject.AddComponent<BoxCollider>();
			collider.center = new Vector3(0f, 1f, 0f);
			collider.size = new Vector3(1f, 1.6f, 1f);
		}
		// Only the actor in the last slot, the fused hero, plays the victory pose.
		if ((mActor.Length - 1) == index && mActor[index] != null) {
			mActor[index].Victory(false);
		}
	}

	/// <summary>
	/// Checks the balance against the same constant shown in AgainFusionCost. If stars are short,
	/// it opens the star charge shop and stops. Otherwise it opens the confirm popup, whose
	/// confirmation runs QueryHeroFusionHighAgain.
	/// </summary>
	private void OnFusionAgain() {
		int star_cost = cDataUtil.GetConstant("hero_fusion_high_again_star_cost");
		if (GlobalData.Instance.UserInfo.mStar < star_cost) {
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
			return;
		}

		GameObject popup_start_prefab = LocalDefine.GetPopupPrefab("Popup_Buy_Restart_Merge");
		GameObject again = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_start_prefab);

		cUIAgainMerge script = again.GetComponent<cUIAgainMerge>();
		script.SetData(cUIAgainMerge.EAgainType.FusionHigh);
		script.OnAgainCallback = new PopupBase.ResultHandler(QueryHeroFusionHighAgain);
	}
	
	/// <summary>
	/// On success it calls base.ClosePopup rather than this class's override, so mCallback is not
	/// fired here. Chat is re-enabled by hand, and the new instance's Awake turns it off again. The
	/// replacement keeps the same main hero and materials, shows no refund and no retry button, and
	/// inherits mCallback.
	/// </summary>
	private void QueryHeroFusionHighAgain() {
		cHeroDetailManager.Instance.HeroFusion.QueryHeroFusionHighAgain(delegate(cHeroFusionController.EResult result, cHeroInfo new_hero, int refund_reball_cnt) {
			if (result == cHeroFusionController.EResult.Success && new_hero != null) {
				//Popup 닫기
				base.ClosePopup();
				
				//채팅 활성화
				cChatManager.Instance.ActiveChat(true);
				
				//영웅합성 결과 팝업 다시 띄우기
				GameObject prefab = LocalDefine.GetPopupPrefab( "Popup_HeroDetailHeroFusionHighPlay");
				GameObject play = NGUITools.AddChild(null, prefab);
				cUIHeroDetailHeroFusionHighPlay script = play.GetComponent<cUIHeroDetailHeroFusionHighPlay>();
				script.SetData(HeroMain, new_hero, HeroMat, 0, false, mCallback);
			}
		});
	}


	public override void ClosePopup()
	{
		base.ClosePopup();
		cChatManager.Instance.ActiveChat(true);
		
		if(mCallback != null)
		{
			mCallback();
		}
	}


	/// <summary>
	/// Re-reads the star balance each time the popup resumes.
	/// </summary>
	protected override void onResume() {
		base.onResume();
		RefreshUI();
	}
	
	private void RefreshUI() {
		HaveStar.text = GlobalData.Instance.UserInfo.mStar.ToString("#,##0");
	}
}

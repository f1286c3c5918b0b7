/*
 * Plays the normal hero fusion result scene for one main hero and one material. SetData spawns
 * both as 3D actors and starts a timed coroutine. The coroutine hides them, adds a whiteout
 * effect, spawns the fused hero, and then reveals the back button, name, grade and optional retry
 * controls. A confirmed retry re-queries the fusion controller and swaps this popup for a new
 * instance carrying the same heroes and close callback.
 */
using UnityEngine;
using System.Collections;

public class cUIHeroDetailHeroFusionNormalPlay : PopupRootType {
	public Camera Effect2Camera;

	public GameObject HeroMainPos;
	public GameObject HeroMat1Pos;
	public GameObject HeroMat2Pos;
	public GameObject HeroEvoPos;
	public GameObject LightEffectPos;

	public GameObject BackButton;
	public UILabel HeroName;
	public UISprite HeroGrade;

	public cHeroInfo HeroMain;
	public cHeroInfo HeroEvo;
	public cHeroInfo Hero1;

	public UILabel RefundSkillPotion;

	public GameObject AgainFusionButton;
	public UILabel AgainFusionCost;
	public GameObject HaveStarParent;
	public UILabel HaveStar;

	private GameObject mLightEffect = null;
	private cActor[] mActor = null;
	private bool mIsPossibleAgainFusion = false;
	private cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate mCallback;


	/// <summary>
	/// Chat stays off while the popup is open. ClosePopup and the retry path turn it back on.
	/// </summary>
	public override void Awake() {
		mbUseDarkBG = false;
		base.Awake();
		cChatManager.Instance.ActiveChat(false);
	}

	/// <summary>
	/// Only a non-null callback replaces mCallback. The star cost and balance text are set now, but
	/// their controls appear only at the end of DestroyHeroActor, and only if a retry is allowed.
	/// </summary>
	public void SetData( cHeroInfo hero_main, cHeroInfo hero_evo, cHeroInfo hero_mat1, int refund_red_ball_cnt, bool is_possible_again_fusion, cPopupHeroDetailHeroMergePlay.showHeroDetailHeroMergeDelegate callback = null ) {
		if (callback != null) {
			mCallback = callback;
		}

		HeroMain = hero_main;
		HeroEvo = hero_evo;
		Hero1 = hero_mat1;

		mIsPossibleAgainFusion = is_possible_again_fusion;

		ActiveUI(false);
		
		AgainFusionButton.SetActive(false);
		AgainFusionCost.text = cDataUtil.GetConstant("hero_fusion_normal_again_star_cost").ToString("#,##0");
		HaveStarParent.SetActive(false);
		HaveStar.text = GlobalData.Instance.UserInfo.mStar.ToString("#,##0");


		SetHeroMergeInfoUI();
		SetRefundSkillPotionDesc(refund_red_ball_cnt);

		// Three slots: the main hero takes 0 and the material takes 1. The fused hero, added later
		// by the coroutine, lands in slot 2, the last one, which is why it plays the victory pose.
		mActor = new cActor[3];
		makeActor(hero_main, HeroMainPos);
		makeActor(hero_mat1, HeroMat1Pos);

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
	/// A zero or negative refund count hides the label. A positive count is inserted at the
	/// "&lt;&gt;CNT&lt;&gt;" token.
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
	/// Timeline from SetData. At 2.0 s, all three positions are deactivated, which hides the actors
	/// without destroying them. At 2.9 s the whiteout effect appears on the effect camera's layer,
	/// and at 3.0 s the fused hero and success sound follow. At 3.5 s the UI and, if allowed, the
	/// retry controls show, and then CreateFinished runs.
	/// </summary>
	private IEnumerator DestroyHeroActor() {
		yield return new WaitForSeconds( 2.0f );

		HeroMainPos.SetActive(false);
		HeroMat1Pos.SetActive(false);
		HeroMat2Pos.SetActive(false);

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


	/// <summary>
	/// Spawns the named effect prefab on _layerObj's layer, parented to _ParentObj at the given
	/// local offset.
	/// </summary>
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
	/// Loads the model synchronously, then stores the actor in the first null slot, so slot order
	/// follows call order. A null result from MakeActor leaves the slot free for the next call.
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

			// The main hero in slot 0 faces 160 degrees. The material and the fused hero face 180.
			if ( index == 0 ) {
				mActor[index].transform.localEulerAngles = new Vector3(0f, 160f, 0f);
			}
			else {
				mActor[index].transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			}

			NGUITools.SetLayer(mActor[index].gameObject, ActorPos.layer );
			
			mActor[index].SetActorInfo( hero );
			
			GlobalData.TempSetScaleOne(mActor[index]);
			GlobalData.SetHeroDefaultShader(mActor[index]);
			GlobalData.TempSetUseLightProbes(mActor[index], false);
			
			// Input on the actor is forwarded to this popup, with the box collider below serving
			// as the hit area.
			UIForwardEvents forwardevent = mActor[index].gameObject.AddComponent<UIForwardEvents>();
			forwardevent.target = gameObject;
			forwardevent.onClick = forwardevent.onPress = forwardevent.onDrag = true;
			
			BoxCollider collider = mActor[index].gameObject.AddComponent<BoxCollider>();
			collider.center = new Vector3(0f, 1f, 0f);
			collider.size = new Vector3(1f, 1.6f, 1f);
		}
		// Only the last slot, the fused hero, plays the victory pose.
		if ((mActor.Length - 1) == index && mActor[index] != null) {
			mActor[index].Victory(false);
		}
	}

	/// <summary>
	/// Needs at least the normal retry star cost. If the balance is short, the star charge shop
	/// opens instead. Otherwise the confirm popup opens, and its confirmation runs
	/// QueryHeroFusionNormalAgain.
	/// </summary>
	private void OnFusionAgain() {
		int star_cost = cDataUtil.GetConstant("hero_fusion_normal_again_star_cost");
		if (GlobalData.Instance.UserInfo.mStar < star_cost) {
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
			return;
		}

		GameObject popup_start_prefab = LocalDefine.GetPopupPrefab("Popup_Buy_Restart_Merge");
		GameObject again = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_start_prefab);

		cUIAgainMerge script = again.GetComponent<cUIAgainMerge>();
		script.SetData(cUIAgainMerge.EAgainType.FusionNormal);
		script.OnAgainCallback = new PopupBase.ResultHandler(QueryHeroFusionNormalAgain);
	}
	
	/// <summary>
	/// base.ClosePopup skips this class's override, so mCallback is not fired yet. It is handed to
	/// the new popup along with the same main hero and material, a refund of 0 and retry disabled.
	/// A result other than success with a hero leaves this popup open.
	/// </summary>
	private void QueryHeroFusionNormalAgain() {
		cHeroDetailManager.Instance.HeroFusion.QueryHeroFusionNormalAgain(delegate(cHeroFusionController.EResult result, cHeroInfo new_hero, int refund_reball_cnt) {
			if (result == cHeroFusionController.EResult.Success && new_hero != null) {
				//Popup 닫기
				base.ClosePopup();

				//채팅 활성화
				cChatManager.Instance.ActiveChat(true);
				
				//영웅합성 결과 팝업 다시 띄우기
				GameObject prefab = LocalDefine.GetPopupPrefab( "Popup_HeroDetailHeroFusionNormalPlay");
				GameObject play = NGUITools.AddChild(null, prefab);
				cUIHeroDetailHeroFusionNormalPlay script = play.GetComponent<cUIHeroDetailHeroFusionNormalPlay>();
				script.SetData(HeroMain, new_hero, Hero1, 0, false, mCallback);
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
	/// Refreshes the star balance each time the popup resumes.
	/// </summary>
	protected override void onResume() {
		base.onResume();
		RefreshUI();
	}
	
	private void RefreshUI() {
		HaveStar.text = GlobalData.Instance.UserInfo.mStar.ToString("#,##0");
	}
}

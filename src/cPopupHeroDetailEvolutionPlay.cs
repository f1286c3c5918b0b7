/*
 * Plays the evolution scene. The main hero and one or two material heroes are spawned as actors
 * under fixed anchor objects. A coroutine then hides them, fires a whiteout effect, spawns the
 * evolved hero and shows the back button. setData must run first, because it sizes mActor and
 * starts the coroutine. makeActor fills the first empty slot of that array, so the call order
 * decides each actor's slot. Closing the popup runs the stored callback after the base close.
 */
using UnityEngine;
using System.Collections;

/*
 * Class: cPopupHeroDetailEvolutionPlay
 * Desc: Evolution시 두개의 하위 영웅이 소멸하는 이펙트를 보여준다.
 * (cPopupHeroDetailEvolution 에 사용되는 카메라와 같은LayerMask Camera2 카메라를 사용한다)
 */
public class cPopupHeroDetailEvolutionPlay : PopupRootType
{	
	public delegate void showHeroDetailEvolutionDelegate();
	// Public Member Variable --------------------------	
	public Camera mEffect2Camera;

	public GameObject mHeroMainPos;
	public GameObject mHeroMat1Pos;	
	public GameObject mHeroMat2Pos;
	public GameObject mHeroEvoPos;
	public GameObject mLightEffectPos;

	public GameObject mBackButton;

	// 영웅 인스턴스(실제 사용되는 것을 외부에 전달한다)
	public cHeroInfo HeroMain;
	public cHeroInfo HeroEvo;
	public cHeroInfo Hero1;
	public cHeroInfo Hero2; // 현재 사용안하는 중이며 영웅 3(메인) + 1(진화) = 4 형식을 쓰고 싶지 않다면 Evo 2장 써도 됨.

	// Private Member - Variable --------------------------
	private GameObject mLightEffect;
	
	/// <summary>
	/// Sized by setData to one slot per actor the scene spawns, counting main, materials and the
	/// evolved hero: 3 for mTYPE_MAT_ONE and 4 for mTYPE_MAT_TWO.
	/// </summary>
	private cActor[] mActor;

	public const int mTYPE_MAT_ONE = 0;
	public const int mTYPE_MAT_TWO = 1;

	private int mMatType;

	private cPopupHeroDetailEvolutionPlay.showHeroDetailEvolutionDelegate mCallback;

	public override void Awake()
	{
		mbUseDarkBG = false;	
		base.Awake();
	}

	public void setData(int _type ,cHeroInfo hero_main, cHeroInfo hero_evo, cHeroInfo hero_mat1 ,cHeroInfo hero_mat2 = null, cPopupHeroDetailEvolutionPlay.showHeroDetailEvolutionDelegate callback = null)
	{
		// A null callback keeps whatever was stored before, so a repeat call without one still
		// fires the earlier callback on close.
		if(callback != null)
			mCallback = callback;

		mBackButton.SetActive(false);
		mMatType = _type;

		HeroMain = hero_main;
		HeroEvo = hero_evo;
		Hero1 = hero_mat1;
		Hero2 = hero_mat2;

		switch(mMatType)
		{
			case mTYPE_MAT_ONE:
				mActor = new cActor[3];
				makeActor(hero_main, mHeroMainPos);
				makeActor(hero_mat1, mHeroMat1Pos);
				break;
			case mTYPE_MAT_TWO:
				mActor = new cActor[4];
				makeActor(hero_main, mHeroMainPos);
				makeActor(hero_mat1, mHeroMat1Pos);
				makeActor(hero_mat2, mHeroMat2Pos);
				break;
		}

		// The coroutine reads HeroEvo seconds later, so the fields above must already be set when
		// it starts.
		StartCoroutine(DestroyHeroActor());
	}

	private IEnumerator DestroyHeroActor()
	{
		yield return new WaitForSeconds(2.0f);

		// Timeline: 2.0 s showing the heroes, then all three anchors are hidden (the second
		// material anchor too, even when it is empty), 0.9 s, the whiteout, 0.1 s, the evolved
		// hero, 0.5 s, then the back button; about 3.5 s in all.
		mHeroMainPos.SetActive(false); // Evolution can be called on Hero list
		mHeroMat1Pos.SetActive(false);
		mHeroMat2Pos.SetActive(false);

		yield return new WaitForSeconds(0.9f);

		mLightEffect = MakeEffect("heroevolution_whiteout_pt", mEffect2Camera.gameObject ,mLightEffectPos, 0, 0, 0);
		yield return new WaitForSeconds(0.1f);

		makeActor(HeroEvo, mHeroEvoPos);
		yield return new WaitForSeconds(0.5f);

		mBackButton.SetActive(true);

		CreateFinished();
	}

	private GameObject MakeEffect(string Eff_Name ,GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z)
	{
		// Clones the named effect prefab and puts it on the layer of _layerObj, here the effect
		// camera's object, so that camera renders it. The clone is then parented at the given
		// local offset.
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
		
		// Takes the first empty slot. With mTYPE_MAT_ONE the main hero lands in slot 0, the
		// material in 1 and the evolved hero in 2.
		for (idx = 0; idx < mActor.Length; idx++)
		{
			if (mActor[idx] == null)
				break;
		}

		// Only the slot at mActor.Length - 1 plays the victory action below, which is the evolved
		// hero that the coroutine spawns last.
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

			// 영웅 클릭시 Story Popup이 뜨게 된다.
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

	public override void ClosePopup()
	{
		base.ClosePopup();

		// Runs after base.ClosePopup, and only if some setData call passed a callback.
		if(mCallback != null)
			mCallback();
	}
}

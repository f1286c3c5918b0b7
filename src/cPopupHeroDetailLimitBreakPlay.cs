/*
 * Plays the limit-break result scene. Three hero models (main, material, result) are placed at
 * anchor objects, a success or failure clip plays on this object's Animation, and a timed
 * coroutine swaps the two source models for the result model. setData and setData_Fail differ only
 * in the light effect, the clip, the sound and the final pose. Animation events on the clip call
 * OnActiveSuccessDesc and OnActiveFailDesc. The back button stays hidden until the sequence ends,
 * and ClosePopup fires the caller's callback once and unloads the actor assets of the heroes held
 * in the static fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cPopupHeroDetailLimitBreakPlay : PopupRootType {

	/// <summary>
	/// ClosePopup calls this once and then clears it.
	/// </summary>
	public DelegateLimitBreakPlay ClosePlayCallback;

	public delegate void DelegateLimitBreakPlay ();

	public GameObject mHeroMainPos;
	public GameObject mHeroMatPos;
	public GameObject mHeroResultPos;
	public GameObject mEffect;
	public GameObject mEffectFlash;
	public GameObject mEffectSuccessLight;
	public GameObject mBackButton;

	public UILabel SuccessDesc;
	public UILabel FailDesc;
	
	/// <summary>
	/// Static, so these are shared by every instance; ClosePopup unloads the actors of whatever
	/// heroes they hold.
	/// </summary>
	public static cHeroInfo HeroMain;
	public static cHeroInfo HeroMat;
	private cHeroDetail mHeroDetail;
	/// <summary>
	/// Slot 0 holds the main hero, slot 1 the material and slot 2 the result; makeActor fills the
	/// first empty slot.
	/// </summary>
	cActor[] mActor = new cActor [3];

	public override void Awake()
	{

		mbUseDarkBG = false;
		
		base.Awake();
	}

	public void setData(cHeroDetail hero_detail, cHeroInfo hero_main, cHeroInfo hero_mat)
	{

		mBackButton.SetActive(false);

		mHeroDetail = hero_detail;
		
		HeroMain = hero_main;
		HeroMat = hero_mat;
		
		makeActor(HeroMain, mHeroMainPos);
		makeActor(HeroMat, mHeroMatPos);
		makeActor(HeroMain, mHeroResultPos);
		// makeActor skips a null material, so the result lands in slot 1. For example, main goes
		// to 0, the material is skipped and the result goes to 1, then it is moved here to slot 2
		// so the coroutine's mActor[2] finds it.
		if(mActor[2] == null)
		{
			mActor[2] = mActor[1];
			mActor[1] = null;
		}
		mHeroResultPos.SetActive(false);

		mEffectSuccessLight.SetActive(true);
		
		SuccessDesc.gameObject.SetActive(false);
		FailDesc.gameObject.SetActive(false);
		
		SoundBeyondPlay();
		
		// Both coroutines run side by side: one plays the clip while the other times the model
		// swap on its own fixed delays.
		StartCoroutine(SuccessAnimation());
		StartCoroutine(ieNextActorPlay());
	}

	public void setData_Fail(cHeroDetail hero_detail, cHeroInfo hero_main, cHeroInfo hero_mat)
	{
		mBackButton.SetActive(false);

		mHeroDetail = hero_detail;
		
		HeroMain = hero_main;
		HeroMat = hero_mat;
		
		makeActor(HeroMain, mHeroMainPos);
		makeActor(HeroMat, mHeroMatPos);
		makeActor(HeroMain, mHeroResultPos);
		if(mActor[2] == null)
		{
			mActor[2] = mActor[1];
			mActor[1] = null;
		}
		mHeroResultPos.SetActive(false);

		mEffectSuccessLight.SetActive(false);
		
		SuccessDesc.gameObject.SetActive(false);
		FailDesc.gameObject.SetActive(false);
		
		SoundBeyondPlay();
		
		StartCoroutine(FailAnimation());
		StartCoroutine(ieNextActorFailPlay());
	}
	
	IEnumerator ieNextActorPlay()
	{
		// Two seconds pass before the source models hide, and one more before the result appears.
		// The back button is re-enabled only after the result pose starts, so the popup cannot be
		// closed mid-sequence.
		yield return new WaitForSeconds(2f);
		
		SoundSuccessSynthesisPlay();
		
		mHeroMainPos.SetActive(false);
		mHeroMatPos.SetActive(false);

		yield return new WaitForSeconds(1f);
		
		mEffectFlash.SetActive(true);
		mHeroResultPos.SetActive(true);

		mActor[2].Victory(false);
		mBackButton.SetActive(true);
		
	}

	IEnumerator ieNextActorFailPlay()
	{
		yield return new WaitForSeconds(2f);
		
		SoundBeyondFailPlay();
		
		mHeroMainPos.SetActive(false);
		mHeroMatPos.SetActive(false);

		yield return new WaitForSeconds(1f);
		
		mEffectFlash.SetActive(true);
		mHeroResultPos.SetActive(true);

		mActor[2].Tired(false);
		mBackButton.SetActive(true);
		
	}

	IEnumerator SuccessAnimation()
	{
		// Plays the named clip and then waits for the clip's length.
		AnimationClip clip = GetComponent<Animation>().GetClip("transcendence");
		GetComponent<Animation>().Play("transcendence");
		AnimationState state = GetComponent<Animation>()["transcendence"];
		yield return new WaitForSeconds(clip.length);
	}

	IEnumerator FailAnimation()
	{
		AnimationClip clip = GetComponent<Animation>().GetClip("transcendence_failure");
		GetComponent<Animation>().Play("transcendence_failure");
		AnimationState state = GetComponent<Animation>()["transcendence_failure"];
		yield return new WaitForSeconds(clip.length);
	}

	#region Timeline Anim. Callback
	void OnActiveSuccessDesc()
	{
		// Descriptions appear only for heroes whose grade is 6; for other grades the label stays
		// hidden, as set in setData.
		if(HeroMain.hero_data.grade == 6)
			SuccessDesc.gameObject.SetActive(true);
	}

	void OnActiveFailDesc()
	{
		if(HeroMain.hero_data.grade == 6)
			FailDesc.gameObject.SetActive(true);
	}
	#endregion
	
	#region SoundEffect
	void SoundBeyondPlay()
	{
		ESoundManager.Instance.Play(1783, false);
	}
	
	void SoundSuccessSynthesisPlay()
	{
		ESoundManager.Instance.Play(1784, false);
	}

	void SoundBeyondFailPlay()
	{
		ESoundManager.Instance.Play(178, false);
	}
	#endregion
	
	#region Make Actor Method
	/// <summary>
	/// Loads the actor asset before making the instance, then parents it at the anchor with zero
	/// offset and puts it on the anchor's layer. Slots 0 and 2 face 160 degrees and slot 1 faces
	/// 180.
	/// </summary>
	private void makeActor(cHeroInfo hero, GameObject ActorPos)
	{
		if(hero == null)
			return;
		
		int index = 0;
		
		cActorManager act_man = cActorManager.Instance;
		
		act_man.LoadActorImmediately(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no); 
		
		for(index = 0; index < mActor.Length; index++)
		{
			if(mActor[index] == null)
				break;
		}
		
		mActor[index] = act_man.MakeActor(hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true);

		if( mActor[index] != null) 
		{
			mActor[index].SetBattleView( null );
			
			mActor[index].transform.parent = ActorPos.transform;
			mActor[index].transform.localPosition = Vector3.zero;

			if(index == 0)
				mActor[index].transform.localEulerAngles = new Vector3(0, 160, 0);
			else if(index == 1)
				mActor[index].transform.localEulerAngles = new Vector3(0, 180, 0);
			else
				mActor[index].transform.localEulerAngles = new Vector3(0, 160, 0);

			NGUITools.SetLayer( mActor[index].gameObject, ActorPos.layer );
			
			mActor[index].SetActorInfo(hero);
			
			GlobalData.TempSetScaleOne(mActor[index]);
			GlobalData.SetHeroDefaultShader(mActor[index]);
			GlobalData.TempSetUseLightProbes(mActor[index], false);
			
			// Forwards clicks, presses and drags on the model to this popup. The box collider,
			// centred one unit up and 1.6 high, gives the model a hit area for them.
			UIForwardEvents forward_event = mActor[index].gameObject.AddComponent<UIForwardEvents>();
			forward_event.target = gameObject;
			forward_event.onClick = forward_event.onPress = forward_event.onDrag = true;
			
			BoxCollider BC = mActor[index].gameObject.AddComponent< BoxCollider >();
			BC.center = new Vector3(0, 1, 0);
			BC.size = new Vector3(1, 1.6f, 1);
		}
	}
	#endregion

	public override void ClosePopup()
	{ 
		if(ClosePlayCallback != null)
		{
			ClosePlayCallback();
			ClosePlayCallback = null;
		}

		mHeroMainPos.SetActive(false);
		mHeroMatPos.SetActive(false);
		mHeroResultPos.SetActive(false);
		mEffect.SetActive(false);

		// The main hero gets one UnloadActor call even though makeActor made it twice, for slot 0
		// and slot 2.
		if(HeroMain != null)
			cActorManager.Instance.UnloadActor(HeroMain.hero_data, HeroMain.CostumeInfo.costume_info_no);
		
		if(HeroMat != null)
			cActorManager.Instance.UnloadActor(HeroMat.hero_data, HeroMat.CostumeInfo.costume_info_no);

		base.ClosePopup();
	}

	

}

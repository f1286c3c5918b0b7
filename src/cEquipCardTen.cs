/*
 * Runs an eleven-card reveal popup for equipment draws. SetData stores the results, builds hidden
 * gold or silver effects under each card frame and starts ShowCardFrame, which colours the frames
 * on a timer while the ghost effect plays. Card taps are ignored until that finishes or
 * doAllOpenCard cuts it short. After that, each tap runs OpenCard, which plays the explosion,
 * shows and fills the cEquipCard and counts it, and a tap on an already opened card shows its
 * details popup. When all eleven are open the close button replaces the open-all button, and
 * doClose fires OnComplete once and resets everything through SetNone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;





public class cEquipCardTen : PopupBase
{
	/// <summary>
	/// Card slot count used by SetNone and CheckAllCardOpen. ShowCardFrame indexes up to 10, so
	/// mCardParent, mEquipCard, IsOpenCard and the equipment array need at least this many entries.
	/// </summary>
	private const int MAX_CARD_CNT = 11;
	public UISprite[]  mCardParent;
	public cEquipCard[]  mEquipCard;
	public GameObject EffectGhost;
	
	
	public GameObject mAllCardShowButton;
	public GameObject mCloseButton;
	public GameObject mGoldSprinkle;
	public GameObject mGoldExplosion;
	public GameObject mSilverExplosion;

	
	private bool[] IsOpenCard = new bool[11]{false,false,false,false,false,false,false,false,false,false,false};
	private cEquipInfo[]	mEquipArr;
	/// <summary>
	/// True from SetData until ShowCardFrame ends or doAllOpenCard runs. While it is true, OpenCard
	/// returns at once, so taps open nothing.
	/// </summary>
	private bool IsPlayingGhostEffect;
	/// <summary>
	/// Incremented by each finished OpenCard and compared with MAX_CARD_CNT in CheckAllCardOpen.
	/// </summary>
	private int		mOpenCardCnt;
	
	//카드 생성시 SetData
	//AddChild로 이펙트 생성하기
	private Dictionary<string, GameObject> mCardEffect;
	
	public delegate void HeroCardTenDelegate();
	/// <summary>
	/// Invoked by doClose and then cleared.
	/// </summary>
	public HeroCardTenDelegate OnComplete;

	enum eEffectType
	{
		SilverExplosion,
		GoldExplosion,
		GoldSprinkle
	}

	void Awake()
	{
		// Created here because CreateCardEffect, SetCardFrame, OpenCard and SetNone all read or
		// write it.
		mCardEffect = new Dictionary<string, GameObject>();
	}

	/// <summary>
	/// 외부클래스에서 호출함.    
	/// </summary>
	/// <param name="equip_arr">Equip_arr.</param>
	public void SetData(cEquipInfo[] equip_arr)
	{
		mEquipArr = equip_arr;
		mOpenCardCnt = 0;
		
		// Set before the coroutine starts so taps during the timed reveal are ignored.
		IsPlayingGhostEffect = true;
		GhostEffectActive(true);
		
		CreateCardEffect();
		// Started by name so that doAllOpenCard can stop it with StopCoroutine("ShowCardFrame").
		StartCoroutine("ShowCardFrame");
	}
	
	
	/// <summary>
	/// 외부클래스에서 호출함.
	/// </summary>
	public void SetNone()
	{
		mEquipArr = null;
		mOpenCardCnt = 0;
		
		IsPlayingGhostEffect = false;
		GhostEffectActive(false);
		
		// Resets every frame to silver and marks every slot closed so the next SetData starts from
		// a blank set.
		for (int i = 0; i < MAX_CARD_CNT; i++)
		{
			mEquipCard[i].gameObject.SetActive(false);
			mCardParent[i].spriteName = "gacha_weaponcard_silver";
			IsOpenCard[i] = false;
		}

		//삭제
		foreach (KeyValuePair<string, GameObject> mob in mCardEffect)
		{
			// Destroys the effect objects made by CreateCardEffect, which live as children of the
			// card frames.
			Destroy(mob.Value);
		}

		//초기화
		mCardEffect.Clear();
		mCloseButton.SetActive(false);
		mAllCardShowButton.SetActive(true);
	}
	
	private void CreateCardEffect()
	{
		//parent에 child추가
		for (int i = 0; i < mEquipArr.Length; i++)
		{
			// Grade 4 and above counts as gold and gets a sprinkle plus a gold explosion; lower
			// grades get only a silver explosion. SetCardFrame and OpenCard use the same grade
			// test, so they look up only keys created here.
			if (mEquipArr[i].form.mGrade >= 4)
			{
				//황금 빛발사
				GameObject mob_sprinkle = NGUITools.AddChild(mCardParent[i].gameObject, mGoldSprinkle);
				AddCardEffect(CreateEffectKey(eEffectType.GoldSprinkle, i), mob_sprinkle);
				// Moves the sprinkle 3 units down inside its frame. Every effect starts hidden.
				mob_sprinkle.transform.localPosition = new Vector3(0.0f, -3.0f, 0.0f);
				mob_sprinkle.SetActive(false);
				
				//황금카드 폭발
				GameObject mob_explosion_gold = NGUITools.AddChild(mCardParent[i].gameObject, mGoldExplosion);
				AddCardEffect(CreateEffectKey(eEffectType.GoldExplosion, i), mob_explosion_gold);
				mob_explosion_gold.SetActive(false);
			}
			else
			{
				//은카드 폭발
				GameObject mob_explosion_silver = NGUITools.AddChild(mCardParent[i].gameObject, mSilverExplosion);
				AddCardEffect(CreateEffectKey(eEffectType.SilverExplosion, i), mob_explosion_silver);
				mob_explosion_silver.SetActive(false);
			}
		}
	}

	private void AddCardEffect(string _key, GameObject _obj)
	{
		// Overwrites a duplicate key instead of throwing, so a repeated SetData replaces the
		// stored reference.
		if (mCardEffect.ContainsKey(_key))
		{
			mCardEffect[_key] = _obj;
		}
		else
		{
			mCardEffect.Add(_key, _obj);
		}
	}
	
	//key생성
	private string CreateEffectKey(eEffectType _type, int _idx)
	{
		// Key built from effect type and card index; every lookup must build it through this same
		// call.
		return LocalDefine.GetConcatString(_type, _idx);
	}

   
	/// <summary>
	/// 1초간 지연 후 카드 하나씩 나오기
	/// </summary>
	/// <returns>The card frame.</returns>
	IEnumerator ShowCardFrame()
	{
		// Timeline: card 0 at 1.0 s, cards 1 to 3 every 0.17 s (card 3 at 1.51 s), card 4 at 2.18
		// s, cards up to 7 at 2.66 s, card 8 at 3.32 s, card 9 at 3.49 s and card 10 at 4.14 s,
		// when taps become active.
		yield return new WaitForSeconds(1.0f);
		for (int i = 0; i < 4; i++)
		{
			SetCardFrame(i);
			yield return new WaitForSeconds(0.17f);
		}
		
		yield return new WaitForSeconds(0.5f);
		for (int i = 4; i < 8; i++)
		{
			SetCardFrame(i);
			yield return new WaitForSeconds(0.16f);
		}
		
		yield return new WaitForSeconds(0.5f);
		SetCardFrame(8);//9번째
		
		yield return new WaitForSeconds(0.17f);
		SetCardFrame(9);//10번째

		yield return new WaitForSeconds(0.65f);
		SetCardFrame(10);//마지막 카드
		
		IsPlayingGhostEffect = false;
	}
	
	private void SetCardFrame(int idx, bool is_play_sound = true)
	{
		// Gold frames also show the sprinkle that was created for that index.
		if (mEquipArr[idx].form.mGrade >= 4)
		{
			mCardParent[idx].spriteName = "gacha_weaponcard_gold";
			mCardEffect[CreateEffectKey(eEffectType.GoldSprinkle, idx)].SetActive(true);
		}
		else
		{
			mCardParent[idx].spriteName = "gacha_weaponcard_silver";
		}

		// SetForceCardFrame passes false, so the forced pass plays no sound for each card.
		if (is_play_sound)
		{
			SoundGacha1Play();
		}
	}
	
	
	private void GhostEffectActive(bool tf)
	{
		EffectGhost.SetActive(tf);
	}
	
	//콜백함수
	void doOpenCard1()
	{
		// One callback per slot, doOpenCard1 to doOpenCard11 for indices 0 to 10. An opened card
		// shows its details; a closed one starts OpenCard.
		if (IsOpenCard[0])
		{
			ShowCommonHeroInfo(0);
		}
		else
		{
			StartCoroutine(OpenCard(0));
		}
	}

	//콜백함수
	void doOpenCard2()
	{
		if (IsOpenCard[1])
		{
			ShowCommonHeroInfo(1);
		}
		else
		{
			StartCoroutine(OpenCard(1));
		}
	}

	//콜백함수
	void doOpenCard3()
	{
		if (IsOpenCard[2])
		{
			ShowCommonHeroInfo(2);
		}
		else
		{
			StartCoroutine(OpenCard(2));
		}
	}

	//콜백함수
	void doOpenCard4()
	{
		if (IsOpenCard[3])
		{
			ShowCommonHeroInfo(3);
		}
		else
		{
			StartCoroutine(OpenCard(3));
		}
	}

	//콜백함수
	void doOpenCard5()
	{
		if (IsOpenCard[4])
		{
			ShowCommonHeroInfo(4);
		}
		else
		{
			StartCoroutine(OpenCard(4));
		}
	}

	//콜백함수
	void doOpenCard6()
	{
		if (IsOpenCard[5])
		{
			ShowCommonHeroInfo(5);
		}
		else
		{
			StartCoroutine(OpenCard(5));
		}
	}

	//콜백함수
	void doOpenCard7()
	{
		if (IsOpenCard[6])
		{
			ShowCommonHeroInfo(6);
		}
		else
		{
			StartCoroutine(OpenCard(6));
		}
	}

	//콜백함수
	void doOpenCard8()
	{
		if (IsOpenCard[7])
		{
			ShowCommonHeroInfo(7);
		}
		else
		{
			StartCoroutine(OpenCard(7));
		}
	}

	//콜백함수
	void doOpenCard9()
	{
		if (IsOpenCard[8])
		{
			ShowCommonHeroInfo(8);
		}
		else
		{
			StartCoroutine(OpenCard(8));
		}
	}

	//콜백함수
	void doOpenCard10()
	{
		if (IsOpenCard[9])
		{
			ShowCommonHeroInfo(9);
		}
		else
		{
			StartCoroutine(OpenCard(9));
		}
	}

	//콜백함수
	void doOpenCard11()
	{
		if (IsOpenCard[10])
		{
			ShowCommonHeroInfo(10);
		}
		else
		{
			StartCoroutine(OpenCard(10));
		}
	}

	private void ShowCommonHeroInfo(int idx)
	{
		// Creates the details popup under the object of UICamera.popupEventHandler and passes it
		// this card's equipment info.
		GameObject mob = LocalDefine.GetPopupPrefab("Popup_RoulleteEquip_NoneEffect");
		GameObject inst = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, mob);
		cRoulleteEquip roulletequip = inst.GetComponent<cRoulleteEquip>();
		roulletequip.setData_Roullete (mEquipArr[idx],null,false,255f);

	}

	//코루틴 함수
	IEnumerator OpenCard(int idx)
	{
		// Rejects taps while the timed reveal is running.
		if (IsPlayingGhostEffect)
			yield break;


		if (mEquipArr[idx].form.mGrade >= 4)
		{
			mCardEffect[CreateEffectKey(eEffectType.GoldExplosion, idx)].SetActive(true);
			// Gold cards wait 0.5 s so the explosion plays before the card appears; silver cards
			// appear in the same frame.
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			mCardEffect[CreateEffectKey(eEffectType.SilverExplosion, idx)].SetActive(true);
		}
		
		
		IsOpenCard[idx] = true;
		mEquipCard[idx].gameObject.SetActive(true);
		mEquipCard[idx].SetData(mEquipArr[idx]);

		// This count is what CheckAllCardOpen tests.
		mOpenCardCnt += 1;
		
		CheckAllCardOpen();

		SoundGacha2Play();
	}
	
	
	
	//콜백함수
	void doAllOpenCard()
	{
		// Cleared before AllOpenCard starts so its OpenCard calls are not rejected.
		IsPlayingGhostEffect = false;
		
		StopCoroutine("ShowCardFrame");
		GhostEffectActive(false);
		// Frames that the stopped timed reveal had not reached are coloured here at once, with no
		// sound.
		SetForceCardFrame();
		
		StartCoroutine(AllOpenCard());
	}
	
	//코루틴 함수
	IEnumerator AllOpenCard()
	{
		// With all cards closed: card 0 opens at 0.03 s, each next closed card 0.1 s later, card 9
		// at 0.93 s and card 10 at 1.43 s. Cards that are already open are skipped with no wait.
		yield return new WaitForSeconds(0.03f);
		
		for (int i = 0; i < 10; i++)
		{
			if (!IsOpenCard[i])
			{
				StartCoroutine(OpenCard(i));
				yield return new WaitForSeconds(0.1f);
			}
		}

		yield return new WaitForSeconds(0.4f);
		if (!IsOpenCard[10])
			StartCoroutine(OpenCard(10));
	}
	
	private void SetForceCardFrame()
	{
		for (int i = 0; i < mCardParent.Length; i++)
		{
			SetCardFrame(i, false);
		}
	}
	
	private void CheckAllCardOpen()
	{
		// Once eleven cards are open, swaps the open-all button for the close button.
		if (mOpenCardCnt >= MAX_CARD_CNT)
		{
			mCloseButton.SetActive(true);
			mAllCardShowButton.SetActive(false);
		}
	}

	
	
	private void SoundGacha1Play()
	{
		// Plays a sound by id through ESoundManager for each frame; SoundGacha2Play plays the one
		// for each opened card.
		ESoundManager.Instance.Play(1778, false);
	}
	
	private void SoundGacha2Play()
	{
		ESoundManager.Instance.Play(1779, false);
	}

	//콜백함수
	public void doClose()
	{
		// Cleared after the call so it cannot fire again on a later close unless it is assigned
		// again.
		if (OnComplete != null)
		{
			OnComplete();
			OnComplete = null;
		}

		SetNone();
		this.gameObject.SetActive(false);
	}
	
	public override void ClosePopup()
	{
		doClose();
		// doClose deactivated the object, so it is made active again before base.ClosePopup runs.
		this.gameObject.SetActive(true);
		base.ClosePopup ();
	}

}

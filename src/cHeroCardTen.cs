/*
 * Runs an eleven-card reveal popup for hero draws. SetData stores the heroes, builds hidden gold
 * or silver effects under each frame and starts the timed ShowCardFrame reveal with the ghost
 * effect. Taps are ignored until the reveal ends or doAllOpenCard skips it. After that, OpenCard
 * plays each card's explosion, shows its cHeroCard and counts it, and tapping an opened card shows
 * the common hero info popup. Eleven opens bring up the close button, and doClose fires OnComplete
 * once and resets through SetNone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;





public class cHeroCardTen : PopupBase
{
	/// <summary>
	/// Slot count; ShowCardFrame indexes up to 10, so the frame, card and hero arrays and
	/// IsOpenCard need at least eleven entries.
	/// </summary>
	private const int MAX_CARD_CNT = 11;
	public UISprite[]  mCardParent;
	public cHeroCard[]  mHeroCard;//cHeroCard
	public GameObject EffectGhost;
	
	
	public GameObject mAllCardShowButton;
	public GameObject mCloseButton;
	public GameObject mGoldSprinkle;
	public GameObject mGoldExplosion;
	public GameObject mSilverExplosion;

	
	private bool[] IsOpenCard = new bool[11]{false,false,false,false,false,false,false,false,false,false,false};
	private cHeroInfo[]	mHeroArr;
	/// <summary>
	/// True from SetData until the timed reveal ends or doAllOpenCard runs. While it is true,
	/// OpenCard exits at once.
	/// </summary>
	private bool IsPlayingGhostEffect;
	/// <summary>
	/// Raised by each completed OpenCard and checked against MAX_CARD_CNT.
	/// </summary>
	private int		mOpenCardCnt;
	
	//카드 생성시 SetData
	//AddChild로 이펙트 생성하기
	private Dictionary<string, GameObject> mCardEffect;
	
	public delegate void HeroCardTenDelegate();
	/// <summary>
	/// Called by doClose and then cleared.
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
		// Must exist before SetData, because CreateCardEffect fills it and later lookups read it.
		mCardEffect = new Dictionary<string, GameObject>();
	}

	/// <summary>
	/// 외부클래스에서 호출함.    
	/// </summary>
	/// <param name="hero_arr">Hero_arr.</param>
	public void SetData(cHeroInfo[] hero_arr)
	{
		mHeroArr = hero_arr;
		mOpenCardCnt = 0;
		
		// Blocks card taps during the timed reveal.
		IsPlayingGhostEffect = true;
		GhostEffectActive(true);
		
		CreateCardEffect();
		// Started by name so that doAllOpenCard can stop it by the same name.
		StartCoroutine("ShowCardFrame");
	}
	
	
	/// <summary>
	/// 외부클래스에서 호출함.
	/// </summary>
	public void SetNone()
	{
		mHeroArr = null;
		mOpenCardCnt = 0;
		
		IsPlayingGhostEffect = false;
		GhostEffectActive(false);
		
		// Hides every hero card, resets frames to silver and marks all slots closed for reuse.
		for (int i = 0; i < MAX_CARD_CNT; i++)
		{
			mHeroCard[i].gameObject.SetActive(false);
			mCardParent[i].spriteName = "gacha_card_silver";
			IsOpenCard[i] = false;
		}

		//삭제
		foreach (KeyValuePair<string, GameObject> mob in mCardEffect)
		{
			// Destroys the effect children that CreateCardEffect added to the frames.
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
		for (int i = 0; i < mHeroArr.Length; i++)
		{
			// Grade 4 or higher gets a gold sprinkle and a gold explosion; otherwise only a silver
			// explosion. SetCardFrame and OpenCard repeat this test, so they look up only keys
			// made here.
			if (mHeroArr[i].hero_data.grade >= 4)
			{
				//황금 빛발사
				GameObject mob_sprinkle = NGUITools.AddChild(mCardParent[i].gameObject, mGoldSprinkle);
				AddCardEffect(CreateEffectKey(eEffectType.GoldSprinkle, i), mob_sprinkle);
				// Moves the sprinkle 3 units down inside its frame; every effect starts hidden.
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
		// Replaces instead of throwing on a repeated key, as when SetData runs again.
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
		// Effect type plus card index; every lookup must build the key through this same call.
		return LocalDefine.GetConcatString(_type, _idx);
	}

   
	/// <summary>
	/// 1초간 지연 후 카드 하나씩 나오기
	/// </summary>
	/// <returns>The card frame.</returns>
	IEnumerator ShowCardFrame()
	{
		// Card 0 appears at 1.0 s, card 3 at 1.51 s, card 4 at 2.18 s, card 7 at 2.66 s, card 8 at
		// 3.32 s, card 9 at 3.49 s and card 10 at 4.14 s, when taps become active.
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
		// Gold frames also turn on their sprinkle.
		if (mHeroArr[idx].hero_data.grade >= 4)
		{
			mCardParent[idx].spriteName = "gacha_card_gold";
			mCardEffect[CreateEffectKey(eEffectType.GoldSprinkle, idx)].SetActive(true);
		}
		else
		{
			mCardParent[idx].spriteName = "gacha_card_silver";
		}

		// False during SetForceCardFrame, so the forced pass plays no sound.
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
		// Each slot callback maps 1 to 11 onto indices 0 to 10: an open card shows its info, a
		// closed card starts OpenCard.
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
		// Instantiates the hero info popup under the popup event handler's object and gives it
		// this hero.
		GameObject mob = LocalDefine.GetPopupPrefab("Popup_CommonHeroInfo");
		GameObject inst = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, mob);
		cUICommonHeroInfo common_hero_info = inst.GetComponent<cUICommonHeroInfo>();
		common_hero_info.SetData(mHeroArr[idx]);
	}

	//코루틴 함수
	IEnumerator OpenCard(int idx)
	{
		// Ignores taps while the timed reveal runs.
		if (IsPlayingGhostEffect)
			yield break;


		if (mHeroArr[idx].hero_data.grade >= 4)
		{
			mCardEffect[CreateEffectKey(eEffectType.GoldExplosion, idx)].SetActive(true);
			// Gold cards wait 0.5 s for the explosion before the card is shown; silver cards show
			// in the same frame.
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			mCardEffect[CreateEffectKey(eEffectType.SilverExplosion, idx)].SetActive(true);
		}
		
		
		IsOpenCard[idx] = true;
		mHeroCard[idx].gameObject.SetActive(true);
		mHeroCard[idx].SetData(mHeroArr[idx]);

		// This count is what CheckAllCardOpen tests.
		mOpenCardCnt += 1;
		
		CheckAllCardOpen();

		SoundGacha2Play();
	}
	
	
	
	//콜백함수
	void doAllOpenCard()
	{
		// Cleared first so the OpenCard calls from AllOpenCard are not rejected.
		IsPlayingGhostEffect = false;
		
		StopCoroutine("ShowCardFrame");
		GhostEffectActive(false);
		// Colours every frame at once and with no sound, covering frames the stopped reveal had
		// not reached.
		SetForceCardFrame();
		
		StartCoroutine(AllOpenCard());
	}
	
	//코루틴 함수
	IEnumerator AllOpenCard()
	{
		// With every card closed, cards 0 to 9 open from 0.03 s at 0.1 s steps (card 9 at 0.93 s)
		// and card 10 opens at 1.43 s. Open cards are skipped with no wait.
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
		// Eleven opens swap the open-all button for the close button.
		if (mOpenCardCnt >= MAX_CARD_CNT)
		{
			mCloseButton.SetActive(true);
			mAllCardShowButton.SetActive(false);
		}
	}

	
	
	private void SoundGacha1Play()
	{
		// Sound played by id for each frame; SoundGacha2Play plays the one for each opened card.
		ESoundManager.Instance.Play(1778, false);
	}
	
	private void SoundGacha2Play()
	{
		ESoundManager.Instance.Play(1779, false);
	}

	//콜백함수
	public void doClose()
	{
		// Cleared after the call so a later close does not fire it again.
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
		// Reactivated after doClose hid it, before base.ClosePopup runs.
		this.gameObject.SetActive(true);
		base.ClosePopup ();
	}

}

/*
 * Shows a three-card reward pick after a mission. SetData stores three rewards and shuffles the
 * faces shown, and Start plays the deal animation, after which the card colliders accept a tap. A
 * tap (OnCardSelect) or a timed pick (autoSelectCard) first rewrites every face in stored order.
 * It then moves the picked card object into slot mFlipCount and runs SelectCard, which flips that
 * card, flips the later slots and shows the menu. mFlipCount counts picks and is shared by the
 * reshuffle, the choice of two- or three-card animation and which slots still flip. The one-more
 * path reshuffles only the unpicked cards and replays the deal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUIMissionCardChoice : PopupBase
{
	/// <summary>
	/// Scene references for one card, set in the inspector; CardParent is the object that is moved
	/// and rotated, and the Hero, Item and Gold parents are toggled so one reward layout shows at a
	/// time.
	/// </summary>
	[System.Serializable]
	public class cUICardItem
	{
		public GameObject CardParent;
		public GameObject CardBack;
		public GameObject CardFront;
		public BoxCollider CardCollider;
		public GameObject CardSelectEffect;

		public GameObject HeroParent;
		public UITexture HeroIcon;
		public UISprite HeroGrade;
		public UILabel HeroName;
		public GameObject ItemParent;
		public UISprite ItemIcon;
		public UILabel ItemName;
		public GameObject GoldParent;
		public UISprite GoldIcon;
		public UILabel GoldCount;
	}

	public class cCardData
	{
		public enum EType
		{
			Hero,
			Item,
			Gold,
		}

		public EType type;
		public int info_no;
		public int count;

		public cCardData(EType type, int info_no, int count)
		{
			this.type = type;
			this.info_no = info_no;
			this.count = count;
		}

		/// <summary>
		/// A positive mercenary_info_no gives a Hero card with count 1; anything else gives a Gold
		/// card with info_no 0 and count taken from info.gold, so no Item card comes from here.
		/// </summary>
		public static cCardData GetCardData(cCardSelectInfo info)
		{
			if (info.mercenary_info_no > 0)
			{
				return new cCardData(EType.Hero, info.mercenary_info_no, 1);
			}
			else
			{
				return new cCardData(EType.Gold, 0, info.gold);
			}
		}
	}




	public Camera EffectCamera;
	public cUICardItem[] CardItems;
	public UILabel MyStar;

	public GameObject CongratulationTextParent;
	public GameObject SelectCardTextParent;
	public GameObject MenuParent;
	public GameObject CashInfoParent;
	public UIGrid ButtonGrid;
	public GameObject OnemoreButton;
	public GameObject CloseButton;
	public GameObject CardSelectorEffect;

	List<AnimationClip> mAnimationClips = new List<AnimationClip>();

	/// <summary>
	/// Rewards in reveal order: once a pick starts, slot i is rewritten to show
	/// mRewardInfoArray[i], whatever the shuffle displayed before.
	/// </summary>
	List<cCardData> mRewardInfoArray;

	/// <summary>
	/// Number of picks so far, and also the slot the next picked card is moved into; slots below it
	/// are already face up.
	/// </summary>
	int mFlipCount;

	int mTicketNo;

	/// <summary>
	/// Set when an automatic pick starts and cleared only at the end of SelectCard; while set, taps
	/// and further automatic picks return at once.
	/// </summary>
	bool mbAutoSelectCard;

	public int GetFlipCount() { return mFlipCount; }

    public override void Awake()
    {
        base.Awake();
		// WaitForSeconds runs on scaled time, so the coroutines here would stall if the time scale
		// were left at zero.
		Time.timeScale = 1f;
    }

	public override void Start ()
	{
		base.Start();
		Camera cam = NGUITools.FindInParents<Camera>(gameObject);

		if(cam != null)
		{
			// One depth above the camera that owns this popup, so card effects render over the
			// popup's UI.
			EffectCamera.depth = cam.depth+1f;
		}

		UICamera.CameraSort();

		StartCoroutine(StartAnimation());
	}

	/// <summary>
	/// Must run before any pick, as both pick paths index mRewardInfoArray; with mFlipCount at 0
	/// all three rewards are shuffled onto the cards.
	/// </summary>
	public void SetData(cCardData first, cCardData second, cCardData thrid, int ticket_no, int pre_star)
	{
		mRewardInfoArray = new List<cCardData>(){first, second, thrid};
		mTicketNo = ticket_no;

		MyStar.text = pre_star.ToString();

		RandomCardImageSet();
	}

	/// <summary>
	/// OnCardSelect cancels this pending call, so a tap before the delay wins.
	/// </summary>
	public void CardAutoSelect(float time)
	{
		Invoke("autoSelectCard", time);
	}
	void autoSelectCard()
	{
		if(mbAutoSelectCard)
			return;

		mbAutoSelectCard = true;

		// The integer overload excludes the maximum, giving 0, 1 or 2.
		int selectCardIndex = UnityEngine.Random.Range(0,3);

		for (int i = 0; i < CardItems.Length; i++)
		{
			SetCard(i, mRewardInfoArray[i]);
		}

		// 플립할수 있으면
		if(CardItems[selectCardIndex].CardCollider.enabled)
		{
			// 카드 클릭 비활성화
			CardClickEnable(false);

			// 선택한 카드가 올것과 스왑한다.
			Vector3 tempV = CardItems[selectCardIndex].CardParent.transform.position;
			CardItems[selectCardIndex].CardParent.transform.position = CardItems[mFlipCount].CardParent.transform.position;
			CardItems[mFlipCount].CardParent.transform.position = tempV;

			StartCoroutine(SelectCard(mFlipCount));
			// Incremented after StartCoroutine, so SelectCard keeps the slot number from before
			// the pick.
			mFlipCount++;
		}
	}

	void SoundPlay()
	{
		ESoundManager.Instance.Play(1098);
	}

	public void OnOnemoreButton()
	{
		// An extra pick needs at least 5 stars on the client side.
		if(GlobalData.Instance.UserInfo.mStar < 5)
		{
			Popup.Show(DataString.Get("UI_LABEL_SHOP_GOTCHA_DONTBUY_PHRASE1"));
			return;
		}

		// After the first pick mFlipCount is 1, so the callback reshuffles only slots 1 and 2 and
		// plays the two-card animation.
		QueryExtraSelect(mTicketNo, delegate ()
		{
			RandomCardImageSet();
			StartCoroutine(StartAnimation());
		});
	}

	public void OnCardSelect()
	{
		if(mbAutoSelectCard)
			return;

		// 자동 선택 컨슬
		CancelInvoke("autoSelectCard");

		// 선택하기전에 이미지를 셋팅해둔다.
		for (int i = 0; i < CardItems.Length; i++)
		{
			SetCard(i, mRewardInfoArray[i]);
		}

		// 선택한 카드의 인덱스
		int selectCardIndex = 0;
		// The touched collider's parent is matched to a CardParent; if none matches, the pick
		// falls back to slot 0.
		GameObject cardParent = UICamera.currentTouch.current.transform.parent.gameObject;

		for(int i=0; i < CardItems.Length; ++i)
		{
			if(CardItems[i].CardParent == cardParent)
				selectCardIndex = i;
		}

		// 플립할수 있으면
		if(CardItems[selectCardIndex].CardCollider.enabled)
		{
			// 카드 클릭 비활성화
			CardClickEnable(false);

			// 선택한 카드가 올것과 스왑한다.
			Vector3 tempV = CardItems[selectCardIndex].CardParent.transform.position;
			// Example: on the first pick, tapping slot 2 swaps the positions of CardItems[2] and
			// CardItems[0], so CardItems[0], which shows reward 0, now sits where the player
			// tapped.
			CardItems[selectCardIndex].CardParent.transform.position = CardItems[mFlipCount].CardParent.transform.position;
			CardItems[mFlipCount].CardParent.transform.position = tempV;

			StartCoroutine(SelectCard(mFlipCount));
			mFlipCount++;
		}
	}


	/// <summary>
	/// Runs one pick: 0.3 s of highlight, 0.4 s for the picked flip and 0.4 s for the other flips,
	/// then the first-get popup if needed, then the menu animation.
	/// </summary>
	IEnumerator SelectCard(int index)
	{
		ESoundManager.Instance.Play(1090);

		CongratulationTextParent.SetActive(false);
		SelectCardTextParent.SetActive(false);

		// 이펙트 셋팅
		CardItems[index].CardSelectEffect.SetActive(true);


		// 잠시 대기
		yield return new WaitForSeconds(0.3f);

		// 플립
		float sec = FlipCard(index);
		yield return new WaitForSeconds(sec);

		CardSelectorEffect.transform.position = CardItems[index].CardParent.transform.position;
		CardSelectorEffect.SetActive(true);

		// 선택하지 않은 카드도 플립
		for(int i=index+1; i < CardItems.Length; ++i)
		{
			// Only later slots are flipped; on a second pick (index 1) just slot 2 turns, as slot
			// 0 is already face up. The flips run at once, so the wait below uses only the last
			// returned time.
			sec = FlipCard(i);
		}

		yield return new WaitForSeconds(sec);

		// 4몬 도감이 하나도 없으면
		bool first_get = IsFirstGet(index);
		if(first_get)
		{
			// The flag is set before the popup, so IsFirstGet returns false for this hero from
			// then on.
			cDataUtil.GetDataFormHero(mRewardInfoArray[index].info_no).isHave4MonBook = true;
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_RoulleteCharacter");
			GameObject sceneObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
			cRoulleteCharacter RoulletHero = sceneObject.GetComponent<cRoulleteCharacter>();
			RoulletHero.OnClickCallback = delegate ()
			{
				RoulletHero.ClosePopup();
			};

			DataFormHero  hero = cDataUtil.GetDataFormHero( mRewardInfoArray[index].info_no);
			RoulletHero.setData( hero , true, 220f, 2);
		}
		CongratulationTextParent.SetActive(true);
		MenuParent.SetActive(true);
		// The one-more button and its cost appear only after the first pick, and only if a ticket
		// number above zero was given.
		OnemoreButton.SetActive(index <= 0 && mTicketNo > 0);
		CashInfoParent.SetActive(index <= 0 && mTicketNo > 0);
		CloseButton.SetActive (true);
		ButtonGrid.Reposition();

		AnimationClip clip = GetComponent<Animation>().GetClip("mission_result_show_menu");
		GetComponent<Animation>().Play("mission_result_show_menu");

		yield return new WaitForSeconds(clip.length);

		mbAutoSelectCard = false;
	}

	bool IsFirstGet(int index)
	{
		if(mRewardInfoArray[index].type == cCardData.EType.Hero)
		{
			// A first get is a Hero card whose hero has isHave4MonBook still false; Gold and Item
			// cards never count.
			return !cDataUtil.GetDataFormHero(mRewardInfoArray[index].info_no).isHave4MonBook;
		}
		return false;
	}

	/// <summary>
	/// Turns the card edge-on (y to 90) in 0.2 s; HalfFlipComplete then turns it back, so the
	/// returned 0.4 s covers the whole flip.
	/// </summary>
	float FlipCard(int index)
	{
		float time = 0.2f;

		iTween.RotateTo(CardItems[index].CardParent,iTween.Hash("y", 90, "time", time, "easetype", iTween.EaseType.linear,
		                                                        "oncompletetarget", gameObject, "oncomplete", "HalfFlipComplete", "oncompleteparams", index));

		return time * 2f;
	}

	void HalfFlipComplete(int index)
	{
		float time = 0.2f;

		iTween.RotateTo(CardItems[index].CardParent,iTween.Hash("y", 0, "time", time, "easetype", iTween.EaseType.linear));

		// The face is swapped while the card is edge-on, so the change is not seen.
		CardItems[index].CardFront.SetActive(true);
		CardItems[index].CardBack.SetActive(false);
	}

	/// <summary>
	/// Example: with mFlipCount 1, rewards 1 and 2 are copied, shuffled and written to slots 1 and
	/// 2, while slot 0 is left as picked. The count of CardItems is taken to match the reward list.
	/// </summary>
	void RandomCardImageSet()
	{
		// 앞카드 플립 후 남은 카드,기존 이펙트 리셋
		cCardData[] cardArray = new cCardData[mRewardInfoArray.Count-mFlipCount];
		for(int i=mFlipCount; i < mRewardInfoArray.Count; ++i)
		{
			cardArray[i-mFlipCount] = mRewardInfoArray[i];
		}

		cCardData[] shuffleArray = LocalDefine.GetShuffleArray<cCardData>(cardArray);
		for(int i=mFlipCount; i < CardItems.Length; ++i)
		{
			SetCard(i, shuffleArray[i-mFlipCount]);
		}
	}

	/// <summary>
	/// Only Hero and Gold are handled; an Item card leaves the three parents as they were.
	/// </summary>
	void SetCard(int index, cCardData item)
	{
		if (item.type == cCardData.EType.Hero)
		{
			CardItems[index].HeroParent.SetActive(true);
			CardItems[index].ItemParent.SetActive(false);
			CardItems[index].GoldParent.SetActive(false);
			DataFormHero hero = cDataUtil.GetDataFormHero(item.info_no);
            CardItems[index].HeroIcon.mainTexture = Util.getFaceTex(hero);
			CardItems[index].HeroGrade.spriteName = cHeroInfo.GetIconGrade(hero.grade);
			CardItems[index].HeroGrade.MakePixelPerfect();
			CardItems[index].HeroName.text = hero.name;
		}
		else if(item.type == cCardData.EType.Gold)
		{
			CardItems[index].HeroParent.SetActive(false);
			CardItems[index].ItemParent.SetActive(false);
			CardItems[index].GoldParent.SetActive(true);
			CardItems[index].GoldCount.text = item.count.ToString();
		}
	}


	void CardClickEnable(bool tf)
	{
		for (int i = 0; i < CardItems.Length; i++)
		{
			CardItems[i].CardCollider.enabled = tf;
		}
	}

	IEnumerator StartAnimation()
	{
		CardSelectorEffect.SetActive(false);
		CardClickEnable(false);

		// 애니 시작
		string ani_name = "mission_result_3card";
		// The first deal shows three cards; any later deal, after a pick, shows two.
		if(mFlipCount == 0)
			ani_name = "mission_result_3card";
		else
			ani_name = "mission_result_2card";

		AnimationClip clip = GetComponent<Animation>().GetClip(ani_name);
		GetComponent<Animation>().Play(ani_name);

		yield return new WaitForSeconds(clip.length);

		// Clicks stay disabled for the full clip length, so a tap during the deal does nothing.
		CardClickEnable(true);
	}

	delegate void QueryDelegate();
	void QueryExtraSelect(int ticket_no, QueryDelegate callback)
	{
	}

	/// <summary>
	/// A non-200 status ends with next_step_callback(0): at once for a global error, otherwise
	/// after OK on the popup. On success the new hero, gold and star balance go into UserInfo.
	/// </summary>
	void ResultExtraSelect(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
			{
				next_step_callback(0);
			};
			return;
		}

		LitJson.JsonData dataJ = res.ResultJson;
		cCardSelectInfo selectInfo = new cCardSelectInfo(dataJ);

		int my_star = (int)dataJ["star"];

		if (selectInfo.mercenary_info_no > 0)
		{
			GlobalData.Instance.UserInfo.AddNewHero(selectInfo.mercenary_no, selectInfo.mercenary_info_no);
		}

		int gold = (int)dataJ["gold"];
		int current_gold = (int)dataJ["current_gold"];
		if (gold > 0)
		{
			// Gold is overwritten with the server's current total only when this pick paid gold.
			GlobalData.Instance.UserInfo.mGold = current_gold;
		}

		GlobalData.Instance.UserInfo.mStar = my_star;

		next_step_callback(1);
	}
}

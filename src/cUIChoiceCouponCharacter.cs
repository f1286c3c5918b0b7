/*
 * Lets the player pick one hero from a gacha selection list. SetData stores the list, draws the
 * status panel with no selection and fills the scroll view. Touching an item calls ChoiceHero,
 * which records the hero, redraws its stats, spawns a 3D model under HeroPos and updates the
 * selection marks. OnSelectHero opens a confirmation popup whose confirm closes this popup too and
 * hands the hero to SelectHeroCallback, while OnReset clears the selection and the model.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIChoiceCouponCharacter : PopupRootType 
{
	public GameObject TopAddInfo;
	public delegate void ChoiceCouponCharacterDelegate(cHeroInfo hero_info);
	public ChoiceCouponCharacterDelegate SelectHeroCallback;

	public GameObject HeroPos;
	public GameObject DefaultCharacterRoot;
	public GameObject DefaultCharacterMessage;
	public GameObject CharacterInfoRoot;
	public GameObject CharacterFamousHeroRoot;
	public UILabel CharacterName;
	public UILabel CharacterFamousName;
	public UISprite CharacterGrade;
	public UISprite CharacterBattleType;
	// Status
	public UILabel Hp;
	public UILabel Str;
	public UILabel Def;
	public UILabel Dex;
	public UILabel Int;
	// Scroll View
	public UIDraggablePanel2 ScrollView;
	// Skill
	public cUISkillToolTipInfo SetSkillInfo;
	
	DataFormHero mHeroData;
	cActor mActor;
	
	List<DataFormGachaSelect> mGachaList;
	cHeroInfo mSelectHero;
	List<UIListItem> mChoiceHeroListItem;

	public override void Start ()
	{
		base.Start ();
	}
	
	public void SetData(List<DataFormGachaSelect> gacha_list)
	{
		mGachaList = gacha_list;
		BuildStatusUI();
		MakeScrollView();
	}
	

	private void BuildStatusUI()
	{
		// With no selection, the panel shows the default message and zero stats.
		if (mSelectHero == null)
		{
			DefaultCharacterRoot.SetActive(true);
			DefaultCharacterMessage.gameObject.SetActive(true);
			CharacterInfoRoot.gameObject.SetActive(false);
			Hp.text = "0";
			Str.text = "0";
			Def.text = "0";
			Dex.text = "0";
			Int.text = "0";
		}
		else
		{
			DefaultCharacterRoot.SetActive(false);
			DefaultCharacterMessage.gameObject.SetActive(false);
			CharacterInfoRoot.gameObject.SetActive(true);
			
			string name = string.Empty;
			if (mSelectHero.UpgradeLevelInfo.mCurrStrengthenLevel == 0)
			{
				name = mSelectHero.hero_data.name;
			}
			else
			{
				// A nonzero strengthen level is appended as "+N" after the inline tag, so level 3
				// adds "+3".
				name = mSelectHero.hero_data.name + " <01f97c>+" + mSelectHero.UpgradeLevelInfo.mCurrStrengthenLevel;
			}
			
			// Grade 1 heroes use the famous-hero label and blank the normal one; others use the
			// normal label only.
			if (mSelectHero.hero_data.mercenary_grade == 1)
			{
				CharacterFamousHeroRoot.SetActive(true);
				CharacterFamousName.text = name;
				CharacterName.text = string.Empty;
			}
			else
			{
				CharacterFamousHeroRoot.SetActive(false);
				CharacterName.text = name;
			}
			
			CharacterGrade.spriteName = mSelectHero.getIconGrade();
			CharacterGrade.MakePixelPerfect();
			CharacterBattleType.spriteName = mSelectHero.getIconBattleType();
			
			// The level is forced to max before the stats are read, so the panel shows max-level
			// values. This changes the same cHeroInfo object that the touched list item holds.
			mSelectHero.LevelInfo.Level = mSelectHero.LevelInfo.MaxLevel;
			
			Hp.text = GetStatusValue((int)mSelectHero.status.MAX_HP);
			Str.text = GetStatusValue(mSelectHero.status.STR);
			Def.text = GetStatusValue(mSelectHero.status.DEF);
			Dex.text = GetStatusValue(mSelectHero.status.DEX);
			Int.text = GetStatusValue(mSelectHero.status.INT);
			
			SetSkillInfo.SetData(mSelectHero);
		}
	}

	private string GetStatusValue(int value)
	{
		string valueString=string.Empty;
		valueString += value.ToString();
		return valueString;
	}

	private void MakeScrollView(bool is_first = false)
	{
		// The callback runs for each bound item, setting its data and touch handler. With
		// is_first, index 0 is touched automatically to select the first hero, and items matching
		// the selected heroInfoNo get their mark.
		mChoiceHeroListItem = ScrollView.Init(mGachaList.Count, (UIListItem item, int index) => 
		{
			cUIChoiceCouponCharacterListItem list_item = item.Target.GetComponent<cUIChoiceCouponCharacterListItem>();
			list_item.SetData(mGachaList[index]);
			list_item.TouchItemCallback = ChoiceHero;
			if ( is_first && index == 0)
				list_item.OnTouchItem();
			
			if (mSelectHero != null && list_item.HeroInfo != null)
			{
					bool is_active = mSelectHero.hero_data.heroInfoNo == list_item.HeroInfo.hero_data.heroInfoNo;
					list_item.SetActiveSelect(is_active);
			}
		});
	}

	private void ChoiceHero(cHeroInfo hero_info)
	{
		mSelectHero = hero_info;
		
		if (mSelectHero == null)
			return;

		BuildStatusUI();
		MakeActor(mSelectHero.hero_data);
		SetActorPos();
		
		if (mChoiceHeroListItem == null)
			return;
		
		// Only slots whose Index is not -1 are re-marked; the marks compare heroInfoNo, so every
		// item for the selected hero lights up and all others turn off.
		for (int i = 0; i < mChoiceHeroListItem.Count; i++)
		{
			if (mChoiceHeroListItem[i].Index == -1)
				continue;
	
			cUIChoiceCouponCharacterListItem list_item = mChoiceHeroListItem[i].Target.GetComponent<cUIChoiceCouponCharacterListItem>();
			if (list_item.HeroInfo != null)
			{
				bool is_active = mSelectHero.hero_data.heroInfoNo == list_item.HeroInfo.hero_data.heroInfoNo;
				list_item.SetActiveSelect(is_active);
			}
		}
	}

	private void MakeActor(DataFormHero hero_Data)
	{
		// The previous model is destroyed first so only one is ever shown.
		if (mActor != null)
		{
			Util.Destroy(mActor.gameObject);
		}

		mActor = cActorManager.Instance.MakeActor(hero_Data, cHeroInfo.GetBossType(hero_Data), 0, true);
		if ( mActor == null ) 
			return;
		
		// The forwarder and collider let clicks and drags on the model reach this popup; the box
		// is 1.6 tall and centred 1 up.
		UIForwardEvents forwardEvent = mActor.gameObject.AddComponent<UIForwardEvents>();
		forwardEvent.target = this.gameObject;
		forwardEvent.onClick = true;
		forwardEvent.onDrag = true;
		
		BoxCollider boxCollider = mActor.gameObject.AddComponent<BoxCollider>();
		boxCollider.center = new Vector3(0.0f, 1, 0.0f);
		boxCollider.size = new Vector3(1, 1.6f, 1);
		
		// The model gets its own cHeroInfo with id -1, separate from the selected one.
		mActor.HeroInfo = new cHeroInfo(-1, hero_Data);
		
		mActor.Victory(false);
	}
	
	private void SetActorPos()
	{
		if (mActor == null)
			return;
			
		// Pos
		cActor actor = mActor;
		if (actor != null)
		{
			// The model is parented under HeroPos at its origin, turned 180 degrees on Y, given
			// unit scale and moved to HeroPos's layer so that layer's camera draws it.
			actor.transform.parent = HeroPos.transform;
			actor.transform.localPosition = Vector3.zero;
			actor.transform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
			actor.transform.localScale = Vector3.one;
			NGUITools.SetLayer(actor.gameObject, HeroPos.layer);
		}
	}
	
	private void OnSelectHero()
	{
		// Without a selection only a notice is shown and no popup opens.
		if (mSelectHero == null)
		{
			Popup.Show(DataString.Get("UI_TEXT_REWARD_CHARACTER_DONT_SELECT"));
			return;
		}
		GameObject prefab_popup = LocalDefine.GetPopupPrefab("Popup_AskCharacter_Select");
		GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab_popup);		
		cUIAskChoiceCouponHero popup = popupObject.GetComponent<cUIAskChoiceCouponHero>();
		popup.SetData(mSelectHero);
		// The ask popup has already closed itself, and this closes the chooser before reporting
		// the hero.
		popup.ConfirmCallback = () =>
		{
			ClosePopup();
			if (SelectHeroCallback != null)
			{
				SelectHeroCallback(mSelectHero);
			}
		};
	}

	private void OnReset()
	{
		mSelectHero = null;
		if (mActor != null) 
		{
			Util.Destroy(mActor.gameObject);
			mActor = null;
		}

		// The scroll view is rebuilt so that no item keeps a selection mark.
		BuildStatusUI();
		MakeScrollView();
	}
}

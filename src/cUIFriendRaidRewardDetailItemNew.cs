/*
 * Newer reward row with separate hero, equipment and item displays plus a name tooltip. SetData
 * stores the reward and builds the row. SetRewardUI hides the two displays that do not match
 * item_type_no and shows the matching one only when its data resolves. Pressing the row shows the
 * tooltip; dragging or the release handler hides it.
 */
using UnityEngine;

public class cUIFriendRaidRewardDetailItemNew : cUIScrollListBase
{
	// 영웅 조각 표기용
	public GameObject HeroParent;
	public UITexture HeroIcon;
	public UISprite  HeroGrade;
	
    // 장비 표기용
    public GameObject EquipParent;
    public UISprite EquipIcon;
	public UISprite EquipGrade;

    // 아이템 표기용
    public GameObject ItemParent;
	public UISprite ItemIcon;
	public UILabel ItemCount;

	// 클릭시 보여주는 툴팁
	public GameObject ToolTipParent;
	public UILabel ToolTipName;

	private MetaData.tRaidRewardData mRewardData;

	public void SetData( MetaData.tRaidRewardData reward_data )
	{
		mRewardData = reward_data;

		BuildUI();
	}

	private void BuildUI()
	{
		SetRewardUI();
	}

	private void SetRewardUI()
	{
		// An unlisted type changes no parent. A known type whose data is missing leaves its own
		// parent as it was.
		switch( mRewardData.item_type_no )
		{
			case Types.REWARD_TYPE_ITEM:
				{
					HeroParent.SetActive( false );
					EquipParent.SetActive( false );

					DataFormItem item_data = GameData.Instance.mItems.Get( mRewardData.item_info_no );
					if( item_data != null )
					{
						ItemParent.SetActive(true);

						ItemIcon.spriteName = item_data.icon;
						// Equal bounds give one total, e.g. item_amount 5 and count 2 give "10".
						// Unequal bounds give a range, e.g. counts 1 and 3 give "5 ~ 15".
						if( mRewardData.min_count == mRewardData.max_count )
						{
							ItemCount.text   = ( item_data.item_amount * mRewardData.min_count ).ToString();
						}
						else
						{
							int min = item_data.item_amount * mRewardData.min_count;
							int max = item_data.item_amount * mRewardData.max_count;

							ItemCount.text = LocalDefine.GetConcatString( min, " ~ ", max );
						}

						ToolTipName.text = item_data.name;
					}
				}
				break;

			case Types.REWARD_TYPE_EQUIP:
				{
					HeroParent.SetActive( false );
					ItemParent.SetActive( false );

					// A display-only equipment instance with id -1 and zeroed values, built just
					// to reach its icon, grade and name.
					cEquipInfo ei =new cEquipInfo( -1, 
					                              GameData.Instance.mEquip.Get(mRewardData.item_info_no),
					                              0, 0, 0, 0, null, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true);

					// Shown only when the equipment form was found.
					if( ei != null && ei.form != null )
					{
						EquipParent.SetActive(true);

						EquipIcon.spriteName = ei.getIcon();
						EquipGrade.spriteName = cEquipInfo.GetIconGrade( ei.form.mGrade );
						EquipGrade.MakePixelPerfect();
						
						ToolTipName.text = ei.form.mName;
					}
				}
				break;

			case Types.REWARD_TYPE_HERO:
				{
					EquipParent.SetActive( false );
					ItemParent.SetActive( false );

					// A display-only hero instance with id -1; its face texture uses the
					// instance's own costume.
					cHeroInfo hi = new cHeroInfo( -1,
                             					GameData.Instance.mHeros.GetHero( mRewardData.item_info_no ) );

					if( hi != null )
					{
						HeroParent.SetActive(true);

						HeroIcon.mainTexture = Util.getFaceTex(hi.hero_data, hi.CostumeInfo.costume_info_no);
						HeroGrade.spriteName = hi.getUIIconGrade();
						HeroGrade.MakePixelPerfect();

						ToolTipName.text = hi.hero_data.mRealName;
					}
				}
				break;
		}
	}

	#region Event

	private void OnPress()
	{
		ActiveToolTip( true );
	}

	private void OnDrag(Vector2 delta)
	{
		// 버튼 클릭이 아니라 드래그의 경우 툴팁을 끈다.
		ActiveToolTip( false );
	}
	
	private void OnReleaseToolTip()
	{
		ActiveToolTip(false);
	}

	#endregion

	#region private 함수

	/// <summary>
	/// The single place the tooltip's visibility is set, shared by the press, drag and release
	/// handlers.
	/// </summary>
	private void ActiveToolTip(bool is_active)
	{
		ToolTipParent.SetActive( is_active );
	}

	#endregion
}

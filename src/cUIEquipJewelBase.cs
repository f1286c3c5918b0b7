/*
 * Displays one equipment item with its stats and its jewel sockets: two normal sockets at indexes
 * 0 and 1, and one emperor socket at index 2. setData stores the item, resets the insert buttons,
 * and fills name, stat rows, grade, icon, enchant and rarity. It then calls updateSlotInfo, which
 * sets each socket's button group and label to filled, empty or unavailable.
 * setInsertJewelButtonState shows or hides the insert buttons for the sockets the item actually
 * has. The same socket index selects the widgets in setSlotButton and the entry in
 * mJewelButtonGrids, so both must be kept in the same order.
 */
using UnityEngine;

public class cUIEquipJewelBase : MonoBehaviour
{
	/// <summary>
	/// Slot states; each value also indexes the slot's button array, so state 0 shows element 0,
	/// state 1 shows element 1 and state 2 shows element 2.
	/// </summary>
	private	const	int	_dSLOT_BOTTON_FILL		=	0;
	private	const	int	_dSLOT_BOTTON_EMPTY		=	1;
	private	const	int	_dSLOT_BOTTON_NONE		=	2;

	public	UILabel	mLblName;
	public	UIGrid	mStatusGrid;
	public	UILabel[]	mStatus;
    public	UISprite	mSprGrade;
	public	UISprite	mSprIcon;
	public	UILabel 	mEnchant;
    public  GameObject  mRare = null;

    public UILabel SpecialType;

    public GameObject NormalSocketParent;
    public GameObject EmperorSocketParent;


	public	GameObject[]	mSprSlot1_Buttons;
	public	UISprite 	mSprSlot1_Icon;
	public	GameObject	ActiveJewelParent1;
	public	UILabel		JewelName1;
	public	UILabel		mLblSlot1_Desc;		
	public	UILabel		NoneActiveJewel1;		
	
	public	GameObject[]	mSprSlot2_Buttons;
	public	UISprite 	mSprSlot2_Icon;
	public	GameObject	ActiveJewelParent2;
	public	UILabel		JewelName2;
	public	UILabel		mLblSlot2_Desc;
	public	UILabel		NoneActiveJewel2;		
	
	public	GameObject[]	mSprEmperorSlot_Buttons;
	public  UISprite        mSprEmperorSlot_Icon;
	public	GameObject		ActiveEmperorJewelParent;
	public	UILabel		    EmperorJewelName;
	public	UILabel		mLblEmperorSlot_Desc;
	public	UILabel		NoneActiveEmperorJewel;

	public	GameObject	mSellButton;
	public	GameObject	mSellCancelButton;
	public	UILabel		mLblSell;

		
	public ButtonsRoot[]	mJewelButtonGrids = new ButtonsRoot[3];	//0,1:일반 소켓 2:황제 소켓 
		
	private	cEquipInfo	mEquipInfo	=	null;
	public cEquipInfo	EquipInfo
	{
		get { return mEquipInfo; }
	}
	
	[HideInInspector]public	bool	isOpenSellCancelButton	=	false;		//!< 판매로 열려있는지
	
	/// <summary>
	/// Picks the widgets of socket index 0, 1 or 2 (any other index finds none and changes nothing)
	/// and shows the one button matching state. It then shows either the jewel's icon, name and
	/// GetItemDesc(1) text or a placeholder label. Every widget is null-checked, so a socket layout
	/// may leave some of them unset.
	/// </summary>
	private	void	setSlotButton(int state, int index, DataFormItem form)
	{
        GameObject[] _jewel_buttons = null;
        UISprite _jewel_icon = null;
        GameObject _active_jewel_parent = null;
        UILabel _jewel_name = null;
        UILabel _jewel_desc = null;
        UILabel _none_active_jewel = null;

        switch (index)
        {
            case 0:
                {
                    _jewel_buttons = mSprSlot1_Buttons;
                    _jewel_icon = mSprSlot1_Icon;
                    _active_jewel_parent = ActiveJewelParent1;
                    _jewel_name = JewelName1;
                    _jewel_desc = mLblSlot1_Desc;
                    _none_active_jewel = NoneActiveJewel1;
                }
                break;

            case 1:
                {
                    _jewel_buttons = mSprSlot2_Buttons;
                    _jewel_icon = mSprSlot2_Icon;
                    _active_jewel_parent = ActiveJewelParent2;
                    _jewel_name = JewelName2;
                    _jewel_desc = mLblSlot2_Desc;
                    _none_active_jewel = NoneActiveJewel2;
                }
                break;

            case 2:
                {
                    _jewel_buttons = mSprEmperorSlot_Buttons;
                    _jewel_icon = mSprEmperorSlot_Icon;
                    _active_jewel_parent = ActiveEmperorJewelParent;
                    _jewel_name = EmperorJewelName;
                    _jewel_desc = mLblEmperorSlot_Desc;
                    _none_active_jewel = NoneActiveEmperorJewel;
                }
                break;
        }

        if (_jewel_buttons != null)
        {
            _jewel_buttons[0].SetActive(state == _dSLOT_BOTTON_FILL);
            _jewel_buttons[1].SetActive(state == _dSLOT_BOTTON_EMPTY);
            _jewel_buttons[2].SetActive(state == _dSLOT_BOTTON_NONE);
        }
		
		if( form	==	null )
		{
            if (_jewel_icon != null)
            {
                _jewel_icon.gameObject.SetActive(false);
            }

            if (_active_jewel_parent != null)
            {
                _active_jewel_parent.SetActive(false);
            }

            if (_none_active_jewel != null)
            {
                _none_active_jewel.gameObject.SetActive(true);
            }
			
			// Without a jewel, EMPTY shows the empty-slot text, while NONE, and FILL with a failed
			// item lookup, show the no-slot text.
			if( state	==	_dSLOT_BOTTON_EMPTY )
			{
                if (_none_active_jewel != null)
                {
                    _none_active_jewel.text = DataString.Get("UI_LABEL_EQUIP_SLOT_EMPTY");
                }
			}
			else
			{
                if (_none_active_jewel != null)
                {
                    _none_active_jewel.text = DataString.Get("UI_LABEL_EQUIP_SLOT_NONE");
                }
			}
		}
		else
		{
            if (_jewel_icon != null)
            {
                _jewel_icon.gameObject.SetActive(true);
            }

            if (_active_jewel_parent != null)
            {
                _active_jewel_parent.SetActive(true);
            }

            if (_none_active_jewel != null)
            {
                _none_active_jewel.gameObject.SetActive(false);
            }
			
			if( _jewel_icon != null )
				_jewel_icon.spriteName	=	form.icon;
			
			if( _jewel_name != null )
				_jewel_name.text	=	form.name;
			
			if( _jewel_desc != null )
				_jewel_desc.text	=	form.GetItemDesc(1);
		}		
	}
	
	/// <summary>
	/// For each normal socket, no item or an index at or past mSocketItemCnt gives NONE, a socket
	/// id of 0 gives EMPTY, and any other id gives FILL with its item looked up. For example,
	/// mSocketItemCnt 1 with ids [0, x] makes socket 0 EMPTY and socket 1 NONE.
	/// </summary>
	public	void updateSlotInfo()
	{
		for( int i=0; i < 2; ++i )
		{
            // The discharge group is shown first and hidden again in every case except FILL, so
            // only a filled socket keeps it.
            mJewelButtonGrids[i].SetButton_Discharge();
			if( mEquipInfo == null )
			{
				setSlotButton(_dSLOT_BOTTON_NONE, i, null);
                mJewelButtonGrids[i].obj_DischangeRoot.SetActive(false);
			}
			else
			{
				if( mEquipInfo.mSocketItemCnt > i && mEquipInfo.mSocketItemInfoNo[i] == 0 )
				{
					setSlotButton(_dSLOT_BOTTON_EMPTY, i, null);
                    mJewelButtonGrids[i].obj_DischangeRoot.SetActive(false);
				}
				else if( mEquipInfo.mSocketItemCnt > i && mEquipInfo.mSocketItemInfoNo[i] != 0 )
				{
					setSlotButton(_dSLOT_BOTTON_FILL, i, GameData.Instance.mItems.Get(mEquipInfo.mSocketItemInfoNo[i]));
				}
				else
				{
					setSlotButton(_dSLOT_BOTTON_NONE, i, null);
                    mJewelButtonGrids[i].obj_DischangeRoot.SetActive(false);
				}
			}
		}

        UpdateEmperorSlotInfo();
	}

    /// <summary>
    /// Same rules for the single emperor socket: nEmperorSocketCnt above zero opens it, and entry 0
    /// of nEmperorSocketItemInfoNo holds its jewel.
    /// </summary>
    private void UpdateEmperorSlotInfo()
    {
        mJewelButtonGrids[2].SetButton_Discharge();
        if (mEquipInfo == null)
        {
            setSlotButton(_dSLOT_BOTTON_NONE, 2, null);
            mJewelButtonGrids[2].obj_DischangeRoot.SetActive(false);
        }
        else
        {
            if (mEquipInfo.nEmperorSocketCnt > 0 && mEquipInfo.nEmperorSocketItemInfoNo[0] == 0)
            {
                setSlotButton(_dSLOT_BOTTON_EMPTY, 2, null);
                mJewelButtonGrids[2].obj_DischangeRoot.SetActive(false);
            }
            else if (mEquipInfo.nEmperorSocketCnt > 0 && mEquipInfo.nEmperorSocketItemInfoNo[0] != 0)
            {
                setSlotButton(_dSLOT_BOTTON_FILL, 2, GameData.Instance.mItems.Get(mEquipInfo.nEmperorSocketItemInfoNo[0]));
            }
            else
            {
                setSlotButton(_dSLOT_BOTTON_NONE, 2, null);
                mJewelButtonGrids[2].obj_DischangeRoot.SetActive(false);
            }
        }
    }
	
	/// <summary>
	/// A null item clears the name and hides stats, grade, icon, enchant and rarity; the sockets
	/// are still refreshed and all show NONE.
	/// </summary>
	public	void setData(cEquipInfo equip_info)
	{
		mEquipInfo	=	equip_info;
		
        // Runs after mEquipInfo is stored because it reads the item's sockets. The updateSlotInfo
        // call at the end of this method then switches every socket to the discharge layout,
        // replacing the layouts set here.
        setInsertJewelButtonState(false);
		
		if(equip_info == null)
		{					
			mLblName.text		=	string.Empty;
			
			for( int i =0 ; i < mStatus.Length ; ++i)
				mStatus[i].gameObject.SetActive(false);
			
			mSprGrade.gameObject.SetActive(false);
			mSprIcon.gameObject.SetActive(false);
            mEnchant.gameObject.SetActive(false);
            mRare.SetActive(false);
		}
        else
        {
            mSprGrade.gameObject.SetActive(true);
            mSprIcon.gameObject.SetActive(true);

			mLblName.text	=	equip_info.form.mName;		

			// mStatus uses fixed rows: 0-4 hold STR, DEF, HP, DEX and INT, each shown only above
			// zero. Rows 5-7 hold additives 0-2, and rows 8-9 hold extra additives whose id is
			// above zero, so at least ten labels are required.
			if(equip_info.STR	>	0 )
			{
				mStatus[0].gameObject.SetActive(true);
				string	sText	=	LocalDefine.GetConcatString(DataString.Get("UI_LABEL_STR"), " + ", equip_info.STR);
				mStatus[0].text	=	sText;
			}
			else
				mStatus[0].gameObject.SetActive(false);
			
			if(equip_info.DEF	>	0 )
			{
				mStatus[1].gameObject.SetActive(true);
				string	sText	=	LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEF"), " + ", equip_info.DEF);
				mStatus[1].text	=	sText;
			}
			else
				mStatus[1].gameObject.SetActive(false);
			
			if(equip_info.HP	>	0 )
			{
				mStatus[2].gameObject.SetActive(true);
				string	sText	=	LocalDefine.GetConcatString(DataString.Get("UI_LABEL_HP"), " + ", equip_info.HP);
				mStatus[2].text	=	sText;
			}
			else
				mStatus[2].gameObject.SetActive(false);
			
			if(equip_info.DEX	>	0 )
			{
				mStatus[3].gameObject.SetActive(true);
				string	sText	=	LocalDefine.GetConcatString(DataString.Get("UI_LABEL_DEX"), " + ", equip_info.DEX);
				mStatus[3].text	=	sText;
			}
			else
				mStatus[3].gameObject.SetActive(false);
			
			if(equip_info.INT	>	0 )
			{
				mStatus[4].gameObject.SetActive(true);
				string	sText	=	LocalDefine.GetConcatString(DataString.Get("UI_LABEL_INT"), " + ", equip_info.INT);
				mStatus[4].text	=	sText;
			}
			else
				mStatus[4].gameObject.SetActive(false);
			
			if( equip_info.hasAdditiveByIndex(0) )
			{
				mStatus[5].gameObject.SetActive(true);
				mStatus[5].text	=	equip_info.GetAdditiveText(0);
			}
			else
				mStatus[5].gameObject.SetActive(false);
			
			if( equip_info.hasAdditiveByIndex(1) )
			{
				mStatus[6].gameObject.SetActive(true);
				mStatus[6].text	=	equip_info.GetAdditiveText(1);
			}
			else
				mStatus[6].gameObject.SetActive(false);
			
			if( equip_info.hasAdditiveByIndex(2) )
			{
				mStatus[7].gameObject.SetActive(true);
				mStatus[7].text	=	equip_info.GetAdditiveText(2);
			}
			else
				mStatus[7].gameObject.SetActive(false);

			if (equip_info.ExtraAddtiveInfoNo[0] > 0)
			{
				mStatus[8].gameObject.SetActive(true);
				mStatus[8].text = equip_info.GetExtraAdditiveText(0);
			}
			else
				mStatus[8].gameObject.SetActive(false);
			
			if (equip_info.ExtraAddtiveInfoNo[1] > 0)
			{
				mStatus[9].gameObject.SetActive(true);
				mStatus[9].text = equip_info.GetExtraAdditiveText(1);
			}
			else
				mStatus[9].gameObject.SetActive(false);

			
			// Reposition after the rows are toggled so the grid closes the gaps left by hidden
			// stats.
			mStatusGrid.Reposition();
			
			mSprGrade.spriteName	=	cEquipInfo.GetIconGrade(equip_info.form.mGrade);
			mSprGrade.MakePixelPerfect();
			
			mSprIcon.spriteName		=	equip_info.form.mIcon;
			mSprIcon.MakePixelPerfect();

            // The text is always set, e.g. '+0' without enchant, but the label is shown only when
            // the enchant is above zero.
            mEnchant.gameObject.SetActive((equip_info.getEnchant() > 0));
            mEnchant.text = LocalDefine.GetConcatString("+", equip_info.getEnchant());
            mRare.SetActive(true);
            if (SpecialType != null)
            {
                SpecialType.text = equip_info.GetSpecialTypeString();
            }
        }
		
		// Runs on both paths, so the sockets match the new item or its absence.
		updateSlotInfo();
	}
	
	/// <summary>
	/// Each normal socket starts from the equip-button layout. If the socket exists, the equip
	/// button follows bShow, and a socket holding a jewel switches to the two-button layout
	/// instead. Sockets the item lacks, and all sockets when there is no item, end with every
	/// button group hidden.
	/// </summary>
	public	void setInsertJewelButtonState(bool bShow)
	{		
		for( int i=0; i < 2; ++i )
		{
            mJewelButtonGrids[i].SetButton_Equip();

			if(mEquipInfo != null )
			{
				if( i< mEquipInfo.mSocketItemCnt )
				{
					mJewelButtonGrids[i].obj_EquipBtnRoot.SetActive(bShow);
					
					if( mEquipInfo.mSocketItemInfoNo[i]>0 )
					{
                        mJewelButtonGrids[i].SetButton_2Btn();
					}
				}
				else
				{
					mJewelButtonGrids[i].obj_EquipBtnRoot.SetActive(false);
				}
			}
			else
			{
                mJewelButtonGrids[i].obj_EquipBtnRoot.SetActive(false);
			}
		}

        SetInsertJewelButtonStateByEmperor(bShow);
	}

    /// <summary>
    /// Applies the same layout rules to index 2, keyed on nEmperorSocketCnt and entry 0 of
    /// nEmperorSocketItemInfoNo.
    /// </summary>
    private void SetInsertJewelButtonStateByEmperor(bool is_show)
    {
        mJewelButtonGrids[2].SetButton_Equip();
        if (mEquipInfo != null && mEquipInfo.nEmperorSocketCnt > 0)
        {
            mJewelButtonGrids[2].obj_EquipBtnRoot.SetActive(is_show);

            if (mEquipInfo.nEmperorSocketItemInfoNo[0] > 0)
            {
                mJewelButtonGrids[2].SetButton_2Btn();
            }
        }
        else
        {
            mJewelButtonGrids[2].obj_EquipBtnRoot.SetActive(false);
        }
    }

    /// <summary>
    /// Exactly one socket panel is visible: true shows the normal sockets, false the emperor
    /// socket.
    /// </summary>
    public void ActiveShowSlot(bool is_normal)
    {
        NormalSocketParent.SetActive(is_normal);
        EmperorSocketParent.SetActive(!is_normal);
    }
	
	#region class
	/// <summary>
	/// Three mutually exclusive button groups per socket; each SetButton method activates one group
	/// and hides the other two.
	/// </summary>
	[System.Serializable]
	public class ButtonsRoot
	{
		public	GameObject	obj_2BtnRoot;
		public	GameObject	obj_EquipBtnRoot;
		public	GameObject	obj_DischangeRoot;

        public void SetButton_2Btn()
        {
            obj_2BtnRoot.SetActive(true);
            obj_EquipBtnRoot.SetActive(false);
            obj_DischangeRoot.SetActive(false);
        }
        public void SetButton_Equip()
        {
            obj_2BtnRoot.SetActive(false);
            obj_EquipBtnRoot.SetActive(true);
            obj_DischangeRoot.SetActive(false);
        }
        public void SetButton_Discharge()
        {
            obj_2BtnRoot.SetActive(false);
            obj_EquipBtnRoot.SetActive(false);
            obj_DischangeRoot.SetActive(true);
        }
	}
	
	#endregion class
}

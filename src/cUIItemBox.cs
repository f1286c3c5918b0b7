/*
 * One battle item slot. SetItem reads the item's icon and tooltip text from the item table, and
 * reads the user's held count. A button press uses the held item through the battle controller, a
 * long touch shows the tooltip, and releasing the press hides it. ItemManager is assigned by
 * cUIItemManager in its Awake.
 */
using UnityEngine;

public class cUIItemBox : MonoBehaviour
{
	public cUIItemManager	ItemManager;
	public UIImageButton	Button;
	
	public GameObject		ItemToolTip;
	public UILabel			ItemToolTipLabel;

	public UILabel			ItemCount;
	
	private int				mItemInfoNo;
	public int				ItemInfoNo
	{
		get
		{
			return this.mItemInfoNo;
		}
	}

	private void Awake()
	{
		this.ItemToolTip.SetActive(false);
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	public void SetItem(int itemInfoNo)
	{
		this.mItemInfoNo = itemInfoNo;
		
		// Fills the tooltip text by replacing the <>NAME<> and <>DESC<> tokens. The tooltip stays
		// hidden until a long touch.
		DataFormItem data = GameData.Instance.mItems.Get(this.mItemInfoNo);
	
		string defaultImage = data.icon;
		this.Button.SetImage(defaultImage, defaultImage, defaultImage, defaultImage);
		
		this.ItemToolTip.SetActive(false);
		this.ItemToolTipLabel.text = DataString.Get("UI_ITEM_TOOLTIP", "<>NAME<>", data.name, "<>DESC<>", data.GetItemDesc(1));

		// 아이템 갯수 표시
		cItemInfo item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(this.mItemInfoNo);
		// When the user has no record of this item, the slot still shows and reads 0.
		if( item == null )
		{
			this.SetCount(0);
		}
		else
		{
			this.SetCount(item.mCount);
		}
	}
	
	public void SetCount( int count )
	{
		this.ItemCount.text = count.ToString();
	}
	
	
	private void OnItemButton()
	{
		cItemInfo item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(this.mItemInfoNo);
		
		// The press is ignored when the user holds no record of this item.
		if( item == null )
		{
			return;
		}
		
		this.ItemManager.BattleUI.View.BattleController.UseItem(item);
	}
	
	private void OnLongTouch(GameObject obj)
	{
		this.ShowToolTip(true);
	}
	
	private void OnPress(bool press)
	{
		// Only the release hides the tooltip; the press itself does nothing, leaving the long
		// touch to show it.
		if ( press == false )
		{
			this.ShowToolTip(false);
		}
	}
	
	public void ShowToolTip(bool isShow)
	{
		this.ItemToolTip.SetActive(isShow);
	}
}

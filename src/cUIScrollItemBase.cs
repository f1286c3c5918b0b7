
/// <summary>
/// Overridable base item cell. SetData stores the cItemInfo and calls BuildUI, which fills the
/// icon, name and count. Subclasses can replace either step.
/// </summary>
public class cUIScrollItemBase : cUIScrollListBase
{
	public UISprite BG;
	public UISprite Icon;
	public UILabel Name;	
	public UILabel Count;
	
	protected cItemInfo mItemInfo								= null;
	public cItemInfo ItemInfo									{ get { return mItemInfo; } }
	
	public virtual void SetData(cItemInfo item_info)
	{	
		mItemInfo	= item_info;
		BuildUI();
	}
	
	protected virtual void BuildUI()
	{
		Icon.spriteName		= mItemInfo.mForm.icon;
		Name.text			= mItemInfo.mForm.name;
		Count.text			= mItemInfo.mCount.ToString();
	}
}

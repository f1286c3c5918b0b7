/*
 * Keeps one chosen attribute type and shows it through a set of item widgets that observe a
 * subject. On start each entry in AttributeChangeTypeItem is attached as an observer and given a
 * touch callback, and then WATER is chosen so every item gets its first highlight. Touching an
 * item calls back into SetAttributeChangeType, which stores the type and notifies all attached
 * items. Closing the popup detaches the items again.
 */
using UnityEngine;

public class cUIAttributeChange : PopupBase
{

	/// <summary>
	/// Values start at 1, so WOOD is 2, FIRE is 3 and NONE is 4.
	/// </summary>
	public enum AttributeChangeType
	{
        WATER = 1,
        WOOD,
        FIRE,
        NONE,
	}

	public delegate void PlunderSearchChangeDelegate();
	
	public cUIAttributeChangeTypeItem[] AttributeChangeTypeItem;

	cSubject mNotifier = new cSubject();

	AttributeChangeType mAttributeChangeType;
	
	public PlunderSearchChangeDelegate AfterPaidSearchCallback;

	public void AddObserver(IObserver observer)
	{
		mNotifier.Attach(observer);
	}
	public void RemoveObserver(IObserver observer)
	{
		mNotifier.Deatch(observer);
	}
	public void NotifyObserver(cSubjectParam param)
	{
		mNotifier.Notify(param);
	}
	public void ClearObserver()
    {
        mNotifier.Clear();	
    }

	public void SetAttributeChangeType(AttributeChangeType attribute_change_type)
	{
        mAttributeChangeType = attribute_change_type;
        NotifyObserver(new cAttributeChangeTypeParam(attribute_change_type));
	}

    void Start()
	{
		SetAttributeChangeTypeItem();

		SetAttributeChangeType(AttributeChangeType.WATER);
	}

	void SetAttributeChangeTypeItem()
	{
        for(int i=0; i<AttributeChangeTypeItem.Length; i++)
        {
            AddObserver(AttributeChangeTypeItem[i]);
            AttributeChangeTypeItem[i].TouchItemCallback = TouchItemCallback;
        }
	}

	void TouchItemCallback(AttributeChangeType attribute_change_type)
	{
		SetAttributeChangeType(attribute_change_type);
	}
	
	public override void ClosePopup( )
	{
    	base.ClosePopup();

	    for(int i=0; i<AttributeChangeTypeItem.Length; i++)
        {
            RemoveObserver(AttributeChangeTypeItem[i]);
        }
	}
    
}

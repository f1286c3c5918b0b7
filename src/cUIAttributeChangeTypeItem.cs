/*
 * One selectable attribute button: it shows its Select marker only when a notification carries its
 * own type, and it reports that type back through TouchItemCallback when touched.
 */
using UnityEngine;

public class cUIAttributeChangeTypeItem : MonoBehaviour, IObserver
{
	public delegate void AttributeChangeTypeItemDelegate(cUIAttributeChange.AttributeChangeType attribute_change_type);

	public AttributeChangeTypeItemDelegate TouchItemCallback;
    
	public cUIAttributeChange.AttributeChangeType AttirbuteChangeType;
	
	public GameObject Select;
    
    public void UpdateSubject(cSubjectParam param)
    {
        // Any other parameter kind is ignored.
        if (param is cAttributeChangeTypeParam)
        {
            UpdateSelectUI(param as cAttributeChangeTypeParam);
        }
    }
    
    private void UpdateSelectUI(cAttributeChangeTypeParam param)
    {
        Select.SetActive(param.AttributeChangeType == AttirbuteChangeType);
    }

    private void OnTouchItem()
    {
		// The callback is assigned by the owner when it registers this item, so a touch before
		// that does nothing.
		if (TouchItemCallback != null)
        {
            TouchItemCallback(AttirbuteChangeType);
        }
    }
}

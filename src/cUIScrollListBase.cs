// Base of the scroll-list rows (hero, item, reward, friend ... list items).
using UnityEngine;

public class cUIScrollListBase : MonoBehaviour
{
	/// <summary>
	/// The UIDraggablePanel2 node this row is shown in. A row that no panel holds right now
	/// gets a node of index -1 (not bound to any entry).
	/// </summary>
	public UIListItem ListItem
	{
		get
		{
			UIDraggablePanel2 panel = NGUITools.FindInParents<UIDraggablePanel2>(gameObject);
			if (panel != null)
			{
				for (ListItemBase node = panel.Head; node != null; node = node.Next)
				{
					UIListItem item = node as UIListItem;
					if (item != null && item.Target == gameObject)
						return item;
				}
			}
			UIListItem unbound = new UIListItem();
			unbound.Target = gameObject;
			return unbound;
		}
	}
}

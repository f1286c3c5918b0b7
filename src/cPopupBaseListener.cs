/*
 * Abstract popup whose subclasses must handle popupBaseClick with the clicked list item.
 */
using UnityEngine;

public abstract class cPopupBaseListener : PopupBase
{
	public abstract void popupBaseClick(cUIScrollListBase item);
}

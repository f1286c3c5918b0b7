/*
 * Forwards a click to the selector with this item's configured chat type.
 */
using UnityEngine;

public class cUIChatTypeSelectorItem : MonoBehaviour
{
	public cUIChatTypeSelector ChatTypeSelector;

	public cChatManager.EChatType ChatType;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnSelectChatType()
	{
		this.ChatTypeSelector.SelectChatType(this.ChatType);
	}
}

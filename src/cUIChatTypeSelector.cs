/*
 * Passes the chosen chat type to cUINormalChat and hides this selector. Choosing guild chat is
 * refused while the user's guild number is zero or below.
 */
using UnityEngine;

public class cUIChatTypeSelector : MonoBehaviour
{
	public cUINormalChat NormalChat;

	public cUIChatTypeSelectorItem[] ChatType;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SelectChatType(cChatManager.EChatType chat_type)
	{
		if (chat_type == cChatManager.EChatType.GUILD && GlobalData.Instance.UserInfo.mGuildNo <= 0)
		{
			return;
		}
		this.NormalChat.SetCurrentChatType(chat_type);
		base.gameObject.SetActive(false);
	}
}

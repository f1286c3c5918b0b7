/*
 * Drives one chat-type row. A toggle reports to the owning cUINormalChat whether this type is
 * shown and refreshes its list. A three-state connection indicator switches its children so that
 * exactly one of connected, connecting or failed is visible.
 */
using UnityEngine;

public class cUIChatFilter : MonoBehaviour
{
	public cChatManager.EChatType ChatType;

	public UIToggle ChatFilterToggle;

	public GameObject Success;

	public GameObject ConnectButton;

	public GameObject Connecting;

	private cUINormalChat mNormalChat;

	public void SetData(cUINormalChat normal_chat)
	{
		this.mNormalChat = normal_chat;
		// Each row starts with its type enabled.
		this.ChatFilterToggle.value = true;
	}

	private void OnConnect()
	{
		// The connecting state is shown before the request, so the button cannot be pressed twice
		// while waiting.
		this.ShowConnecting();
		cChatManager.Instance.ConnectChannel(this.ChatType);
	}

	public void ShowConnected()
	{
		this.Success.SetActive(true);
		this.ConnectButton.SetActive(false);
		this.Connecting.SetActive(false);
	}

	public void ShowConnectFailed()
	{
		this.Success.SetActive(false);
		this.ConnectButton.SetActive(true);
		this.Connecting.SetActive(false);
	}

	public void ShowConnecting()
	{
		this.Success.SetActive(false);
		this.ConnectButton.SetActive(false);
		this.Connecting.SetActive(true);
	}

	public void ConnectChannel(cChatChannelConnectParam.EConnectState connect_state)
	{
		switch (connect_state)
		{
		case cChatChannelConnectParam.EConnectState.NotConnect:
			this.ShowConnectFailed();
			break;
		case cChatChannelConnectParam.EConnectState.Connecting:
			this.ShowConnecting();
			break;
		case cChatChannelConnectParam.EConnectState.Connected:
			this.ShowConnected();
			break;
		}
	}

	public void OnFilterToggle()
	{
		UIToggle current = UIToggle.current;
		// Toggle events that arrive before SetData are ignored.
		if (this.mNormalChat == null)
		{
			return;
		}
		this.mNormalChat.SetChatTypeNotifyToggle(this.ChatType, current.value);
		this.mNormalChat.UpdateChatList();
	}
}

/*
 * Common base for chat views: visibility follows the GameObject's active state, and subclasses
 * supply Init and SetChatData to receive chat lines for each type.
 */
using UnityEngine;

public abstract class cUIChatBase : MonoBehaviour
{
	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public bool IsShowChat()
	{
		return base.gameObject.activeInHierarchy;
	}

	public virtual void ShowChat(bool tf)
	{
		base.gameObject.SetActive(tf);
	}

	public abstract void Init();

	public abstract void SetChatData(cChatManager.EChatType type, cChattingLineInfoBase[] line_info);
}

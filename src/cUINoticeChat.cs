/*
 * Shows notice chat lines one at a time on a banner, each for four seconds. SetChatData queues
 * only the newest line of every batch it is given. Update checks a real-time deadline and,
 * whenever it passes, either shows the next queued line or hides the banner when the queue is
 * empty, a scene change is under way, or the title scene is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUINoticeChat : cUIChatBase
{
	public GameObject	NoticePanret;
	public UILabel		NoticeText;
	
	
	// 4초간 표시
	private float _dNOTICE_CHAT_MESSAGE_SHOWTIME = 4;
	private float mLastUpdateTime = 0;
	
	private Queue<cChattingLineInfoBase> mNoticeChatQueue = new Queue<cChattingLineInfoBase>();
	
	
	
	public override void Start () 
	{
		base.Start();
		
		// Starting at 0 makes the first Update show a queued line at once.
		mLastUpdateTime = 0;
	}
	
	public override void Update ()
	{
		base.Update();

		float now = TimeHelper.realtimeSinceStartup;
		if (mLastUpdateTime < TimeHelper.realtimeSinceStartup)
		{
			// The next check is four seconds away whether or not a line was shown, so three queued
			// notices take about twelve seconds.
			mLastUpdateTime = now + _dNOTICE_CHAT_MESSAGE_SHOWTIME;
			
			ShowNoticeChat();
		}
	}
	
	public override void Init()
	{
		
	}
	
	public override void SetChatData(cChatManager.EChatType type, 
		cChattingLineInfoBase[] line_info)
	{
		if (line_info == null || line_info.Length == 0) return;
		
		// The type argument is ignored, and only the last element of each array is queued.
		mNoticeChatQueue.Enqueue(line_info[line_info.Length - 1]);
	}
	
	private void ShowNoticeChat()
	{
		// In these cases the banner hides but the queue is kept, so waiting lines appear later.
		if (mNoticeChatQueue.Count <= 0
			|| SceneChanger.IsChangeScene
			|| SceneChanger.CurrentScene == "Title_New") {
			NoticePanret.SetActive(false);
			return;
		}
		
		NoticePanret.SetActive(true);
		
		cChattingLineInfoBase info = mNoticeChatQueue.Dequeue();
		NoticeText.text = info.msg;
	}
}

/*
 * Popup that shows a title and a block of text set through setData. Start holds a screen lock
 * without an image until LocalDefine.WaitFrameDrop fires, then unlocks and calls CreateFinished.
 */
using UnityEngine;


public class cTermsDetail : PopupBase
{
	public UILabel mLblTitle;
	public UILabel mLblDesc;

	public override void Awake()
	{
		base.Awake();
		mbUseAlpha = false;
	}
	
	public override void Start()
	{
		base.Start ();
		ScreenLock.Instance.LockWithoutImg();
		
		LocalDefine.WaitFrameDrop(()=>{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}
	public override void Update()
	{
		base.Update ();    
	}
	public void setData(string title, string txt)
	{
		mLblTitle.text = title;
		mLblDesc.text = txt;
	}
	public void doClose()
	{
		ClosePopup();
	}
}

/*
 * Creates a Patcher on a new GameObject at Start and, each frame, maps its mState to a localized
 * status label. Once the state is COMPLETE and a static OnComplete callback is set, it destroys
 * the patcher and itself and invokes the callback exactly once.
 */
using UnityEngine;

public class PatchManager : MonoBehaviour
{
	public UILabel mText;
	public Patcher mPatcher;
	
	
	public delegate void PatchCompleteDelegate();
	public static PatchCompleteDelegate OnComplete = null;
	
	void ReleaseReference()
	{
		mText = null;
		mPatcher = null;
		
	}
	
	void OnDestroy()
	{
		ReleaseReference();
	}
	
	void Start()
	{
		Init();
	}
	
	public void Init()
	{
		GameObject obj = new GameObject();
		mPatcher = obj.AddComponent<Patcher>();
		mPatcher.StartPatch();
		
		mText.gameObject.SetActive(true);
	}
	
	void Update()
	{
		if (mPatcher == null)
		{
			return;
		}
		
		// States with no case, such as START or most error states, leave the label as it was.
		switch (mPatcher.mState)
		{
		case Patcher.PatchState.AUTH:
		case Patcher.PatchState.CHECK_HACK:
			mText.text = DataString.Get("UI_TEXT_PREPARE_AUTH");
			break;
		case Patcher.PatchState.STOP:
		case Patcher.PatchState.TARGET_INFO:
			mText.text = DataString.Get("UI_TEXT_PREPARE_TARGET");
			break;
		case Patcher.PatchState.SERVER_CHECK:
			mText.text = DataString.Get("UI_TEXT_PREPARE_SERVER_CHECK");
			break;
		case Patcher.PatchState.CHECK:
			mText.text = DataString.Get("UI_TEXT_UPDATE_CHECK");
			break;
		case Patcher.PatchState.CHECK_ERROR:
			mText.text = DataString.Get("UI_TEXT_UPDATE_CHECK_ERROR");
			break;
		case Patcher.PatchState.COMPLETE:
			// With no callback registered yet, COMPLETE is rechecked every frame until one is set.
			if( OnComplete != null )
			{
				Destroy(mPatcher.gameObject);
				mPatcher = null;
				
				Destroy(gameObject);
						
				// OnComplete is cleared before the call, so a callback that registers a new
				// handler keeps it.
				PatchCompleteDelegate oldDele = OnComplete;
				OnComplete = null;
				oldDele();	// mPatcher를 null로 셋트하고 삭제 하기때문에. 이벤트가 들어가면 삭제 처리가 안된다.
				
			}
			break;
		}
	}
}

/*
 * Shows a skip button over the fader camera during the intro and runs a stored callback once when
 * it is pressed. Callers store the callback and an optional confirmation text through the static
 * helpers. With no text, doSkip closes at once. Otherwise a yes/no popup runs the same steps on
 * OK. The instance is found by name or built from a popup prefab under the fader camera, and Close
 * destroys it and clears the reference.
 */
using UnityEngine;
using System.Collections;

//intro에서 각 event/sequence에 넘어가기 위한 버튼 처리
public class cUISkipEvent : MonoBehaviour {
	private static cUISkipEvent gInstance;

	public delegate void SkipEventDelegate();
	SkipEventDelegate OnSkipEventCallback;

	public GameObject SkipButton;


	public static cUISkipEvent Instance
	{
		get 
		{
			if( gInstance == null ) 
			{
				string name = "UISkipEvent";
				GameObject go = GameObject.Find(name);
				
				if( go == null ) 
				{
					go = NGUITools.AddChild(cFader.Instance.Camera.gameObject,LocalDefine.GetPopupPrefab("UISkipEvent"));
				}
				gInstance = go.GetComponent<cUISkipEvent>();
			}
			return gInstance;
		}
	}

	public static bool SkipEventCallback(string ask_text, SkipEventDelegate callback)
	{
		// Returns false without touching anything only when both arguments are null and an
		// instance already exists; otherwise it creates the instance if needed and replaces any
		// earlier text and callback.
		if( ask_text == null && callback == null && gInstance != null ) {
			return false;
		}
		
		return Instance.SetSkipEventCallback (ask_text, callback);
	}

	public static bool SkipEventCallback2(string ask_text, SkipEventDelegate callback)
	{
		// Also clears UIButtonMessage.IgnoreAllEvent, so button input is accepted again before the
		// callback is stored.
		UIButtonMessage.IgnoreAllEvent = false;
		
		return Instance.SetSkipEventCallback (ask_text, callback);	
	}
	
	public static void ShowSkipButton(bool tf)
	{
		if( gInstance == null ) {
			return;
		}

		gInstance.SkipButton.SetActive(tf);
	}

	public static void ShowSkipButtonDelay(float time)
	{
		if( gInstance == null ) {
			return;
		}

		gInstance.showSkipButtonDelay (time);
	}

	public static void Close()
	{
		if( gInstance == null ) {
			return;
		}

		GameObject.Destroy(gInstance.gameObject);
		gInstance = null;
	}


	public bool SetSkipEventCallback(string ask_text, SkipEventDelegate callback)
	{
		mAskText = ask_text;
		OnSkipEventCallback = callback;
		
		return true;
	}

	public void showSkipButtonDelay(float time)
	{
		StartCoroutine (ieShowSkipButtonDelay (time));
	}

	IEnumerator ieShowSkipButtonDelay(float time)
	{
		// Hides the button first, so it stays hidden for the whole delay even if it was shown.
		ShowSkipButton(false);

		yield return new WaitForSeconds(time);

		ShowSkipButton(true);
	}


	string mAskText;
	void doSkip()
	{
		if(string.IsNullOrEmpty(mAskText))
		{
			Close();
			cFader.FadeIn (false);
			// The callback is taken and cleared before it runs, so a repeated skip cannot fire it
			// twice.
			SkipEventDelegate callback = OnSkipEventCallback;
			OnSkipEventCallback = null;
			
			if( callback != null ) {
				callback();
			}
		}
		else
		{
			Popup popup = Popup.Show(DataString.Get("MESSAGE"), mAskText, Popup.Type.YESNO
				, 0.0f, cFader.Instance.Camera, null, null);	
			
			NGUITools.SetLayer ( popup.gameObject, cFader.Instance.gameObject.layer);
			popup.MakeDarkBG(0.0f);
			
			popup.clickOk = delegate()
			{
				Close();
				cFader.FadeIn (false);

				SkipEventDelegate callback = OnSkipEventCallback;
				OnSkipEventCallback = null;
				if( callback != null ) {
					callback();
				}
			};	
		}
	}
}

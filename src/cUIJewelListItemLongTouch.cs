/*
 * Repeats the jewel row's tap action while a long touch is held, firing faster each time. A drag
 * stops the repeats until release.
 */
using UnityEngine;

public class cUIJewelListItemLongTouch : MonoBehaviour {

	public cUIJewelListItem mUImain;
	public cUISellCheckJewelListItem mSellCheckUImain;

	float mfCheckTime = 0f;
	bool mbTouch = false;
	bool mIsDrag = false;
	int mFactor = 1;

	void Update()
	{	

		if(mIsDrag == true)
			return;

		if(mbTouch == true)
		{
			if(mfCheckTime < 100f)
			{
				// mFactor squared is added each frame. After the first fire at factor 2 it takes
				// 25 frames to reach 100; at factor 3 it takes twelve.
				mfCheckTime += mFactor * mFactor;
			}
			else
			{
				if(mUImain  !=  null)
				{
					mUImain.doChoiceItem();
				}
				else if(mSellCheckUImain != null)
				{
					mSellCheckUImain.doChoiceItem();
				}
				
				mfCheckTime = 0f;
				mFactor ++;
			}
		}
	}

	void OnLongTouch(GameObject obj)
	{
		mFactor = 1;
		// Starting at 100 makes the next Update fire at once.
		mfCheckTime = 100f;
		mbTouch = true;
		
	}

	void OnDrag()
	{
		mIsDrag = true;
	}

	void OnPress(bool isPressed)
	{
		if(isPressed == false)
		{
			mbTouch = false;
			mIsDrag = false;
		}
	}
}

/*
 * Popup that stores the tNewLandInfo given to SetData and passes that same object to
 * OnSelectRegisterCallback when OnRegister runs.
 */
using UnityEngine;

public class cUITemporaryNewLandInfo : PopupBase 
{
    public delegate void TemporaryNewLandDelegate(tNewLandInfo data);
    public TemporaryNewLandDelegate OnSelectRegisterCallback;
	public UISprite LandIcon;
	public UILabel LandName;
    public cUILandResource[] Resources;
    tNewLandInfo mLandInfo;

    public void SetData(tNewLandInfo temporary_land_info)
    {
        mLandInfo = temporary_land_info; 
        BuildUI();
    }
    void BuildUI()
    {
    }

    void OnRegister()
    {
        // With no subscriber, registering does nothing; if SetData was never called, subscribers
        // receive a null mLandInfo.
        if(OnSelectRegisterCallback != null)
        {
            OnSelectRegisterCallback(mLandInfo);
        }
    }
}

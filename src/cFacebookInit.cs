using UnityEngine;

public class cFacebookInit : MonoBehaviour
{

	void Awake()
	{
#if FEATURE_FACEBOOK
		if(!FB.IsInitialized)
			FB.Init();
		else
			FB.ActivateApp();
#endif
	}
	
	
}

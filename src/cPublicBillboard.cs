using UnityEngine;

public class cPublicBillboard : MonoBehaviour {

	private cBattleView mView;
	// Use this for initialization
	void Start () {
		// Cached but never read; rotation comes from the static current camera.
		mView = cBattleView.ViewInstance;	
	}
	
	// Update is called once per frame
	void Update () {
		if( cBattleView.CurrentCamera == null )
		{
			return;
		}
		else
		{
			this.transform.rotation = cBattleView.CurrentCamera.transform.rotation;
		}
	}
}

/*
 * Activates the assigned plunder lobby on wake and forwards back presses to it.
 */
using UnityEngine;

public class cNewLandLobbyRoot : MonoBehaviour {

	public cUIPlunderLobby		PlunderLobby;

	void Awake () {
		if( PlunderLobby != null ) PlunderLobby.gameObject.SetActive( true );
	}

	void doBack() {
		if(PlunderLobby != null) PlunderLobby.doBack();
	}
}

/*
 * Popup that fills one slot of a balance-test team with a new hero built from the number typed
 * into HeroInfoNoInput. SetData must run first to choose the team and slot.
 */
using UnityEngine;

public class cBalanceTestHeroCreateUI : MonoBehaviour {
	public cBalanceTestLobby Lobby;
	public UIInput HeroInfoNoInput;

	private cBalanceTestLobby.cBalanceTestTeam mTeam;
	private int mIndex;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetData(cBalanceTestLobby.cBalanceTestTeam team, int index) {
		mTeam = team;
		mIndex = index;
	}
	public void OnCloseButton() {
		gameObject.SetActive (false);
	} 
	public void OnCreateButton() {
		// int.Parse throws on non-numeric text before the assignment, so the slot stays unchanged
		// and the popup stays open.
		mTeam.HeroList [mIndex] = new cHeroInfo (-1, cDataUtil.GetDataFormHero (int.Parse(HeroInfoNoInput.value)));
		if (mTeam.LeaderHero == null) {
			mTeam.LeaderHero = mTeam.HeroList [mIndex];
		}
		Lobby.UpdateUI ();
		OnCloseButton ();
	}
}

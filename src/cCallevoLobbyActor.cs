/*
 * Touch target for one spot in a lobby: Init binds it to either a lobby or a friend-visit lobby,
 * together with a position and a stone position, and NGUI click and drag events go to that owner,
 * with the plain lobby taking precedence if both are set.
 */
using UnityEngine;

public class cCallevoLobbyActor :MonoBehaviour {

    public cLobby Lobby;
    public  cLobbyVisitFriend   mLobbyVisitFriend ;
    public int Pos;
    public int StonePos;

    bool mbDrag;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void Init(cLobby lobby, int pos, int _stonePos) {
		Lobby = lobby;
		Pos = pos;
		StonePos = _stonePos;
    }

    public void Init(cLobbyVisitFriend lobby, int pos, int _stonePos)
    {
        mLobbyVisitFriend = lobby;
        Pos = pos;
        StonePos = _stonePos;
    }

	void OnClick() {
		if (Lobby != null) {
			Lobby.Move(Pos);
		}
        else if( mLobbyVisitFriend != null )
        {
            mLobbyVisitFriend.Move(Pos);
        }
	}

	void OnPress(bool pressed) {
		if (pressed)
			mbDrag = false;
	}

	void OnDrag(Vector2 delta) {
		mbDrag = true;
		if (Lobby != null) {
			Lobby.OnDrag(Pos, delta, StonePos );
		}
        else if( mLobbyVisitFriend != null )
        {
            mLobbyVisitFriend.OnDrag(Pos, delta, StonePos );
        }
	}

	void OnLongTouch( GameObject obj ) {
		// A long touch is dropped if any drag happened since the last press; only the plain lobby
		// receives long touches.
		if (mbDrag)
			return;

		if( Lobby != null )    Lobby.OnLongTouch(Pos);
	}
}

/*
 * Runs speech bubbles over heroes in the lobby and in battle as a state machine advanced by Update
 * each frame. Lobby lines come from the iePlayLobby coroutine, battle lines from the battle event
 * calls, and a plunder message is pinned over the first actor. Every line passes through
 * mQueueMalData and is shown one at a time by makeCurMalData. The PLAY, WAIT and TERM states time
 * showing, gaps and rests from three constants read in init, and UpdatePlay projects the speaker's
 * head onto the UI camera. startLobby, initBattle or SetPlunderMessage must run first, since they
 * choose the bubble object and the cameras that init and Update use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cMalManager : MonoBehaviour {

	/// <summary>
	/// One queued line: the speaker, the transform the bubble follows, the text, and the event
	/// kind. The type constants also pick the column read in getMonologueMalTableInfoNoTalk;
	/// _dTYPE_PLUNDER has no column there.
	/// </summary>
	public class cMalData {
		public const int _dTYPE_LOBBY		= 0;
		public const int _dTYPE_ATTACK		= 1;
		public const int _dTYPE_DAMAGE		= 2;
		public const int _dTYPE_EVASION		= 3;
		public const int _dTYPE_DIE			= 4;
		public const int _dTYPE_PLUNDER		= 5;

		public cActor		actor;
		public Transform	transform;
		public string		text;
		public int			type;
	}

	/// <summary>
	/// STOP hides the bubble, START waits before the first lobby line, PLAY shows the current line,
	/// WAIT pauses between queued lines, TERM rests before the next round, and PLUNDER repositions
	/// the plunder message each frame.
	/// </summary>
	public const int _dSTATE_STOP		= 0;
	public const int _dSTATE_START		= 1;
	public const int _dSTATE_PLAY		= 2;
	public const int _dSTATE_WAIT		= 3;
	public const int _dSTATE_TERM		= 4;
	public const int _dSTATE_PLUNDER	= 5;

	private	List<cActor>				mActors;
	/// <summary>
	/// Maps hero_no to that hero's head bone transform; it is rebuilt by updateHeros.
	/// </summary>
	private	Dictionary<int, Transform>	mActorDic;
	private	Camera						mHeroCamera;
	private	Camera						mUICamera;

	private	cSpeechBubble				mSpeechBubble;
	private	GameObject					mSpeechBubbleLobbyObject;
	private	GameObject					mSpeechBubbleBattleObject;
	/// <summary>
	/// Points at whichever of the lobby or battle bubble objects is current; IsShow, init and
	/// Update toggle it.
	/// </summary>
	private GameObject					mSpeechBubbleObject;
	
	private	int							mState;
	private	float						mIntervalTime;
	private	float						mTalkTime;
	private	float						mTerm;
	/// <summary>
	/// mTime marks when the current state began, and mWaitTime is how long START, WAIT or TERM
	/// lasts before moving on.
	/// </summary>
	private	float						mTime;
	private	float						mWaitTime;
	private	bool						mbAuto;
	private	bool						mbBattle;
	/// <summary>
	/// True while a lobby coroutine is pending, so UpdateStart and UpdateTerm do not start a second
	/// one.
	/// </summary>
	private	bool						mbLoadPlay;

	private	string						mPlunderMessage;

	Queue<cMalData>						mQueueMalData  = new Queue<cMalData>();
	cMalData							mCurMalData;

	List<DataFormMalTable>				mMalTableList;

	static cMalManager					_instance;

	private cMalManager() {}

	public	List<cActor> Heros { get { return mActors; } }

	private bool isShow = true;
	/// <summary>
	/// The setter needs mSpeechBubbleObject to be assigned already, so it can only be used after a
	/// start call.
	/// </summary>
	public bool IsShow{ get{ return isShow; } set{ isShow = value; mSpeechBubbleObject.SetActive( isShow ); } }

	/// <summary>
	/// Reuses a scene object named "MalManager" if one exists; otherwise it creates that object and
	/// adds this component.
	/// </summary>
	public	static	cMalManager	Instance {
		get {
			if( _instance == null ) {
				GameObject go = GameObject.Find( "MalManager" );
				if( go == null ) {
					go = new GameObject( "MalManager" );
					_instance = go.AddComponent< cMalManager >();
				}else{
					_instance = go.GetComponent< cMalManager >();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Needs mSpeechBubbleObject and mUICamera set, which is why every caller assigns them before
	/// calling init.
	/// </summary>
	public	void	init() {
		NGUITools.SetLayer( mSpeechBubbleObject, mUICamera.gameObject.layer );

		// The constants are in milliseconds; for example, a value of 3000 becomes 3 seconds, and a
		// missing key gives 0.
		mIntervalTime	= GameData.Instance.mConstant.GetData( "mal_interval_time",	0 ) / 1000f;
		mTalkTime		= GameData.Instance.mConstant.GetData( "mal_talk_time",		0 ) / 1000f;
		mTerm			= GameData.Instance.mConstant.GetData( "mal_term",			0 ) / 1000f;
		
		if( mMalTableList == null ) {
			mMalTableList = GameData.Instance.mMalTable.toList;
		}

		mState			= _dSTATE_STOP;
		// Any lines still queued from a previous scene are discarded.
		mQueueMalData	= new Queue<cMalData>();
	}
	
	public	void	stop() {
		mState			= _dSTATE_STOP;
		mbAuto			= false;
		mQueueMalData	= new Queue<cMalData>();
	}

	/// <summary>
	/// Enters TERM from now while keeping the current mWaitTime, so the lobby round restarts after
	/// that rest.
	/// </summary>
	public void waitLobby()
	{
		mTime			= Time.time;
		mState			= _dSTATE_TERM;
		mQueueMalData.Clear();
	}
	
	public	void	initBattle( Camera hero_camera ) {
		mHeroCamera = hero_camera;
		mUICamera	= cBattleView.ViewInstance.BattleUI.HudUICamera;

		if( mSpeechBubbleBattleObject == null ) {
			GameObject go = LocalDefine.GetPopupPrefab( "speech_bubble_battle" );
			mSpeechBubbleBattleObject		= GameObject.Instantiate( go ) as GameObject;
			mSpeechBubbleBattleObject.transform.localScale = new Vector3( 0.00277777778f, 0.00277777778f, 0.00277777778f );
			mSpeechBubbleBattleObject.transform.localPosition = Vector3.zero;
		}
		// The battle bubble is created once and reused; it stays hidden until UpdatePlay shows it.
		mSpeechBubble					= mSpeechBubbleBattleObject.GetComponent< cSpeechBubble >();
		mSpeechBubbleBattleObject.SetActive( false );
		// 로비 말풍선은 안보이게...
		if( mSpeechBubbleLobbyObject != null ) {
			mSpeechBubbleLobbyObject.SetActive( false );
		}
		mSpeechBubbleObject = mSpeechBubbleBattleObject;

		// In battle, UpdatePlay re-reads both cameras each frame, and UpdateTerm stops instead of
		// starting a lobby round.
		mbBattle		= true;

		init();
	}
	
	/// <summary>
	/// Battle lines use the head bone when it exists and fall back to the actor's FreezeBottom
	/// transform.
	/// </summary>
	void	makeBattleCurMalData( cActor actor, int type ) 
	{
		if( actor == null ) 
		{
			return;
		}

		cMalData curMalData	= new cMalData();

		curMalData.actor	= actor;
		Transform trans		= LocalDefine.FindChildWithName( actor.transform, "Bip01 HeadNub" );

		if( trans == null )
		{
			curMalData.transform = actor.FreezeBottom;
		}
		else
		{
			curMalData.transform = trans;
		}
		curMalData.text		= getMonologueMalTableInfoNoTalk( actor.HeroInfo, type );
		curMalData.type		= type;

		if( mQueueMalData == null ) 
		{
			mQueueMalData = new Queue<cMalData>();
		}
		// Enqueue followed by an immediate dequeue keeps the queue length unchanged, so starting
		// from the empty queue left by init, the line shown is this event's line.
		mQueueMalData.Enqueue( curMalData );

		makeCurMalData();

		// Restarting PLAY here lets a new battle event interrupt the line currently on screen.
		mState				= _dSTATE_PLAY;
		mTime				= Time.time;
		mbLoadPlay			= false;
	}

	public	void	battleAttack( cActor actor ) {
		// No bubbles are produced during simulated battles.
		if( GlobalData.Instance.IsSimulateBattle ) {
			return;
		}

		makeBattleCurMalData( actor, cMalData._dTYPE_ATTACK );
	}

	public	void	battleDamage( cActor actor ) {
		if( GlobalData.Instance.IsSimulateBattle ) {
			return;
		}
		makeBattleCurMalData( actor, cMalData._dTYPE_DAMAGE );
	}

	public	void	battleDie( cActor actor ) {
		if( GlobalData.Instance.IsSimulateBattle ) {
			return;
		}
		makeBattleCurMalData( actor, cMalData._dTYPE_DIE);
	}

	public	void	battleEva( cActor actor ) {
		if( GlobalData.Instance.IsSimulateBattle ) {
			return;
		}
		makeBattleCurMalData( actor, cMalData._dTYPE_EVASION );
	}

	public	void	SetPlunderMessage( Camera hero_camera, Camera ui_camera, List< cActor > actors, string _message ) {
		mHeroCamera 		= hero_camera;
		mUICamera			= ui_camera;
		mPlunderMessage 	= _message;
	
		if( mSpeechBubbleLobbyObject == null ) {
			GameObject go	= LocalDefine.GetPopupPrefab( "speech_bubble_lobby" );
			if( go == null ) {
				return;
			}
			// The lobby bubble is created once, as a child of the UI camera.
			mSpeechBubbleLobbyObject = NGUITools.AddChild( mUICamera.gameObject, go );
		}
		mSpeechBubble					= mSpeechBubbleLobbyObject.GetComponent< cSpeechBubble >();
		mSpeechBubbleLobbyObject.SetActive( true );
		// 전투 말풍선은 안보이게...
		if( mSpeechBubbleBattleObject != null ) {
			mSpeechBubbleBattleObject.SetActive( false );
		}
		mSpeechBubbleObject	= mSpeechBubbleLobbyObject;

		mbBattle = false;
		init();
		updateHeros( actors );
		// PLUNDER is set after init, which would otherwise leave the state at STOP.
		mState	= _dSTATE_PLUNDER;
	}

	public	void	startLobby( Camera hero_camera, Camera ui_camera, List< cActor > actors, bool bAuto = true ) {
		mHeroCamera	= hero_camera;
		mUICamera	= ui_camera;

		if( mSpeechBubbleLobbyObject == null ) {
			GameObject go	= LocalDefine.GetPopupPrefab( "speech_bubble_lobby" );
			// When the prefab is missing, the method returns before any state changes.
			if( go == null ) {
				return;
			}
			mSpeechBubbleLobbyObject = NGUITools.AddChild( mUICamera.gameObject, go );
		}
		mSpeechBubble						= mSpeechBubbleLobbyObject.GetComponent< cSpeechBubble >();
		// Kept hidden until UpdatePlay first shows it.
		mSpeechBubbleLobbyObject.SetActive( false );
		// 전투 말풍선은 안보이게...
		if( mSpeechBubbleBattleObject != null ) {
			mSpeechBubbleBattleObject.SetActive( false );
		}
		mSpeechBubbleObject = mSpeechBubbleLobbyObject;

		mbBattle		= false;
		init();
		updateHeros( actors );
		mState = _dSTATE_START;
		mTime = Time.time;
		// The first lobby line appears mTerm seconds after start.
		mWaitTime = mTerm;
		mbAuto = true;
	}

	IEnumerator	iePlayLobby() {
		DataFormMalTable	table = null;
		// About a 30% chance to try a multi-hero dialogue; a null result falls back to a
		// monologue.
		if( UnityEngine.Random.Range( 0, 100 ) < 30 ) {
			table = getDialogueMalTable();
			yield return new WaitForEndOfFrame();
		}

		cMalData	data;
		cActor		actor;

		if( table != null ) {
			// The dialogue lines are queued in table order. getActor finds each speaker because
			// checkHero only accepted tables whose characters are all present.
			for( int li = 0; li < table.max; ++li ) {
				data		= new cMalData();
				actor		= getActor( table.character_no[ li ] );
				data.actor	= actor;
				data.transform = mActorDic[ actor.HeroInfo.hero_no ];
				data.text	= table.talk[ li ];
				data.type	= cMalData._dTYPE_LOBBY;
				mQueueMalData.Enqueue( data );
				yield return new WaitForSeconds( 0 );
			}
		}else {
			data	= new cMalData();
			actor	= mActors[ UnityEngine.Random.Range( 0, mActors.Count ) ];
			data.actor	= actor;
			data.transform = mActorDic[ actor.HeroInfo.hero_no ];
			data.text	= getMonologueMalTableInfoNoTalk( actor.HeroInfo, cMalData._dTYPE_LOBBY );
			data.type	= cMalData._dTYPE_LOBBY;
			mQueueMalData.Enqueue( data );
		}
		// The first queued line is shown now; the later lines are taken one by one when WAIT ends.
		makeCurMalData();

		yield return new WaitForSeconds( 0 );

		// Clearing mbLoadPlay allows UpdateTerm to start the next round once this one finishes.
		mState		= _dSTATE_PLAY;
		mTime		= Time.time;
		mbLoadPlay	= false;
	}

	void	makeCurMalData() {
		try
		{
			// Leaves mCurMalData unchanged if the bubble or its label is not ready.
			if( mSpeechBubble == null || mSpeechBubble.mLbl == null || mQueueMalData == null ) 
			{
				return;
			}

			// Dequeue on an empty queue throws; the exception is caught below, so the previous
			// line stays current.
			mCurMalData		= mQueueMalData.Dequeue();
			string			txt	= ( mCurMalData == null ) ? string.Empty : mCurMalData.text;
			mSpeechBubble.mLbl.text = txt;
		}
		catch(System.Exception)
		{
		}
	}

	/// <summary>
	/// Returns the first actor with the given character number, or null when none matches.
	/// </summary>
	cActor	getActor( int character_no ) {
		for( int li = 0; li < mActors.Count; ++li ) {
			if( mActors[ li ].HeroData.character_no == character_no ) {
				return mActors[ li ];
			}
		}
		return null;
	}

	void	Update() {
		// While hidden, no state advances and the bubble is left as it was.
		if( IsShow==false )		return;

		if( mState == _dSTATE_STOP ) {
			if( mSpeechBubbleObject != null ) {
				mSpeechBubbleObject.SetActive( false );
			}
			return;
		}

		// Plunder is handled before the popup check, so open popups do not hide it.
		if( mState == _dSTATE_PLUNDER ) {
			UpdatePlunder();
			return;
		}

		// States do not advance while popups are open, but mTime is not adjusted, so elapsed time
		// includes the time the popup was open.
		if( mState == _dSTATE_STOP || PopupBase.PopupCount > 0 ) {
			if( mSpeechBubbleObject != null ) {
				mSpeechBubbleObject.SetActive( false );
			}
			return;
		}

		if( mActors == null || mActors.Count == 0 ) {
			if( mSpeechBubbleObject != null ) {
				mSpeechBubbleObject.SetActive( false );
			}
			return;
		}

		float				curTime		= Time.time;
		float				timeElapsed	= curTime - mTime;
		switch( mState ) {
		case _dSTATE_START :
			UpdateStart( curTime, timeElapsed );
			break;
		case _dSTATE_PLAY :
			UpdatePlay( curTime, timeElapsed );
			break;
		case _dSTATE_WAIT :
			UpdateWait( curTime, timeElapsed );
			break;
		case _dSTATE_TERM :
			UpdateTerm( curTime, timeElapsed );
			break;
		}
	}

	void	UpdateStart( float curTime, float timeElapsed ) {
		if( !mbLoadPlay ) {
			if( mWaitTime <= timeElapsed ) {
				mbLoadPlay = true;
				StartCoroutine( "iePlayLobby" );
			}
		}
	}

	/// <summary>
	/// With an interval of 3 s and a talk time of 1 s, the line shows from 0 to 3 s. It is hidden
	/// from 3 s, WAIT begins at 4 s, and the next line appears at 5 s. If the queue is empty after
	/// 3 s, TERM begins instead.
	/// </summary>
	void	UpdatePlay( float curTime, float timeElapsed ) {

		bool	bShow = ( mIntervalTime >= timeElapsed );

		if( bShow ) {
			if( mbBattle ) {
				mHeroCamera	= cBattleView.CurrentCamera;
				mUICamera	= cBattleView.ViewInstance.BattleUI.HudUICamera;
			}
			// 정상적 위치 잡기
			if( mCurMalData == null || mCurMalData.transform == null ) {
				return;
			}
			if( mSpeechBubbleObject != null ) {
				if( mHeroCamera == null || mUICamera == null ) {
					return;
				}
				// The anchor is raised 0.2 units, projected to the screen by the hero camera, then
				// mapped back into UI space by the UI camera.
				Vector3		camPos		= mHeroCamera.WorldToScreenPoint( mCurMalData.transform.position + new Vector3( 0, mbBattle ? 0.2f : 0.2f, 0 ) );
				mSpeechBubbleObject.transform.position = mUICamera.ScreenToWorldPoint( camPos );
				mSpeechBubble.mRoot.transform.rotation = mUICamera.transform.rotation;
			}
		}else {
			if( mQueueMalData.Count == 0 ) {
				mTime		= curTime;
				mWaitTime	= mTerm;
				mState		= _dSTATE_TERM;
			}else {
				if( ( mTalkTime <= timeElapsed - mIntervalTime ) ) {
					mTime		= curTime;
					mWaitTime	= mTalkTime;
					mState		= _dSTATE_WAIT;
				}
			}
		}
		if( mSpeechBubbleObject != null ) { 
			mSpeechBubbleObject.SetActive( bShow );
		}
	}

	void	UpdateWait( float curTime, float timeElapsed ) {
		if( mWaitTime <= timeElapsed ) {
			mTime	= curTime;
			mState	= _dSTATE_PLAY;
			makeCurMalData();
		}
	}

	/// <summary>
	/// After the rest, battle stops, and the lobby starts a new round only when automatic play is
	/// on.
	/// </summary>
	void	UpdateTerm( float curTime, float timeElapsed ) {
		if( mWaitTime <= timeElapsed ) {
			if( mbBattle ) {
				mState	= _dSTATE_STOP;
			}else {
				if( mbLoadPlay == false ) {
					if( mbAuto ) {
						mbLoadPlay = true;
						StartCoroutine( "iePlayLobby" );
					}else {
						mState	= _dSTATE_STOP;
					}
				}
			}
		}
	}

	/// <summary>
	/// Each frame the message is queued and dequeued again, so it stays current even though
	/// makeCurMalData consumes lines. This needs at least one actor registered in mActorDic.
	/// </summary>
	void	UpdatePlunder() {
		cMalData			data		= new cMalData();
		data.actor						= mActors[ 0 ];
		data.transform					= mActorDic[ mActors[ 0 ].HeroInfo.hero_no ];
		data.text						= mPlunderMessage;
		data.type						= cMalData._dTYPE_PLUNDER;
		mQueueMalData.Enqueue( data );
		
		makeCurMalData();

		if( mHeroCamera == null ) {
			return;
		}
		if( mCurMalData == null || mCurMalData.transform == null ) {
			return;
		}
		
		Vector3		camPos		= mHeroCamera.WorldToScreenPoint( mCurMalData.transform.position + new Vector3( 0, 0.2f, 0 ) );
		if( mSpeechBubbleObject != null ) {
			mSpeechBubbleObject.transform.position = mUICamera.ScreenToWorldPoint( camPos );
		}
	}
	
	/// <summary>
	/// Collects every dialogue table whose characters are all present and picks one of them
	/// uniformly at random; returns null if none qualify.
	/// </summary>
	public	DataFormMalTable	getDialogueMalTable() {
		List< int >				indexList	= new List<int>();
		for( int li = 0; li < mMalTableList.Count; ++li ) {
			if( mMalTableList[ li ].type == DataFormMal._dTYPE_DIALOGUE ) {
				DataFormMalTable table = mMalTableList[ li ];
				if( checkHero( table	) ) {
					indexList.Add( li );
				}
			}
		}
		
		if( indexList.Count > 0 ) {
			return mMalTableList[ indexList[ UnityEngine.Random.Range( 0, indexList.Count ) ] ];
		}
		return null;
	}

	public	string	getMonologueMalTableInfoNoTalk( cHeroInfo heroinfo, int talk_type ) {
		DataFormMal		data	= GameData.Instance.mMal.Get( heroinfo.hero_data.character_no );
		return			getMonologueMalTableInfoNoTalk( data, talk_type );
	}
	
	string	getMonologueMalTableInfoNoTalk( DataFormMal form, int talk_type ) {
		if( form == null ) {
			return string.Empty;
		}
		
		int		table = 0;
		// The row keyed by form.type supplies the shared tables used when the personal one is
		// skipped.
		DataFormMal	typeData	= GameData.Instance.mMal.Get( form.type );
		// On a 50% roll, the character's own table is used if it is non-zero; for example,
		// form.attack of 0 always falls back to typeData.attack.
		bool		usePersonal	= ( UnityEngine.Random.Range( 0, 100 ) < 50 ) ? true : false;
		switch( talk_type ) {
		case cMalData._dTYPE_LOBBY :
			table	= ( ( form.lobby != 0 ) && usePersonal )	? form.lobby : typeData.lobby;
			break;
		case cMalData._dTYPE_ATTACK :
			table	= ( ( form.attack != 0 ) && usePersonal )	? form.attack : typeData.attack;
			break;
		case cMalData._dTYPE_DAMAGE :
			table	= ( ( form.damage != 0 ) && usePersonal )	? form.damage : typeData.damage;
			break;
		case cMalData._dTYPE_EVASION :
			table	= ( ( form.evasion != 0 ) && usePersonal )	? form.evasion : typeData.evasion;
			break;
		case cMalData._dTYPE_DIE :
			table	= ( ( form.die != 0 ) && usePersonal )		? form.die : typeData.die;
			break;
		}

		// Unknown talk types leave table at 0; if no table is found, the result is an empty
		// string.
		DataFormMalTable	malTable	= GameData.Instance.mMalTable.Get( table );
		if( malTable == null ) {
			return string.Empty;
		}
		// Picks a line index from 0 to max minus 1.
		int		index	= UnityEngine.Random.Range( 0, malTable.max );

		return malTable.talk[ index ];
	}

	/// <summary>
	/// Returns true only when every character in the table belongs to one of the current actors.
	/// </summary>
	bool	checkHero( DataFormMalTable table ) {
		for( int li = 0; li < table.max; ++li ) {
			bool	bCheck	= false;
			for( int lj = 0; lj< mActors.Count; ++lj ) {
				if( mActors[ lj ].HeroData.character_no == table.character_no[ li ] ) {
					bCheck = true;
					break;
				}
			}
			if( !bCheck ) {
				return false;
			}
		}
		return true;
	}

	public void updateHeros(List<cActor> actors)
	{
		mActors		= actors;
		mActorDic	= new Dictionary<int, Transform>();
		for (int i = 0; i < mActors.Count; ++i)
		{
			// Missing head bones are stored as null, and a repeated hero_no keeps the last actor's
			// bone.
			mActorDic[mActors[i].HeroInfo.hero_no] = LocalDefine.FindChildWithName(mActors[i].transform, "Bip01 HeadNub");
		}
	}

}

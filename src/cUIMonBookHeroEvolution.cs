/*
 * Shows a hero's evolution chain as a row of 3D models that scrolls sideways, with name and grade
 * widgets and an info box for each step. setData finds the chain through getHeros and destroys
 * what an earlier call built. For each hero it then places the model under mHeroPos[0] and the
 * name widget under mUIPos, and SetMat places the step box under mEvoBoxPos. Dragging moves one
 * camera over the models and another over the UI, each at its own speed. Releasing after a drag
 * lets Update keep both gliding while mAcc decays, and AlignCamera clamps both every frame.
 */
using UnityEngine;
using System.Collections.Generic;

//히어로 진화.
//Hero Evolution.

public class cUIMonBookHeroEvolution : PopupRootType
{
	/// <summary>
	/// Four heroes fit on screen; each hero past that widens the scroll range through mNextCount.
	/// </summary>
	private const int SHOW_MAX = 4;

	private cActor[] mActors = new cActor[SHOW_MAX];

	public cActor[] Actors {
		get {
			return this.mActors;
		}
	}

	public GameObject[] mHeroPos = new GameObject[SHOW_MAX];

	public GameObject mEvoBoxPos;

	public UILabel[] mHeroName = new UILabel[SHOW_MAX];
	public UISprite[] mHeroGrade = new UISprite[SHOW_MAX];

	public cUIMonBookHeroEvolutionButton[] mMats = new cUIMonBookHeroEvolutionButton[6];
	public cUIMonBookHeroEvolutionButton[] mSoloMats = new cUIMonBookHeroEvolutionButton[3];

	public UIButton mNextInfo;
	public UIButton mPrevInfo;

	public GameObject mUIPos;

	static public cHeroInfo[] mHeros = new cHeroInfo[SHOW_MAX];

	private DataFormHero mForm;

	public Camera mHeroCamera;
	public Camera mUICamera;

	private const int LEFT_POS = 0;
	private const float HRIGHT_POS = 1.1f;
	private const float URIGHT_POS = .85f;
	private const int TCAMERA_HERO = 0;
	private const int TCAMERA_UI = 1;
	/// <summary>
	/// World units each camera moves per pixel of drag, hero camera first, UI camera second.
	/// </summary>
	private float mHeroCameraSpd = .004f;
	private float mUICameraSpd = .0031f;

	private Vector3 mMove;
	/// <summary>
	/// Glide strength, set to 0.1 on release after a drag and decayed by Update; 0 means no glide.
	/// </summary>
	public float mAcc;
	private float mHeroAccSpd = .4f;
	private float mUIAccSpd = .31f;
	private float mAccSpeed = .5f;

	public static int mIndex;

	private bool mbDrag;

	/// <summary>
	/// Number of heroes beyond SHOW_MAX, used by AlignCamera as the count of extra steps the
	/// cameras may scroll right.
	/// </summary>
	private int mNextCount;

	private int mPageCount;

	private cActorManager mActorManager;
	private cUserInfo mUserInfo;
	private List<cActor> mActorList;

	private List<cHeroInfo> mEvoList = new List<cHeroInfo>();

	public override void Awake()
	{
		// Assigned before base.Awake runs, so it is already set when the base setup executes.
		mbUseDarkBG = false;
		base.Awake();

		//MonBook으로 들어왔을 때 채팅을 비활성화.
		//If you came to the MonBook chat disabled.
		cChatManager.Instance.ActiveChat( false );
	}

	public void setData(DataFormHero form)
	{
		this.mForm = form;
		// getHeros returns the whole chain from its first hero, including heroes that come before
		// form itself.
		this.mEvoList = getHeros(form.heroInfoNo);

		if (this.mEvoList.Count > SHOW_MAX)
		{
			// With six heroes, for example, this is 2, letting the hero camera scroll to x = 2.2
			// and the UI camera to x = 1.7.
			this.mNextCount = this.mEvoList.Count - SHOW_MAX;
		}

		if (null == this.mEvoList)
		{
			return;
		}

		int i;

		int hero_info = form.heroInfoNo;

		this.mActorManager = cActorManager.Instance;
		this.mUserInfo = GlobalData.Instance.UserInfo;

		// Actors and widgets from an earlier call are destroyed first, so a repeated call such as
		// from doNextInfo rebuilds the view instead of stacking a second copy.
		if (this.mActorList != null)
		{
			foreach (cActor oldActor in this.mActorList)
			{
				if (oldActor != null)
				{
					Object.Destroy(oldActor.gameObject);
				}
			}
		}
		foreach (cEvoInfoBox oldBox in this.mEvoBoxPos.GetComponentsInChildren<cEvoInfoBox>(true))
		{
			Object.Destroy(oldBox.gameObject);
		}
		foreach (cEvoNameGrade oldName in this.mUIPos.GetComponentsInChildren<cEvoNameGrade>(true))
		{
			Object.Destroy(oldName.gameObject);
		}

		this.mActorList = new List<cActor>();

		// getHeros never produces null entries, so each pass adds one actor and mActorList stays
		// index-aligned with mEvoList.
		for (i = 0; i < this.mEvoList.Count; i++)
		{
			if (this.mEvoList[i] != null)
			{
				// Info box for the evolution step from hero i to hero i + 1.
				SetMat(i, this.mEvoList[i].hero_info_no);

				this.mActorList.Add (cUIMonBookDetail.makeActor( this.mEvoList[i] ));
				if (this.mActorList[i] !=  null)
				{
					// Only heroes with status "A" get a name widget and a visible model; the
					// others keep their slot in mActorList but are deactivated, leaving a gap at
					// their position.
					if(this.mEvoList[i].hero_data.status =="A")
					{
						SetNameGrade(this.mEvoList[i], i);

						GlobalData.TempSetScale(this.mActorList[i], 0.7f);
						GlobalData.SetHeroDefaultShader( this.mActorList[i] );
						GlobalData.TempSetUseLightProbes(this.mActorList[i], false);
						
						// Each model sits 1.15 units right of the previous one under the first
						// anchor, so the third hero (i = 2) is at x = 2.3. It is turned 180
						// degrees about Y and scaled to 0.75.
						this.mActorList[i].transform.parent = mHeroPos[0].transform;
						this.mActorList[i].transform.localPosition = Vector3.zero;
						this.mActorList[i].transform.localPosition += new Vector3(LEFT_POS + 1.15f * i, 0, 0);
						this.mActorList[i].transform.localEulerAngles = new Vector3(0, 180, 0);
						this.mActorList[i].transform.localScale = Vector3.one;
						this.mActorList[i].transform.localScale *= 0.75f;
						NGUITools.SetLayer(this.mActorList[i].gameObject, mHeroPos[0].layer);	
					}
					else{
						this.mActorList[i].gameObject.SetActive(false);
					}
				}
			}
		}

	}

	/// <summary>
	/// Builds the chain containing heroInfoNo in the order GetHeroFirstList returns its evolution
	/// rows. Each row adds its base hero, and the final row also adds its evolved hero, so rows A→B
	/// and B→C give A, B, C.
	/// </summary>
	private List<cHeroInfo> getHeros(int heroInfoNo)
	{
		List<cHeroInfo> heroes = new List<cHeroInfo>();

		Dictionary<int, DataFormHeroEvo> dic = GameData.Instance.mHeroEvo.dic;

		int firstHeroInfo = -1;

		//먼저 heroInfoNo로 진화 테이블의 firstHeroInfo를 찾아냅니다.
		//First port with firstHeroInfo of evolution Find the table.
		if (dic.ContainsKey(heroInfoNo))
		{
			firstHeroInfo = dic[heroInfoNo].first_hero_info;
		}

		//heroInfoNo로 first hero info가 -1이 나왔을때 evo table의 진화된 히어로들에서 현재 히어로가 있는 것을 찾아냄.
		//Found in the evolution of hero table evolved heroes current hero first hero info when came out with heroInfoNo -1.
		if (firstHeroInfo == -1)
		{
			// Fallback when heroInfoNo has no row of its own or its row gives -1: scan for the row
			// that evolves into heroInfoNo, covering a hero that appears only as an evolution
			// target. The first match wins.
			var ie = dic.GetEnumerator();
			while (ie.MoveNext())
			{
				var pair = ie.Current;
				DataFormHeroEvo data = pair.Value;

				if (data.evoHeroInfoNo == heroInfoNo)
				{
					firstHeroInfo = data.first_hero_info;
					break;
				}
			}
		}

		//first hero info 로 현재 히어로가 있는 evo 히어로리스트의 first hero info가 같은 히어로들 찾아냄.
		List<DataFormHeroEvo> heroList = GameData.Instance.mHeroEvo.GetHeroFirstList(firstHeroInfo);

		for (int i = 0; i < heroList.Count; i++) {
			heroes.Add(new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(heroList[i].heroInfoNo)));

			// The last row's target closes the chain, so n rows yield n + 1 heroes.
			if (i == heroList.Count - 1) {
				heroes.Add(new cHeroInfo(-1, GameData.Instance.mHeros.GetHero(heroList[i].evoHeroInfoNo)));
			}
		}

		return heroes;
	}

	/// <summary>
	/// Material slots come in pairs: step i uses mMats[2i] and mMats[2i+1] plus mSoloMats[i], all
	/// hidden when hero_info has no evolution row.
	/// </summary>
	private void SetMat( int i, int hero_info )
	{
		Dictionary<int, DataFormHeroEvo> dic = GameData.Instance.mHeroEvo.dic;
		if(hero_info != -1)		
		{
			// The last hero has no next step, so it gets no box.
			if(i >= this.mEvoList.Count-1) return;
			if( dic.ContainsKey(hero_info) )
			{
				GameObject tempBox = LocalDefine.GetPopupPrefab("EvoInfoBoxs");
				GameObject tempBoxs = NGUITools.AddChild(this.mEvoBoxPos, tempBox);
				// Boxes are spaced 320 UI units apart, so step 1 is at x = 320; name widgets use
				// 420 per hero.
				tempBoxs.transform.localPosition += new Vector3(320 * i, 0, 0);
				cEvoInfoBox tempAddBox = tempBoxs.GetComponent<cEvoInfoBox>();
				tempAddBox.SetData(hero_info, i);
			}
			else
			{
				mMats[i*2+1].gameObject.SetActive(false);
				mMats[i*2].gameObject.SetActive(false);
				mSoloMats[i].gameObject.SetActive(false);
				return;
			}
		}
	}

	private void SetNameGrade(cHeroInfo h, int i)
	{
		GameObject tempBox = LocalDefine.GetPopupPrefab("EvoNameGrade");
		GameObject tempBoxs = NGUITools.AddChild(this.mUIPos, tempBox);
		tempBoxs.transform.localPosition += new Vector3(420 * i, 0, 0);
		cEvoNameGrade tempAddBox = tempBoxs.GetComponent<cEvoNameGrade>();
		tempAddBox.SetData(h);
	}

	public override void Update()
	{
		base.Update();

		// Glide after release: both cameras keep moving in the last drag direction, scaled by mAcc
		// and frame time.
		if(mAcc>0)
		{
			this.mHeroCamera.transform.Translate (mMove * this.mHeroAccSpd * mAcc * Time.deltaTime);
			this.mUICamera.transform.Translate (mMove * this.mUIAccSpd * mAcc * Time.deltaTime);
			// Each frame mAcc shrinks by the fraction 3.7 × deltaTime, so 0.1 becomes 0.0926 at
			// deltaTime 0.02. It drops below zero only on a frame longer than about 0.27 s, which
			// ends the glide.
			mAcc -= mAcc * Time.deltaTime * 3.7f;

			if(mAcc <0)
			{
				this.mAcc = 0;
				this.mbDrag = false;
			}
		}

		this.mHeroCamera.transform.position = AlignCamera(this.mHeroCamera.transform.position, 0);
		this.mUICamera.transform.position = AlignCamera(this.mUICamera.transform.position, 1);
	}

	private void OnPress(bool pressed)
	{
		// Pressing stops any glide; releasing starts one at 0.1 only if the press included a drag.
		this.mAcc = (pressed) ? 0 : (this.mbDrag)? .1f : 0;

		if ( !pressed )
		{
			mbDrag = false;
		}
	}

	private void OnDrag(Vector2 delta)
	{	
		// The drag is inverted so the cameras move against the finger, and only horizontal
		// movement is used. A delta.x of -100 moves the hero camera 0.4 and the UI camera 0.31
		// along local x.
		this.mMove = new Vector3(-delta.x, 0, 0);

		this.mHeroCamera.transform.Translate( this.mMove * this.mHeroCameraSpd );
		this.mUICamera.transform.Translate( this.mMove * this.mUICameraSpd );

		this.mHeroCamera.transform.position = AlignCamera(this.mHeroCamera.transform.position, 0);
		this.mUICamera.transform.position = AlignCamera(this.mUICamera.transform.position, 1);
		this.mbDrag = true;
	}

	/// <summary>
	/// Clamps x to between 0 and the right limit for the camera kind. Type 0 is the hero camera
	/// with 1.1 per extra hero, and type 1 the UI camera with 0.85. Other values get only the lower
	/// clamp.
	/// </summary>
	private Vector3 AlignCamera(Vector3 v3, int type)
	{
		if(v3.x < 0)
		{
			v3.x = 0;
		}
		switch(type)
		{
		case 0:
			if(v3.x > HRIGHT_POS * mNextCount)
			{
				v3.x = HRIGHT_POS * mNextCount;
				return v3;
			}
			break;
		case 1:
			if(v3.x > URIGHT_POS * mNextCount)
			{
				v3.x = URIGHT_POS * mNextCount;
				return v3;
			}
			break;
		}
		return v3;
	}

	/// <summary>
	/// Both page handlers keep mPageCount within 0..mEvoList.Count and then rebuild everything from
	/// the stored form through setData.
	/// </summary>
	private void doNextInfo()
	{
		if(mPageCount >= this.mEvoList.Count)
		{
			return;
		}

		mPageCount++;

		setData(this.mForm);
	}

	private void doPrevInfo()
	{
		if(mPageCount <= 0)
		{
			return;
		}

		mPageCount--;

		setData(this.mForm);
	}

	private void doClose()
	{
		ClosePopup();
	}
}

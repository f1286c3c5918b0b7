/*
 * Popup that lists hero piece exchange entries in a scrolling panel and shows the selected hero as
 * a 3D actor with a battle-type effect, tribe icon and tribe name. Start builds the list and
 * selects entry 0. Every selection rebuilds the displayed hero from its target_info_no, recreates
 * the actor under mHeroPos and refreshes each row's highlight through mSelectListPos. The detail
 * button path opens a monster book detail popup for the current hero via the static
 * cHeroDetail.mHero, and closing destroys the effect and actor and unloads the actor's resources.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIHeroPiece : PopupRootType
{
    public GameObject mHeroPos;
    public GameObject mEffectPos;
    public Camera mEffectCamera;
    public Camera mHeroCamera;

    public UISprite mSprTribeType;                      // 종족
    public UILabel mLblTribeTypeName;                   // 종족 이름

    public GameObject mBtnDetailObject;
    public GameObject mLblHaveNotItemObject;

    public UIDraggablePanel2 mScrollView;
    public GameObject mTopInfoObject;
    public UIAtlas[] mAtlas;

    cActor mActor;     //캐릭터
    cActorManager mActorManager;
    cUserInfo mUserInfo;

    cHeroInfo mHero;
    
    GameObject mEffect;

    /// <summary>
    /// mList and mHeroPieceList share indices; rows are stored as the scroll view binds them, so
    /// array entries can be null until bound.
    /// </summary>
    List<cItemInfo> mList = null;
    cUIHeroPieceListItem[	]	mHeroPieceList;
    int mSelectListPos;

    public override void Awake()
    {
        // Set before base.Awake is called, so the value is already in place while it runs.
        mbUseDarkBG = false;
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        Util.makeTopAdd( mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP );
        mActorManager = cActorManager.Instance;
        mUserInfo = GlobalData.Instance.UserInfo;
        // Reset before the list is built, so the first rows bind with entry 0 highlighted.
        mSelectListPos = 0;
        makeHeroPieceList();
    }

    public void setData()
    {
        UpdateUI();
    }

    void makeHeroPieceList()
    {
        // The detail button, empty label and tribe display start hidden; they reappear once a hero
        // is selected or the list turns out to be empty.
        if( mBtnDetailObject != null )
        {
            mBtnDetailObject.SetActive( false );
        }

        if( mLblHaveNotItemObject != null )
        {
            mLblHaveNotItemObject.SetActive( false );
        }

        mSprTribeType.gameObject.SetActive(false);
        mLblTribeTypeName.text = string.Empty;

        mList = GlobalData.Instance.mHeroPieceExchangeInfo.GetExchangeInfoItemList();
        // With no entries, the empty label is shown and nothing is selected, so mHero stays null
        // and the detail button stays hidden.
        if( mList.Count <= 0 )
        {
            if( mLblHaveNotItemObject != null )
            {
                mLblHaveNotItemObject.SetActive( true );
            }

            return;
        }

        mHeroPieceList = new cUIHeroPieceListItem[ mList.Count ];
        
        // The binder runs for each bound row: it fills the row, hooks its click to
        // SelectHeroPieceItem, stores it under its index and updates its highlight from the
        // current selection.
        mScrollView.Init( mList.Count, ( item, index ) => 
        {
            cUIHeroPieceListItem itemObject = item.Target.GetComponent<cUIHeroPieceListItem>();
            

            cItemInfo heroItem = mList[ index ];
            itemObject.setData( index, heroItem, ItemExchangeType.FIELD_PIECE );
            itemObject.SelectItemCallback = () =>
            {
                SelectHeroPieceItem( itemObject );
            };
            mHeroPieceList[ index ] = itemObject;
            itemObject.updateSelect( mSelectListPos );
        });
        mScrollView.ScrollRatio = 0.0f;

        // Relies on Init having bound row 0 before returning; a null row here would fail inside
        // SelectHeroPieceItem.
        SelectHeroPieceItem( mHeroPieceList[ 0 ] );
    }

    // UI 갱신
    public void UpdateUI()
    {
        if ( mHero != null )
        {
            mHeroPos.SetActive( true );

            makeActor( mHero );

            // The effect is made only when none exists, so later selections keep the first one.
            if( mEffect == null )
            {
                mEffect = MakeEffect( mHero.getEffectBattleType(), mEffectCamera.gameObject, mEffectPos, 0.2f, 0.0f, 0.0f );
            }

            mSprTribeType.gameObject.SetActive(true);
            mSprTribeType.spriteName = mHero.getIconTribeType();
            mLblTribeTypeName.text = mHero.GetDataStringTribeType();
        }

        if( mHeroPieceList != null )
        {
            // Rows not yet bound are skipped; bound rows compare their own position with
            // mSelectListPos.
            for( int i = 0; i < mHeroPieceList.Length; i++ )
            {
                if( mHeroPieceList[ i ] == null )
                {
                    continue;
                }

                mHeroPieceList[ i ].updateSelect( mSelectListPos );
            }
        }
    }

    public void SelectHeroPieceItem( cUIHeroPieceListItem item )
    {
        DataFormHero Data = GameData.Instance.mHeros.GetHero( item.ExchangeItemInfo.target_info_no );

        // The selection position moves even when the hero data lookup fails; the display then
        // keeps the previous hero.
        mSelectListPos = item.mPos;

        if( Data == null )
        {
            return;
        }

        // The displayed hero is built with number -1 straight from the data table entry.
        mHero = new cHeroInfo( -1, Data );

        makeActor( mHero );

        if( mBtnDetailObject != null )
        {
            mBtnDetailObject.SetActive( true );
        }

        UpdateUI();
    }

    // 히어로 생성
    public void makeActor( cHeroInfo hero )
    {
        // The previous actor is destroyed, and when it has hero data, its resources are unloaded
        // using its own hero data and costume number before the new actor is loaded.
        if ( mActor != null )
        {
            Destroy( mActor.gameObject );
            if( mActor.HeroData != null )
            {
                mActorManager.UnloadActor( mActor.HeroInfo.hero_data, mActor.HeroInfo.CostumeInfo.costume_info_no );
            }
            mActor = null;
        }

        // The holder's rotation is reset to zero each time, so every new actor starts at the same
        // angle.
        Vector3 angles = mHeroPos.transform.localEulerAngles;
        angles = Vector3.zero;
        mHeroPos.transform.localEulerAngles = angles;

        // Resources are loaded synchronously before MakeActor, so the actor can be built within
        // the same call.
        mActorManager.LoadActorImmediately( hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no );
        mActor = mActorManager.MakeActor( hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true );
        if ( mActor != null )
        {
            mActor.SetBattleView( null );
            mActor.transform.parent = mHeroPos.transform;
            mActor.transform.localPosition = Vector3.zero;
            // The actor is turned 180 degrees around Y inside the holder and moved onto the
            // holder's layer.
            mActor.transform.localEulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );
            NGUITools.SetLayer( mActor.gameObject, mHeroPos.layer );
            mActor.SetActorInfo( hero );
            
            GlobalData.TempSetScalePlacement( mActor );
            GlobalData.SetHeroDefaultShader( mActor );            
            GlobalData.TempSetUseLightProbes( mActor, false );

            // A box collider 1 wide, 1.6 high and 1 deep, centred 1 unit up, gives the actor a hit
            // area.
            BoxCollider bc = mActor.gameObject.AddComponent<BoxCollider>();
            bc.center = new Vector3( 0f, 1f, 0f );
            bc.size = new Vector3( 1f, 1.6f, 1f );
        }

        // This runs only when MakeActor returned an actor.
        if ( mActor != null )
        {
            mActor.Victory( true );
        }
    }

    GameObject MakeEffect( string Eff_Name, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z )
    {
        // Looks up the effect prefab by name, instantiates an active copy on the layer of
        // _layerObj, parents it under _ParentObj at the given local offset and applies the effect
        // manager's scale.
        GameObject _Effect = cEffectManager.GetEffect( Eff_Name );

        GameObject ins = GameObject.Instantiate( _Effect ) as GameObject;

        ins.SetActive( true );
        NGUITools.SetLayer( ins, _layerObj.layer );

        ins.transform.parent = _ParentObj.transform;
        ins.transform.localPosition = new Vector3( _x, _y, _z );

        cEffectManager.SetEffectScale( ins );
        return ins;
    }

    private void doShowDetail()
    {
        if( mHero == null )
        {
            return;
        }

        GameObject origin_obj = LocalDefine.GetPopupPrefab( "Popup_MonBookDetail" );
        GameObject ins = GameObject.Instantiate( origin_obj ) as GameObject;

        cUIMonBookDetail detail = ins.GetComponent<cUIMonBookDetail>();
        // The static cHeroDetail.mHero is set to this hero before setData is called with its hero
        // data.
        cHeroDetail.mHero = mHero;

        detail.setData( cHeroDetail.mHero.hero_data );
    }

    private void doClose()
    {
        // Tears down in order: the effect, then the actor's resources and object, then the hero is
        // cleared before closing; the actor is destroyed only when it has hero data.
        if( mEffect != null )
        {
            Destroy( mEffect.gameObject );
        }

        if( mActorManager != null && mActor != null && mActor.HeroData != null )
        {
            mActorManager.UnloadActor( mActor.HeroInfo.hero_data, mActor.HeroInfo.CostumeInfo.costume_info_no );
            Destroy( mActor.gameObject );
        }

        mHero = null;
        ClosePopup();
    }
}

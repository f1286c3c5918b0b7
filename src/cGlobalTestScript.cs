/*
 * Boots the game from a test title scene. Awake loads global preferences, clamps and stores the
 * target frame rate, initialises networking and loads the string table when game data is not
 * loaded yet. Start then chains the patch scene, the game data load and the title network step,
 * each begun from the previous step's completion callback, ending with the terms popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class cGlobalTestScript : cTitleBase
{
	public TextAsset Text;

	private cTitleNetwork mTitleNetwork;

	public UIAtlas temp_atlas;

	public int xmlBattleEventNo;

	public GameObject mTestObject;

	private void Awake()
	{
		if (this.mTestObject != null)
		{
			this.mTestObject.SetActive(false);
		}
		cCustomPrefs.Load_GlobalData();
		Connector.mTargetType = 0;
		// The stored rate, default 26, is mapped to 30, 26 or 16: 40 becomes 30, 20 becomes 26 and
		// 10 becomes 16.
		int @int = cCustomPrefs.GetInt(PlayerPrefsString.GetTargetFrameRate(), 0x1A);
		if (@int > 26)
		{
			Application.targetFrameRate = 30;
		}
		else if (@int <= 0x10)
		{
			Application.targetFrameRate = 0x10;
		}
		else
		{
			Application.targetFrameRate = 0x1A;
		}
		// Writes back only when the mapping changed the value, so a stored 26 causes no save.
		if (Application.targetFrameRate != @int)
		{
			cCustomPrefs.SetInt(PlayerPrefsString.GetTargetFrameRate(), Application.targetFrameRate, false);
			cCustomPrefs.Save_GlobalData();
		}
		cNetworkManager.Instance.Init();
		DataFormHero.temp_icon_atlas = this.temp_atlas;
		GlobalData instance = GlobalData.Instance;
		if (!GameData.Instance.isLoaded)
		{
			GameData.Instance.Format();
			DBReaderString dbreaderString = new DBReaderString(GameData.Instance.mString);
			dbreaderString.Load(this.Text);
		}
		this.mTitleNetwork = base.gameObject.AddComponent<cTitleNetwork>();
	}

	private void Start()
	{
		this.GoPatch();
	}

	private void Update()
	{
	}

	public void GoPatch()
	{
		// The callback is assigned before the scene load starts so that completion reaches
		// doGameLoad.
		PatchManager.OnComplete = delegate()
		{
			this.doGameLoad();
		};
		UnityEngine.SceneManagement.SceneManager.LoadScene("Patch", LoadSceneMode.Additive);
	}

	private void doGameLoad()
	{
		this.dataLoad();
	}

	private void dataLoad()
	{
		GameData.Instance.OnLoadComplete = delegate()
		{
			this.DoNetwork();
		};
		GameData.Instance.Load(null);
	}

	private void DoNetwork()
	{
		this.mTitleNetwork.DoNetwork(delegate
		{
			GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Terms_New");
			GameObject popupObject = NGUITools.AddChild(UICamera.eventHandler.gameObject, popupPrefab);
			cTermsNew termsPopup = popupObject.GetComponent<cTermsNew>();
			termsPopup.setData();
			// Confirming the terms popup runs an empty handler.
			termsPopup.clickOk = delegate()
			{
			};
		}, this, null);
	}
}

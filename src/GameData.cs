// The loaded game tables: a DBData singleton that DBReaderManager fills from the bundle "db".
using System.Reflection;
using UnityEngine;

public class GameData : DBData
{
	static GameData gInstance;
	public static GameData Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new GameData();
			}
			return gInstance;
		}
	}

	public delegate void LoadCompleteDelegate();
	public LoadCompleteDelegate OnLoadComplete;

	public bool isLoaded;
	// 통신 에러 문구 (net_desc, net_desc_debug): net_desc_info 행의 desc 번호로 찾는다.
	public cNetDescStrings mNetDesc;

	private DBReaderManager mReader;
	private GameObject mLoaderObject;

	// 읽기 코루틴을 돌리는, 씬이 바뀌어도 남는 오브젝트
	private class Loader : MonoBehaviour
	{
	}

	/// <summary>
	/// 모든 테이블을 비운다. 다시 Load 해야 한다.
	/// </summary>
	public void Format()
	{
		MakeDefault();
		isLoaded = false;
	}

	/// <summary>
	/// 테이블을 한 프레임에 하나씩 읽는다. 끝나면 읽은 테이블로 바꾸고 OnLoadComplete 를 부른다.
	/// </summary>
	public void Load(UILabel message)
	{
		mReader = new DBReaderManager();
		mReader.Prepare();
		mReader.onLoadComplete = LoadComplete;
		mLoaderObject = new GameObject("GameDataLoader");
		Object.DontDestroyOnLoad(mLoaderObject);
		mLoaderObject.AddComponent<Loader>().StartCoroutine(mReader.Load(message));
	}

	private void LoadComplete()
	{
		// The manager's readers filled its own DBData; every table field is taken from it.
		foreach (FieldInfo field in typeof(DBData).GetFields())
		{
			field.SetValue(this, field.GetValue(mReader.Data));
		}
		mReader = null;
		Object.Destroy(mLoaderObject);
		mNetDesc = new cNetDescStrings();
		mNetDesc.run();
		isLoaded = true;

		if (OnLoadComplete != null)
		{
			OnLoadComplete();
		}
	}
}

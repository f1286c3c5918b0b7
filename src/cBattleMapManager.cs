// Loads a battle map scene beside the battle scene and keeps its parts (map, particles, boss map); builds the
// battle position and camera for it.
using System.Collections;
using UnityEngine;

public class cBattleMapManager
{
	private cBattleController mController;

	public GameObject CurrentMap;
	public GameObject MapParticles;
	public GameObject BossMap;

	public cBattleMapManager(cBattleController controller)
	{
		mController = controller;
	}

	/// <summary>
	/// additional_data is the hero whose camera a boss map uses (-1: the stage camera).
	/// </summary>
	public IEnumerator LoadMap(string map_name, int additional_data)
	{
		cBattleView view = mController.View;

		AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(map_name, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		while (!op.isDone)
			yield return 0;

		// 새 씬의 오브젝트가 준비되도록 한 프레임 기다린다.
		yield return 0;

		CurrentMap = GameObject.FindWithTag("BattleMap");
		if (CurrentMap != null) NGUITools.SetLayer(CurrentMap, LayerMask.NameToLayer("Default"));

		MapParticles = GameObject.FindWithTag("BattleParticles");
		if (MapParticles != null) NGUITools.SetLayer(MapParticles, LayerMask.NameToLayer("Default"));

		BossMap = GameObject.FindWithTag("BossMap");

		view.MapName = map_name;
		view.MakeBattlePosition(map_name);
		view.MakeBattleCamera(map_name, additional_data);
	}
}

/*
 * Scene that only runs its base start and update, and goes back to the previous level.
 */
using UnityEngine;

public class cCallevoCheatShop : SceneManager
{
    public UIGrid mGrid;
    public GameObject mGridItem;

	public override void Start()
    {
		base.Start();
	}

	public override void Update()
    {
		base.Update();
	}

    void doBack()
    {
        SceneChanger.LoadLevelPrev();
    }
}

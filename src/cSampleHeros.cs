/*
 * Places sample hero actors on a battle position object, one ally and one enemy in each of five
 * grid slots. Start switches the component off and loads data only while it is still enabled.
 * Loading waits for GameData and then runs setGameData as a coroutine. Each slot's actor comes
 * from makeActor, which loads the hero's assets, parents the actor to the slot and sets its UI
 * sample view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cSampleHeros : MonoBehaviour {
    cBattlePosition mBattlePosision;

    void Start() {
        this.enabled = false;

        if (this.enabled == true) {
            GlobalData global_data = GlobalData.Instance;
            dataLoad();
        }
    }

    private void dataLoad() {
        if (GameData.Instance.isLoaded == true) {
            StartCoroutine(initGameData());
        } else {
            // The callback is set before Load is called, so it is already in place when loading
            // finishes.
            GameData.Instance.OnLoadComplete = delegate () {
                StartCoroutine(initGameData());
            };
            GameData.Instance.Load(null);
        }
    }

    private IEnumerator initGameData() {
        yield return StartCoroutine(setGameData());
    }

    private IEnumerator setGameData() {
        // If the data is not loaded yet, this yields once and ends without placing any actor.
        if (GameData.Instance.isLoaded == true) {

            GameObject obj = GameObject.FindWithTag("BattlePosition");
            mBattlePosision = obj.GetComponent<cBattlePosition>();
            if (mBattlePosision != null) {
                // Five x,y pairs on a three-column grid where pt = y * 3 + x. The pair (0,2) picks
                // slot 6 and (2,2) picks slot 8, giving slots 6, 0, 4, 8, 2.
                int[] pos = { 0, 2, 0, 0, 1, 1, 2, 2, 2, 0 };
                int[] hero_info_nos = { 1091, 1091, 1091, 1091, 1091 };

                for (int i = 0; i < 5; ++i) {
                    int x = pos[i * 2];
                    int y = pos[i * 2 + 1];
                    int pt = y * 3 + x;
                    makeActor(mBattlePosision.Ally[pt].transform, false, hero_info_nos[i]);
                    makeActor(mBattlePosision.Enemy[pt].transform, true, hero_info_nos[i]);
                }
            }
        } else {
            yield return 0;
        }
    }

    private cActor makeActor(Transform parent, bool bRotate, int hero_info_no) {
        cActorManager am = cActorManager.Instance;

        DataFormHero data = GameData.Instance.mHeros.GetHero(hero_info_no);
        if (data == null) {
            return null;
        }

        // Assets are loaded synchronously before MakeActor. Returns null when the hero record or
        // the actor cannot be obtained.
        am.LoadActorImmediately(data, cHeroInfo.EBossType.Normal, 0);

        cActor actor = am.MakeActor(data, cHeroInfo.EBossType.Normal, 0, true);
        if (actor == null) {
            return null;
        }
        actor.HeroInfo = new cHeroInfo(-1, data);

        actor.SetBattleView(null);
        actor.transform.parent = parent;
        actor.transform.localPosition = Vector3.zero;
        // Enemy actors are turned 180 degrees about the y axis to mirror the allies.
        actor.transform.localEulerAngles = new Vector3(0.0f, bRotate ? 180 : 0, 0.0f);
        actor.MakeUISample();

        GlobalData.TempSetScalePlacement(actor);
        GlobalData.SetHeroDefaultShader(actor);

        return actor;
    }
}

/*
 * Fills an evolution step box from the hero evolution table. It shows either two material slots or
 * one, labels the step number, and shows a silhouette when the evolved hero's status is "U".
 */
using UnityEngine;
using System.Collections.Generic;

public class cEvoInfoBox : MonoBehaviour {
	public cUIMonBookHeroEvolutionButton mSoloMats;
	public UILabel mLblStep;
	public cUIMonBookHeroEvolutionButton[] mMats = new cUIMonBookHeroEvolutionButton[2];
	public GameObject Silhouette;
	
	public void SetData(int hero_info, int step_index)
	{
		// The dictionary indexer throws if hero_info has no evolution entry.
		Dictionary<int, DataFormHeroEvo> all_evo_info = GameData.Instance.mHeroEvo.dic;
		bool need_two = all_evo_info[hero_info].needHero2InfoNo > 0;
		
		mMats[0].gameObject.SetActive(need_two);
		mMats[1].gameObject.SetActive(need_two);
		mSoloMats.gameObject.SetActive(!need_two);
		if (need_two)
		{
			mMats[1].setData(GameData.Instance.mHeros.GetHero(all_evo_info[hero_info].needHero2InfoNo));
			if (all_evo_info[hero_info].needHero1InfoNo > 0)
			{
				mMats[0].setData(GameData.Instance.mHeros.GetHero(all_evo_info[hero_info].needHero1InfoNo));
			}
		}
		else
		{
			// With one material, the solo slot was already activated above and stays active even
			// when needHero1InfoNo is 0; in that case it is simply not filled.
			if (all_evo_info[hero_info].needHero1InfoNo > 0)
			{
				mSoloMats.gameObject.SetActive(true);
				mSoloMats.setData(GameData.Instance.mHeros.GetHero(all_evo_info[hero_info].needHero1InfoNo));
			}
		}
		
		// The shown step is two above the index; for example, step_index 0 shows 2 followed by the
		// localized label.
		mLblStep.text = (step_index+2).ToString() + DataString.Get("UI_LABEL_MONBOOK_EVOLUTION_MAT");

		DataFormHero InfoNew = cDataUtil.GetDataFormHero(all_evo_info[hero_info].evoHeroInfoNo);
		if ( InfoNew != null )
		{
			bool CheckSillhouette = InfoNew.status == "U";
			
			Silhouette.SetActive(CheckSillhouette);
		}
		else
		{
			Silhouette.SetActive(false);
		}
	}
}

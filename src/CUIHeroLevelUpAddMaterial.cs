/*
 * Shows one hero chosen as level-up material as a list cell with face, grade and level, or a blank
 * cell when no hero is set. SetData fills the cell and registers it as an observer of the hero
 * level-up manager. When that manager reports this same hero removed, Reset blanks the cell and
 * unregisters it. A click passes the current hero, which may be null, to ClickCallback.
 */
using System;
using UnityEngine;

public class cUIHeroLevelUpAddMaterial : cUIScrollListBase, IObserver
{
	public delegate void MaterialHeroDelegate(cHeroInfo hero_info);
	public cUIHeroLevelUpAddMaterial.MaterialHeroDelegate ClickCallback;
	public UITexture Face;
	public UISprite Grade;
	public UILabel Level;
	private cHeroInfo mHeroInfo;
	public cHeroInfo HeroInfo
	{
		get
		{
			return this.mHeroInfo;
		}
	}
	public void SetData(cHeroInfo hero)
	{
		this.mHeroInfo = hero;
		this.BuildUI();
		cHeroDetailManager.Instance.HeroLevelUp.AddObserver(this);
	}
	public void BuildUI()
	{
		if (this.mHeroInfo == null)
		{
			this.Grade.gameObject.SetActive(false);
			this.Face.gameObject.SetActive(false);
			this.Level.text = string.Empty;
		}
		else
		{
			this.Face.gameObject.SetActive(true);
			this.Face.mainTexture = Util.getFaceTex(this.mHeroInfo.hero_data, this.mHeroInfo.CostumeInfo.costume_info_no);
			this.Face.color = new Color(1f, 1f, 1f);
			this.Grade.gameObject.SetActive(true);
			this.Grade.spriteName = this.mHeroInfo.getUIIconGrade();
			this.Grade.MakePixelPerfect();
			this.Level.text = LocalDefine.GetConcatString(new object[]
			{
				"Lv.",
				this.mHeroInfo.getUILevel()
			});
		}
	}
	/// <summary>
	/// Only material-hero notices are handled; others are ignored.
	/// </summary>
	public void UpdateSubject(cSubjectParam param)
	{
		if (param is cHeroLevelUpMaterialHeroParam)
		{
			this.UpdateMaterialUI(param as cHeroLevelUpMaterialHeroParam);
		}
	}
	/// <summary>
	/// Ignored for a blank cell or a notice about another hero; an add notice leaves the cell as it
	/// is.
	/// </summary>
	private void UpdateMaterialUI(cHeroLevelUpMaterialHeroParam param)
	{
		if (this.mHeroInfo == null)
		{
			return;
		}
		if (param.HeroInfo != this.mHeroInfo)
		{
			return;
		}
		if (!param.IsAdd)
		{
			this.Reset();
		}
	}
	public void Reset()
	{
		this.mHeroInfo = null;
		this.Level.text = string.Empty;
		this.Face.gameObject.SetActive(false);
		this.Grade.gameObject.SetActive(false);
		cHeroDetailManager.Instance.HeroLevelUp.RemoveObserver(this);
	}
	private void OnClickItem()
	{
		if (this.ClickCallback != null)
		{
			this.ClickCallback(this.mHeroInfo);
		}
	}
}

/*
 * Marker for another guild on the war score track: it only stores its rank entry, and shows its
 * info box while pressed.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIGuildWarGaugeInfoGuildBox : MonoBehaviour
{
	public UISprite HeroIcon;
	public GameObject InfoBox;
	public UILabel Name;
	public UILabel Score;

	cGuildWarGuildRankList.List mData;
	// Use this for initialization
	void Start ()
	{
		// Info box is hidden until OnHeroPress and hidden again on OnHeroRelease.
		this.InfoBox.SetActive(false);
	}

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Stores the entry only; no label or icon is filled from it here.
	/// </summary>
	public void SetData(cGuildWarGuildRankList.List data)
	{
		this.mData = data;
	}

	void OnHeroPress()
	{
		this.InfoBox.SetActive(true);
	}

	void OnHeroRelease()
	{
		this.InfoBox.SetActive(false);
	}
}

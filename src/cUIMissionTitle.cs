/*
 * When the popup starts, it plays the "mission_title" animation with battle speed locked and
 * timeScale at 1. Afterwards it unlocks speed, reapplies the stored speed, calls OnFinish and
 * closes. SetData picks the title sprite, description and widget colors by mission type, and a
 * Normal mission finishes at once.
 */
using UnityEngine;
using System.Collections;

public class cUIMissionTitle : PopupBase
{
	public UISprite Title;
	public UILabel Description;

	/// <summary>
	/// One color applied to a group of widgets. A ColorSet holds these groups for one mission type.
	/// </summary>
	[System.Serializable]
	public class WidgetColor
	{
		public Color Color;
		public UIWidget[] Widgets;
	}
	[System.Serializable]
	public class ColorSet
	{
		public WidgetColor[] ColorSets;
	}
	/// <summary>
	/// Indexed by the mission type value minus 2, so it needs an entry for every non-Normal type
	/// that can reach SetColor.
	/// </summary>
	public ColorSet[] Missions;
	
	public delegate void FinishDelegate();
	public FinishDelegate OnFinish;

	public override void Start()
	{
		base.Start();
		cBattleTimer.LockSpeed	= true;
		// With timeScale at 1, the WaitForSeconds in PlayAnimation lasts exactly the clip length.
		Time.timeScale			= 1.0f;
		
		StartCoroutine(PlayAnimation());
	}

	private void Finish()
	{
		// The lock is released before the stored cBattleTimer.Speed is reapplied.
		cBattleTimer.LockSpeed	= false;
		cBattleTimer.SetSpeedOnly(cBattleTimer.Speed);
		
		if ( this.OnFinish != null )
		{
		   	this.OnFinish();
		}
		
		this.ClosePopup();
	}

	public void SetData(int mission_info_no)
	{
		DataFormMission dataMission = GameData.Instance.mMission.Get(mission_info_no);
	
		DataFormMission.EMissionType type = (DataFormMission.EMissionType)dataMission.mission_type;
		// A Normal mission shows no title: OnFinish runs and the popup closes right away.
		if(type == DataFormMission.EMissionType.Normal)
		{
			this.Finish();
			return;
		}
		
		this.SetTitle(type);
		this.SetDescription(dataMission.mission_desc);
		// Example: a type whose value is 2 uses Missions[0].
		this.SetColor((int)type - 2);
	}
	
	private void SetTitle(DataFormMission.EMissionType mission_type)
	{
		switch ( mission_type )
		{
		case DataFormMission.EMissionType.Normal:		
			break;
			
		case DataFormMission.EMissionType.TimeAttack:	
			this.Title.spriteName = "cs_mission_title_timeattack";
			break;
			
		case DataFormMission.EMissionType.Defence:		
			this.Title.spriteName = "cs_mission_title_defense";
			break;
			
		case DataFormMission.EMissionType.ProtectHero:	
			this.Title.spriteName = "cs_mission_title_protect_hero";
			break;
			
		case DataFormMission.EMissionType.TargetKill:	
			this.Title.spriteName = "cs_mission_title_target_kill";
			break;
			
		case DataFormMission.EMissionType.CommandBlock:		
			this.Title.spriteName = "cs_mission_title_panelty";
			break;
			
		case DataFormMission.EMissionType.SkillBlock:
			this.Title.spriteName = "cs_mission_title_panelty";
			break;
			
		case DataFormMission.EMissionType.ObjectKill:
			this.Title.spriteName = "cs_mission_title_object_kill";
			break;
			
		case DataFormMission.EMissionType.Penalty:
			this.Title.spriteName = "cs_mission_title_panelty";
			break;

		case DataFormMission.EMissionType.DeathCounter:
			this.Title.spriteName = "cs_mission_title_panelty";
			break;
			
		case DataFormMission.EMissionType.HideAndSeek:
			this.Title.spriteName = "cs_mission_title_panelty";
			break;

		case DataFormMission.EMissionType.Overkill:
			this.Title.spriteName = "cs_mission_title_panelty";
			break;
		}
		
		// Resizes the title widget to the chosen sprite's native size, since the sprites can
		// differ in size.
		this.Title.MakePixelPerfect();
	}
	
	private void SetDescription(string desc)
	{
		this.Description.text = desc;
	}
	
	private void SetColor(int index)
	{
		ColorSet widgetColor = this.Missions[index];
		for ( int i = 0; i < widgetColor.ColorSets.Length; ++i )
		{
			WidgetColor tempColor = widgetColor.ColorSets[i];

			for ( int j = 0; j < tempColor.Widgets.Length; ++j )
			{
				UIWidget widget = tempColor.Widgets[j];
				widget.color = tempColor.Color;
			}
		}
	}
	
	private IEnumerator PlayAnimation()
	{
		string animation_name = "mission_title";
		// The Animation component must hold a clip named mission_title; Finish waits for that
		// clip's length.
		AnimationClip	clip = GetComponent<Animation>().GetClip(animation_name);
		GetComponent<Animation>().Play(animation_name);
		yield return new WaitForSeconds(clip.length);
		this.Finish();
	}
}

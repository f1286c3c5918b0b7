/*
 * Holds the scene markers for battle slots and maps grid coordinates to them. Each side has grids
 * for the normal, attack and defence formations, a middle row, and combo markers. Grids are flat
 * arrays indexed j*Width+i, with Width and Height taken from Positioning. Set lays out the normal
 * grids, middle rows and combo markers from Gap and the distances; Mirror copies the ally markers
 * onto the enemy ones by flipping z. In play mode, Awake hides the marker parents and fills in
 * camera defaults, and GetPosition adds a hero's pivot.
 */
using UnityEngine;

/// <summary>
/// Awake also runs in the editor, which is why it checks Application.isPlaying before hiding
/// markers or filling defaults.
/// </summary>
[ExecuteInEditMode]
public class cBattlePosition : MonoBehaviour
{
	// 카메라 뷰 속성
	public Transform LookAt;
	public Vector3 BaseCameraPosition;
	public Vector3 BaseCameraRotate;
	public float BaseCameraFOV;

	// 폴드 속성
	[HideInInspector]public bool IsAllyFoldout = false;
	[HideInInspector]public bool IsAllyFormationAtkFoldout = false;
	[HideInInspector]public bool IsAllyFormationDefFoldout = false;

	[HideInInspector]public bool IsEnemyFoldout = false;
	[HideInInspector]public bool IsEnemyFormationAtkFoldout = false;
	[HideInInspector]public bool IsEnemyFormationDefFoldout = false;

	[HideInInspector]public bool IsComboFoldout = false;

	public GameObject AllyParent;
	public GameObject[] Ally;
	public GameObject[] AllyMiddle;
	public GameObject AllyFormationAtkParent;
	public GameObject[] AllyFormationAtk;
	public GameObject AllyFormationDefParent;
	public GameObject[] AllyFormationDef;
	public GameObject AllyOurCenter;

	public GameObject EnemyParent;
	public GameObject[] Enemy;
	public GameObject[] EnemyMiddle;
	public GameObject EnemyFormationAtkParent;
	public GameObject[] EnemyFormationAtk;
	public GameObject EnemyFormationDefParent;
	public GameObject[] EnemyFormationDef;
	public GameObject EnemyOurCenter;

	public GameObject ComboSkillParent;
	public GameObject[] Combo2Position;
	public GameObject[] Combo3Position;
	
	
	// 포지셔닝도 데이터로 가져가면 테스트를 할 수가 없으니...
	
	public Vector2 Positioning;
	/// <summary>
	/// Gap.x spaces the columns and Gap.y the rows. CenterDistance is the z distance from this
	/// transform to each side's front row, and MiddleDistance moves the middle row off the front
	/// row toward the center.
	/// </summary>
	public Vector2 Gap;
	public float CenterDistance;
	public float MiddleDistance;
	
	/// <summary>
	/// Both values truncate Positioning. Every grid array needs at least Width*Height entries.
	/// </summary>
	public int Width { get { return (int)Positioning.x; } }
	public int Height { get { return (int)Positioning.y; } }
	
	// 이 함수를 실행시키면
	// 배틀 포지션들이 변하지만...
	// 이후의 데이터를 사용할 수가 없게 되므로
	// 원래 수치는 저장하도록 해야 한다.
	public void Set()
	{
		int Width = (int)Positioning.x;
		int Height = (int)Positioning.y;
	    
		// The cast truncates half the width. Width 3 gives 1, so the ally columns fall at -Gap.x,
		// 0 and +Gap.x. Width 4 gives 2, so they fall at -2, -1, 0 and +1 times Gap.x. Enemy
		// columns run the other way, so column i of each side has opposite x.
		float posx = -(int)(Width*0.5f)*Gap.x;
		float posz = -CenterDistance;
		float enx = (int)(Width*0.5f)*Gap.x;
		float enz = CenterDistance;
		for(int j=0;j<Height;++j)
		{
			for(int i=0;i<Width;++i)
			{
				// Ally rows step toward -z and enemy rows toward +z, each moving away from the
				// center and measured from this transform's position.
				Ally[j*Width+i].transform.position = this.transform.position + new Vector3(posx+(i)*Gap.x,0,posz+j*-Gap.y);
				Enemy[j*Width+i].transform.position = this.transform.position + new Vector3(enx+(i)*-Gap.x,0,enz+j*Gap.y);
			}
		}
		// The middle rows are placed from the front row, indices 0..Width-1, so AllyMiddle and
		// EnemyMiddle need Width entries.
		for(int i=0;i<Width;++i)
		{
			// 이 부분은 그냥 이렇게 강제로 해준다.
			AllyMiddle[i].transform.position = Ally[i].transform.position+new Vector3(0,0,MiddleDistance);
			EnemyMiddle[i].transform.position = Enemy[i].transform.position-new Vector3(0,0,MiddleDistance);
		}
		
		// Combo markers are set in absolute world coordinates around the origin, not offset by
		// this transform. The two-hero slots sit at ±Gap.x/2 and the three-hero slots at -Gap.x, 0
		// and +Gap.x.
		posx= -Gap.x*0.5f;
		for(int j=0;j<2;++j)
		{
			Combo2Position[j].transform.position = new Vector3(posx+(j)*Gap.x,0,0);
		}
		posx= -Gap.x;
		for(int j=0;j<3;++j)
		{
			Combo3Position[j].transform.position = new Vector3(posx+(j)*Gap.x,0,0);
		}
	}
	
	[ContextMenu("Mirror")]
	public void Mirror()
	{
		int Width = (int)Positioning.x;
		int Height = (int)Positioning.y;
		
		for(int i=0;i<Ally.Length;++i)
		{
			Vector3 pos = Ally[i].transform.position;
			pos.z = -pos.z;
			// For row r = i/Width and column c, this gives r*Width + (Width-1-c): the same row
			// with the column reversed. With Width 3, i=3 maps to 5 and i=4 maps to 4.
			int newi = 2*Width*(i/Width)+Width-1-i;
			Enemy[newi].transform.position = pos;
		}

		for(int i=0;i<AllyFormationAtk.Length;++i)
		{
			Vector3 pos = AllyFormationAtk[i].transform.position;
			pos.z = -pos.z;
			int newi = 2*Width*(i/Width)+Width-1-i;
			EnemyFormationAtk[newi].transform.position = pos;
		}		

		for(int i=0;i<AllyFormationDef.Length;++i)
		{
			Vector3 pos = AllyFormationDef[i].transform.position;
			pos.z = -pos.z;
			int newi = 2*Width*(i/Width)+Width-1-i;
			EnemyFormationDef[newi].transform.position = pos;
		}
		
		// Middle markers are reversed the same way, by index Width-1-i, so AllyMiddle must not be
		// longer than Width.
		for(int i=0;i<AllyMiddle.Length;++i)
		{
			Vector3 pos = AllyMiddle[i].transform.position;
			pos.z = -pos.z;
			EnemyMiddle[Width-i-1].transform.position = pos;
		}
	}
	
	void Awake () 
	{
		// 실행시에만...
		if(Application.isPlaying)
		{
			// 부모에 active 시켜서 한번에 처리한다.
			if(AllyParent!=null)
				AllyParent.SetActive(false);
			if(AllyFormationAtkParent!=null)
				AllyFormationAtkParent.SetActive(false);
			if(AllyFormationDefParent!=null)
				AllyFormationDefParent.SetActive(false);
			
			
			if(EnemyParent!=null)
				EnemyParent.SetActive(false);
			if(EnemyFormationAtkParent!=null)
				EnemyFormationAtkParent.SetActive(false);
			if(EnemyFormationDefParent!=null)
				EnemyFormationDefParent.SetActive(false);
		}
		
		if(Application.isPlaying)
		{
			// A zero vector or zero FOV counts as unset. Defaults are filled only in play mode, so
			// the values saved in the editor are left alone.
			if(BaseCameraPosition == Vector3.zero)
				BaseCameraPosition = new Vector3(10.4f,4,0);
			if(BaseCameraRotate == Vector3.zero)
				BaseCameraRotate = new Vector3(17,270,0);
			if(BaseCameraFOV == 0)
				BaseCameraFOV = 35;				
		}
	}

	/// <summary>
	/// For allies and huge bosses, the pivot is added as it is. Other enemies get x and z negated,
	/// matching the enemy grid, which Set lays out mirrored. For example, pivot (1,0.5,2) becomes
	/// (-1,0.5,-2) for a normal enemy.
	/// </summary>
	public Vector3 GetPosition(cHeroInfo hero)
	{
		Vector3 pos = GetPosition(hero.position.x, hero.position.y, hero.IsEnemy, hero.GetFormationType());
		if (hero.IsEnemy)
		{
			if (hero.BossType == cHeroInfo.EBossType.HugeBoss) // 이 경우는 예외로 해줘야 한다.
				pos += new Vector3(hero.hero_data.pivot_x, hero.hero_data.pivot_y, hero.hero_data.pivot_z);
			else
				pos += new Vector3(-hero.hero_data.pivot_x, hero.hero_data.pivot_y, -hero.hero_data.pivot_z);
		}
		else
		{
			pos += new Vector3(hero.hero_data.pivot_x, hero.hero_data.pivot_y, hero.hero_data.pivot_z);
		}
		return pos;
	}
	
	/// <summary>
	/// i is the column and j is the row.
	/// </summary>
	public Vector3 GetPosition(int i, int j, bool isEnemy, cBattleCoreBase.EFormationType type)
	{
		return isEnemy?
			GetEnemyPosition(i,j,type) :
				GetAllyPosition(i,j,type);
	}
	
	public Transform GetTransform(int i, int j, bool isEnemy, cBattleCoreBase.EFormationType type)
	{
		return isEnemy?
			GetEnemyTransform(i,j,type) : 
				GetAllyTransform(i,j,type);
	}
	
	/// <summary>
	/// Only this lookup defaults to Normal when no type is given. An unknown type falls back to the
	/// normal grid in all four lookups.
	/// </summary>
	public Vector3 GetAllyPosition(int i, int j, cBattleCoreBase.EFormationType type = cBattleCoreBase.EFormationType.Normal)
	{
		switch(type)
		{
        case cBattleCoreBase.EFormationType.Normal:
            return Ally[j*Width+i].transform.position;
        case cBattleCoreBase.EFormationType.Attack:
            return AllyFormationAtk[j*Width+i].transform.position;
        case cBattleCoreBase.EFormationType.Defence:
            return AllyFormationDef[j*Width+i].transform.position;
        default: return Ally[j*Width+i].transform.position;
		}
	}
	
	public Transform GetAllyTransform(int i, int j, cBattleCoreBase.EFormationType type)
	{
		switch(type)
		{
        case cBattleCoreBase.EFormationType.Normal:
            return Ally[j*Width+i].transform;
        case cBattleCoreBase.EFormationType.Attack:
            return AllyFormationAtk[j*Width+i].transform;
        case cBattleCoreBase.EFormationType.Defence:
            return AllyFormationDef[j*Width+i].transform;
        default: return Ally[j*Width+i].transform;
		}
	}

	public Vector3 GetEnemyPosition(int i, int j, cBattleCoreBase.EFormationType type)
	{
		switch(type)
		{
        case cBattleCoreBase.EFormationType.Normal:
            return Enemy[j*Width+i].transform.position;
        case cBattleCoreBase.EFormationType.Attack:
            return EnemyFormationAtk[j*Width+i].transform.position;
        case cBattleCoreBase.EFormationType.Defence:
            return EnemyFormationDef[j*Width+i].transform.position;
        default: return Enemy[j*Width+i].transform.position;
		}
	}

	public Transform GetEnemyTransform(int i, int j, cBattleCoreBase.EFormationType type)
	{
		switch(type)
		{
        case cBattleCoreBase.EFormationType.Normal:
            return Enemy[j*Width+i].transform;
        case cBattleCoreBase.EFormationType.Attack:
            return EnemyFormationAtk[j*Width+i].transform;
        case cBattleCoreBase.EFormationType.Defence:
            return EnemyFormationDef[j*Width+i].transform;
        default: return Enemy[j*Width+i].transform;
		}
	}

	/// <summary>
	/// Returns exactly what GetPosition returns for the same arguments.
	/// </summary>
	public Vector3 GetFrontPosition(int i, int j, bool isEnemy, cBattleCoreBase.EFormationType type)
	{
		return GetPosition( i, j, isEnemy, type);
	}

	public Vector3 GetMiddlePosition(int i, bool isEnemy)
	{
		return isEnemy?GetEnemyMiddlePosition(i):GetAllyMiddlePosition(i);
	}

	public Vector3 GetAllyMiddlePosition(int i)
	{
		return AllyMiddle[i].transform.position;
	}
	
	public Vector3 GetEnemyMiddlePosition(int i)
	{
		return EnemyMiddle[i].transform.position;
	}
	
	/// <summary>
	/// Enemy combo slots are taken in reverse; for example, with two heroes, i=0 reads slot 1. Any
	/// heroCount other than 2 uses the three-slot array, so i must be below 3.
	/// </summary>
	public Vector3 GetComboSkillPosition(int heroCount, int i, bool isEnemy)
	{
		if(heroCount==2)
			return Combo2Position[isEnemy?2-i-1:i].transform.position;
		else
			return Combo3Position[isEnemy?3-i-1:i].transform.position;
	}
}

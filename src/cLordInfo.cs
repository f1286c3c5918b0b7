/*
 * Holds a lord's data form (looked up by lord number), its level and its exp. The level can come
 * from a plain number or from a JSON object that may also carry exp.
 */
using UnityEngine;
using LitJson;

public class cLordInfo
{
	private DataFormLord mForm;
	private int	mLevel;
	private int	mExp;
	public	int mTalentMaxPoint = 0;		//	해당 로드 레벨에서 주어지는 달란트 수치 값
    public	int mlordInfoNo;

	public cLordInfo(int lordInfoNo, int level)
	{
		mlordInfoNo = lordInfoNo;		
		mForm = GameData.Instance.mLords.GetLord( lordInfoNo );
		// A level of 0 or less becomes 1, so a friend or profile lord never shows level 0.
		if(level>0){
			Level = level;
		}
		else{
			Level = 1;	//데이터에러에 대비 기본은 레벨 1
		}
	}

	/// <summary>
	/// If data is null, Level and Exp keep their default of 0. If exp is missing, a popup is shown
	/// and Exp stays 0.
	/// </summary>
	public cLordInfo(int lordInfoNo, LitJson.JsonData data)
	{	
		mForm = GameData.Instance.mLords.GetLord( lordInfoNo );

		if ((data != null))
		{
			Level = (int)data["level"];
			if (data.Contains("exp"))
			{
				Exp = (int)data["exp"];
			}
			else
			{
				Popup.Show("cLordInfo : exp is not Contains");
			}
		}

	}
	
	public DataFormLord Form { get { return mForm; } }
	public int Level
	{ 
		get
		{
			return mLevel;
		}

		set
		{
			
			mLevel = value;
		}
	}

	public int Exp { get { return mExp; } set { mExp = value; } }
}

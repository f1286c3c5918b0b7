/*
 * Stores additive entries keyed by add_no and builds their description text. The template from Get
 * has its <>ADDVALUE<>, <>ADDTURN<> and <>ADDRATE<> placeholders replaced with numbers, with rates
 * capped at 100. The two-value overload writes each placeholder as the first value followed by the
 * signed difference to the second.
 */
using UnityEngine;
using System.Collections.Generic;

/** 
 * @brief アディテイブデータ
*/
public class DataAdditive : IZenreroData
{
    private Dictionary<int, DataFormAdditive> list = new Dictionary<int, DataFormAdditive>();

    public DataAdditive()
    {
    }

    #region APIメソッド
    /** 
     * @brief アディテイブ情報を登録する
     * @param form アディテイブ情報
     * @return 登録に成功したか
	*/
    public bool Add(DataFormAdditive form)
    {
        // A duplicate add_no is rejected and the first entry is kept.
        if (list.ContainsKey(form.add_no))
        {
            return false;
        }
        list.Add(form.add_no, form);
        return true;
    }

    public DataFormAdditive Get(int addNo)
    {
        // An unknown number yields null instead of throwing.
        if (!list.ContainsKey(addNo))
        {
            return null;
        }
        return list[addNo];
    }

    public string GetAdditiveDesc(int addno, int addValue, int turn, int rate)
	{
        if (rate > 100)
		{
            rate = 100;
		}

		// An unknown addno makes Get return null, and reading desc then throws
		// NullReferenceException.
		string c = Get(addno).desc;
		rate = Mathf.Min( 100 , rate );
		
		c = c.Replace ("<>ADDVALUE<>", addValue.ToString ());
		c = c.Replace ("<>ADDTURN<>", turn.ToString ());
		return c.Replace ("<>ADDRATE<>", rate.ToString ());
	}

	public string GetAdditiveDesc(int addno, int addValue1, int turn1, int rate1 , int addValue2, int turn2, int rate2 )
	{
        if (rate1 > 100)
		{
            rate1 = 100;
		}
        if (rate2 > 100)
		{
            rate2 = 100;
		}

		string c = Get(addno).desc;
		rate1 = Mathf.Min( 100 , rate1 );
		rate2 = Mathf.Min( 100 , rate2 );
		
		c = c.Replace ("<>ADDVALUE<>", GetAddString (addValue1, addValue2 ));
		c = c.Replace ("<>ADDTURN<>", GetAddString (turn1, turn2 ));
		return c.Replace ("<>ADDRATE<>", GetAddString ( rate1,rate2) );
	}
	
	private string GetAddString( int v1 , int v2 )
	{
		// Example: v1 = 10, v2 = 15 gives "10(+5)"; v1 = 10, v2 = 7 gives "10(-3)", the minus
		// coming from add's own ToString; equal values give just "10".
		int add = v2 - v1;
        if (add == 0)
        {
            return v1.ToString();
        }

        if (add < 0)
		{
			return v1.ToString () + "(" + add.ToString () + ")";
		}
		else
		{
			return v1.ToString () + "(+" + add.ToString () + ")";
		}
	}

    // スキルの効果が確率UPするアディテイブか
    public bool IsTalentIncreaseRate(int add_no)
    {
        // Only add number 89 is listed, so this returns true for 89 and false for any other
        // number.
        int[] increase_add_nos =
        {
            89  ,
        };

        for (int i = 0; i < increase_add_nos.Length; i++)
        {
            if (increase_add_nos[i] == add_no)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region IZenreroData

    // リストのリセット
    public void Format()
    {
        // Replacing the dictionary drops every entry at once.
        list = new Dictionary<int, DataFormAdditive>();
    }
    #endregion
}

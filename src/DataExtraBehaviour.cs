/*
 * Groups extra-behaviour entries by mercenary: the outer dictionary maps mercenary_info_no to an
 * inner table that maps behaviour_info_no to the entry.
 */
using System.Collections.Generic;

public class DataExtraBehaviour
{
    /// <summary>
    /// One table per mercenary. Duplicate checks on behaviour_info_no apply only within it, so two
    /// mercenaries can register the same behaviour number.
    /// </summary>
    class ExtraBehaviours
    {
        Dictionary<int, DataFormExtraBehaviour> list = new Dictionary<int, DataFormExtraBehaviour>();

        public bool Add( DataFormExtraBehaviour form )
        {
			if (list.ContainsKey(form.behaviour_info_no)) {
				return false;
			}
			list.Add(form.behaviour_info_no, form);
			return true;
        }

		public bool ContainsKey(int behaviour_info_no)
		{
			return list.ContainsKey(behaviour_info_no);
		}
		
		public DataFormExtraBehaviour Get(int behaviour_info_no)
		{
			if (!list.ContainsKey(behaviour_info_no)) {
				return null;
			}
			return list[behaviour_info_no];
		}

		public List<DataFormExtraBehaviour> ToList() {
			List<DataFormExtraBehaviour> retList = new List<DataFormExtraBehaviour>();

			foreach( KeyValuePair<int, DataFormExtraBehaviour> pair in list )
			{
				retList.Add(pair.Value);
			}

			return retList;
		}
    }

	Dictionary<int, ExtraBehaviours> list = new Dictionary<int, ExtraBehaviours>();

    public bool Add( DataFormExtraBehaviour form )
    {
        if( !list.ContainsKey(form.mercenary_info_no) )
        {
            // The mercenary's table is created before the inner Add runs, so it exists even if
            // that Add then rejects a duplicate.
            list.Add(form.mercenary_info_no, new ExtraBehaviours());
        }
        
        return list[form.mercenary_info_no].Add(form);
    }
    
    // 追加行動を取得する
    public List<DataFormExtraBehaviour> Gets( int mercenary_info_no )
    {
		if( !list.ContainsKey(mercenary_info_no) )
        {
            // An unknown mercenary yields a new empty list rather than null, so callers can
            // iterate without checking.
            return new List<DataFormExtraBehaviour>();
        }
        return list[mercenary_info_no].ToList();
    }


    public void Format()
    {
		this.list = new Dictionary<int, ExtraBehaviours>();
    }
}

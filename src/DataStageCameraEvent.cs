/*
 * Stores stage camera event rows keyed by stage_event_camera_info_no. Get returns null for an
 * unknown number, and the parameterless ToList copies all rows unsorted. The camera_no overload
 * returns one camera's rows in ascending event number order. Format discards every row.
 */
using System;
using System.Collections.Generic;

public class DataStageCameraEvent
{
    private Dictionary<int, DataFormStageCameraEvent> list = new Dictionary<int, DataFormStageCameraEvent>();

    public bool Add(DataFormStageCameraEvent form)
    {
        // A repeated event number returns false and leaves the first row loaded in place.
        if (this.list.ContainsKey(form.stage_event_camera_info_no))
        {
            return false;
        }
        this.list.Add(form.stage_event_camera_info_no, form);
        return true;
    }

    public DataFormStageCameraEvent Get(int stage_event_camera_info_no)
    {
        if (!this.list.ContainsKey(stage_event_camera_info_no))
        {
            return null;
        }
        return this.list[stage_event_camera_info_no];
    }

    public void Format()
    {
        this.list = new Dictionary<int, DataFormStageCameraEvent>();
    }

    /// <summary>
    /// Builds a new list on each call. The row objects are shared with the dictionary, so a change
    /// to a row is seen through both.
    /// </summary>
    public List<DataFormStageCameraEvent> ToList()
    {
        List<DataFormStageCameraEvent> list = new List<DataFormStageCameraEvent>();
        using (Dictionary<int, DataFormStageCameraEvent>.Enumerator enumerator = this.list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, DataFormStageCameraEvent> current = enumerator.Current;
                list.Add(current.Value);
            }
        }
        return list;
    }

    /// <summary>
    /// Keeps only rows with the given camera_no. For example, rows 12, 10 and 11 for camera 4 come
    /// back as 10, 11, 12. A camera with no rows gives an empty list, not null.
    /// </summary>
    public List<DataFormStageCameraEvent> ToList(int camera_no)
    {
        List<DataFormStageCameraEvent> list = new List<DataFormStageCameraEvent>();
        using (Dictionary<int, DataFormStageCameraEvent>.Enumerator enumerator = this.list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, DataFormStageCameraEvent> current = enumerator.Current;
                if (current.Value.camera_no == camera_no)
                {
                    list.Add(current.Value);
                }
            }
        }
        list.Sort(new Comparison<DataFormStageCameraEvent>((DataFormStageCameraEvent x, DataFormStageCameraEvent y) => x.stage_event_camera_info_no.CompareTo(y.stage_event_camera_info_no)));
        return list;
    }
}

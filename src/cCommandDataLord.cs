/*
 * Command entry bound to a DataFormCommand record and an index; type casts the record's
 * command_type to ECommandType.
 */
using UnityEngine;

public class cCommandDataLord : cCommandDataBase
{
    /// <summary>
    /// コマンドの最大値以内の値
    /// </summary>
    public int index;

    public DataFormCommand form;

    public cCommandDataLord(int index, DataFormCommand form, bool is_user_team = true)
        : base(is_user_team)
    {
        this.index = index;
        this.form = form;
    }

    public ECommandType type { get { return (ECommandType)form.command_type; } }
}

/*
 * Base record for a command entry, holding its usage state, team side and block flag; it starts in
 * None and unblocked.
 */
using UnityEngine;

public class cCommandDataBase 
{
    public enum EState
    {
        None,   // インベントリ上使われている状態
        Reserve,// 支配射程内に入っているが、本陣選択でセレクトされた時に必要な数余りで使われていない状態
        Active, // 本陣が選択されて使われている状態
    }

    public EState state;

    public bool is_user_team;

    public bool is_block;

    public cCommandDataBase(bool is_user_team)
    {
        state = EState.None;
        this.is_user_team = is_user_team;
        this.is_block = false;
    }
}

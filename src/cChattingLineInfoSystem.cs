/*
 * System chat line, built only from text and a sequence, never the local user's own and typed
 * SYSTEM.
 */
using LitJson;

public class cChattingLineInfoSystem : cChattingLineInfoBase {
    public cChattingLineInfoSystem( string in_msg, int in_sequence ) : base( in_msg, in_sequence ) {}
    //---------------------------------------------
    public override bool			is_my_chat { get{ return false; }}
	public override cChatManager.EChatType chat_type { get{ return cChatManager.EChatType.SYSTEM; }}
	/// <summary>
	/// Zero marks no sending user.
	/// </summary>
	public override int UserNo => 0;
    //---------------------------------------------
}

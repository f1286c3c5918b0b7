/*
 * Notice chat line, built from text and a sequence or from JSON, reporting the NOTICE type and no
 * owner.
 */
using LitJson;

public class cChattingLineInfoNotice : cChattingLineInfoBase {
    public cChattingLineInfoNotice( string in_msg, int in_sequence ) : base( in_msg, in_sequence ) {}
    //---------------------------------------------
    public cChattingLineInfoNotice( LitJson.JsonData msg ) : base( msg ) {}
    //---------------------------------------------
    public override bool			is_my_chat 	{ get{ return false; }}
	public override cChatManager.EChatType	chat_type { get{ return cChatManager.EChatType.NOTICE; }}
	/// <summary>
	/// Zero user number: a notice has no sending user.
	/// </summary>
	public override int UserNo => 0;
    //---------------------------------------------
}

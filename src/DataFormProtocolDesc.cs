#region using

#endregion


/// <summary>
/// Protocol row whose key joins status and cmd with "_" to group records.
/// </summary>
public class DataFormProtocolDesc : IDataForm
{
	public string key;  // status+_+cmd  = group recode를 만든다.
	public int status;   // 클라->서버 : CTOS, 서버->클라-> STOC, 클라 브로드캐스트 : CTOC, 서버 브로드캐스트 : STOS 여부
	public int cmd;      // 프로토콜 번호
	public int desc;     // 프로토콜 번호 설명
	public int desc_debug;     // 프로토콜 번호 설명

	//binary
	public int parse(byte[] b, int pos)
	{
		// Each record is 12 bytes: two 4-byte ints then two 2-byte fields, read in this order.
		var total_len = 0;

		status = Util.atoi(b, pos);
		pos += 4;
		total_len += 4;
		
		cmd = Util.atoi(b, pos);
		pos += 4;
		total_len += 4;
		
		desc = Util.atos(b, pos);
		pos += 2;
		total_len += 2;
		
		desc_debug = Util.atos(b, pos);
		pos += 2;
		total_len += 2;

		// Key is built after parsing, so status 1 and cmd 20 give "1_20".
		key = status + "_" + cmd;
		// Returns bytes read so the caller can move to the next record.
		return total_len;
	}
}

using UnityEngine;

/// <summary>
/// Holds the maintenance state read from server.info; keys the JSON omits keep the constructor's
/// defaults.
/// </summary>
public class cServerCheck
{
	public bool			maintenance; 	// true-서비스/서버 점검 상태
	public bool			server_on;		//false-해당 세션 서버가 서버 점검 상태, true-해당 세션 서버가 정상서비스 상태.
	public string		message;		// popup에 보이는 메시지
	public string		link;			// "" or url
	
	public cServerCheck()
	{
		maintenance = false;
		server_on = false;
		message = string.Empty;
		link = string.Empty;
	}
}

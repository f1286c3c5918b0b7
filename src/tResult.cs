// The answer to one server request as cNetworkManager hands it to the result callback.
using LitJson;

public class tResult
{
	public int Status;
	public int CMD;
	public string Input;
	public JsonData ResultJson;
	public long ResponseTime;

	public tResult(int status, int cmd, string input, JsonData json, long responseTime)
	{
		Status = status;
		CMD = cmd;
		Input = input;
		if (json == null)
		{
			json = new JsonData();
			json.SetJsonType(JsonType.Object);
		}
		ResultJson = json;
		ResponseTime = responseTime;
	}

	public bool is_success { get { return Status == 200; } }

	/// <summary>
	/// 4xx: 프로토콜마다 정의된 오류, 결과 핸들러가 직접 처리한다.
	/// </summary>
	public bool is_defined_error { get { return Status >= 400 && Status < 500; } }

	/// <summary>
	/// 나머지 실패 (300/500/600/700대 서버 오류, 60001~ 로컬 통신 오류): cNetworkManager의 재시도 처리 대상.
	/// </summary>
	public bool is_global_error { get { return !is_success && !is_defined_error; } }
}

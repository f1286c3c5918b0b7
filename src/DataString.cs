// String table (strings.txt, key|value), and the static text lookup the whole UI uses.
using System;
using System.Collections.Generic;

public class DataString
{
	private Dictionary<string, string> list = new Dictionary<string, string>();

	public void Add(string key, string value)
	{
		list.Add(key, value);
	}

	public bool ContainString(string key)
	{
		return list.ContainsKey(key);
	}

	public void RemoveString(string key)
	{
		list.Remove(key);
	}

	// 키에 해당하는 문자열. replace는 "<>NAME<>", 값 의 쌍으로 치환한다.
	// A key that is not in the table gives the key itself.
	public static string Get(string key, params object[] replace)
	{
		string text;
		if (GameData.Instance.mString.list.TryGetValue(key, out text) == false)
		{
			return key;
		}

		for (int i = 0; replace != null && i + 1 < replace.Length; i += 2)
		{
			text = text.Replace(Convert.ToString(replace[i]), Convert.ToString(replace[i + 1]));
		}
		return text;
	}

	public static bool Contain(string key)
	{
		return GameData.Instance.mString.ContainString(key);
	}

	// 통신 에러 메시지: net_desc_info에서 응답 cmd와 상태의 행을 찾아 그 desc 번호의 문구(net_desc)를 준다.
	// 행이 없으면 알 수 없는 에러 문구에 상태 코드를 붙인다.
	public static string GetNetErrMsg(tResult res)
	{
		DataFormProtocolDesc desc = GameData.Instance.mProtocolDesc.Get(res.Status, res.CMD);
		if (desc != null)
		{
			return GameData.Instance.mNetDesc.getString(desc.desc);
		}
		return Get("NETWORK_TEXT_UNKNOWN_ERROR") + "\n(" + res.Status + ")";
	}
}

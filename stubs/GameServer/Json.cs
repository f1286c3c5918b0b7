// The game server's stand-in: small helpers to build replies and read request parameters with LitJson.
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	public static class Json
	{
		// Obj("key", value, "key", value ...): values are int, long, bool, string or JsonData.
		public static JsonData Obj(params object[] pairs)
		{
			JsonData data = new JsonData();
			data.SetJsonType(JsonType.Object);
			for (int i = 0; i + 1 < pairs.Length; i += 2)
				data[(string)pairs[i]] = Value(pairs[i + 1]);
			return data;
		}

		public static JsonData Arr<T>(IEnumerable<T> items, Func<T, JsonData> make)
		{
			JsonData data = new JsonData();
			data.SetJsonType(JsonType.Array);
			foreach (T item in items)
				data.Add(make(item));
			return data;
		}

		public static JsonData Empty() { return Arr(new JsonData[0], x => x); }

		static JsonData Value(object v)
		{
			if (v is JsonData) return (JsonData)v;
			if (v is int) return new JsonData((int)v);
			if (v is long) return new JsonData((long)v);
			if (v is bool) return new JsonData((bool)v);
			return new JsonData((string)v);
		}

		public static bool Has(JsonData data, string key)
		{
			return data != null && data.IsObject && ((IDictionary)data).Contains(key);
		}

		// A missing or mistyped parameter is the client's error: ParamError becomes status 600.
		public static int Int(JsonData data, string key)
		{
			if (!Has(data, key) || !(data[key].IsInt || data[key].IsLong)) throw new ParamError(key);
			return data[key].IsInt ? (int)data[key] : (int)(long)data[key];
		}

		public static string Str(JsonData data, string key)
		{
			if (!Has(data, key) || !data[key].IsString) throw new ParamError(key);
			return (string)data[key];
		}
	}

	public class ParamError : Exception
	{
		public ParamError(string key) : base("bad parameter " + key) { }
	}
}

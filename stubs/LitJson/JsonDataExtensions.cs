// Extension of the LitJson package (0.19.0): the two key tests the game calls on JsonData,
// handed on to the package's own ContainsKey. In the global namespace, as the game calls them
// in files that have no `using LitJson;`.
using LitJson;

public static class JsonDataExtensions
{
    public static bool ContainKey(this JsonData data, string key)
    {
        return data.ContainsKey(key);
    }

    public static bool Contains(this JsonData data, string key)
    {
        return data.ContainsKey(key);
    }
}

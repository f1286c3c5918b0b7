/// <summary>
/// Contract for readers that load a named file, binary or text, from an asset bundle operation and
/// report success.
/// </summary>
public interface IDBReader
{
    bool   Read(AssetBundleOperation loader);
    string file_name { get; }
    bool   is_bin { get; }
}

/// <summary>
/// Empty class whose only member is a public parameterless constructor.
/// </summary>
public class DataTypeAfter {
    public DataTypeAfter() {
    }
}

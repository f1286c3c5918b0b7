/// <summary>
/// Empty class whose only member is a public parameterless constructor.
/// </summary>
public class DataFieldName {
    public DataFieldName() {
    }
}

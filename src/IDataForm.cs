// Marker interface of every DataForm* table row.
public interface IDataForm
{
}

/*
 * Maps one immune number to an array of added numbers, which stays null until set.
 */
#region using
#endregion

public class DataFormImmuneType : IDataForm
{
    public int immune_no;
    public int[] immune_add_no = null;
}

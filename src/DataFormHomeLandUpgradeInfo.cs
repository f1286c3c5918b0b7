/*
 * Holds one home-land upgrade row: a value with its level bounds and a condition reference, with
 * no behavior.
 */
#region using
#endregion

public class DataFormHomeLandUpgradeInfo : IDataForm
{
    public int home_land_upgrade_info_no;
    public string name;                      // 명칭
	public int value;
	public int min_level;
	public int max_level;
	public int condition_info_no;
	public int condition_level;
}

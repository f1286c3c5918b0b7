/*
 * Holds one shop entry's values as public fields with no logic, so callers fill and read them
 * directly.
 */
using UnityEngine;

public class ShopItemData
{
    public int sortNo;
    public string productCode;
    public string name;
    public int productType;
    public int targetNo;
    public int amount;
    public int moneyType;
    public int primeCost;
    public int saleCost;
    public int bonus;
}

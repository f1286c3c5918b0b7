// Display text attached to an enum value, e.g. cBattleSimulateData.AttackType.
using System;

[AttributeUsage(AttributeTargets.Field)]
public class EnumMemberAttribute : Attribute
{
	public readonly string Text;

	public EnumMemberAttribute(string text)
	{
		Text = text;
	}
}

// Column indexes of the help_info table, as DBReaderHelp reads them (4 columns).
public enum eHelpInfoType
{
	HelpInfoNo,
	Title,
	Desc,
	Link,
}

// Reply of taking the seal (oksae tokens) of an occupied guild struggle space: which token item and how many were given.
using LitJson;

public class tGuildStruggleGetOksae
{
	public int token_item_no;
	public int token_item_info_no;
	public int add_token_cnt;

	public void Build(JsonData data)
	{
		token_item_no = (int)data["token_item_no"];
		token_item_info_no = (int)data["token_item_info_no"];
		add_token_cnt = (int)data["add_token_cnt"];
	}
}

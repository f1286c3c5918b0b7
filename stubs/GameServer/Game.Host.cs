// The game server's stand-in: the host's commands (the push key).
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		partial void AddHost()
		{
			// The client registers its push key as soon as it has a user number, right after register and before it logs in:
			// the account is the user number with its sns id.
			mOpen[ServerCmd.PUSH_KEY_REGIST] = r =>
			{
				Account a;
				if (!mByUser.TryGetValue(Json.Int(r, "user_no"), out a) || a.SnsUid != Json.Str(r, "kakao_id")) throw new Fail(404);
				a.PushKey = Json.Str(r, "push_key");
				return Json.Obj();
			};
		}
	}
}

// The game server's stand-in: the social area's commands (attendance, mail, friends, chat, achievements, monster book, events).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class Game
	{
		// The attendance board (a setting of the server): each day's reward as {reward type (Types.REWARD_TYPE_*), item, count}.
		static readonly int[][] AttendanceBoard = { new[] { 1, 20001, 1 }, new[] { 1, 20003, 1 }, new[] { 1, 20002, 1 }, new[] { 1, 20001, 2 },
			new[] { 1, 20003, 2 }, new[] { 1, 20002, 2 }, new[] { 1, 20001, 3 } };
		const int MailReward = 11;	// a mail's type: 10 or below is text, above carries its reward

		partial void AddSocial()
		{
			On(ServerCmd.GET_ATTENDANCE_BOARD, (a, r) => Json.Obj("attendance_cnt", a.AttendanceCount,
				"attendance_reward", Json.Arr(Enumerable.Range(0, AttendanceBoard.Length), i => Json.Obj("day_n", i + 1, "target_type", AttendanceBoard[i][0],
					"target_info_no", AttendanceBoard[i][1], "target_cnt", AttendanceBoard[i][2], "icon_sprite_name", ItemIcon(AttendanceBoard[i][1])))));
			On(ServerCmd.SET_ATTENDANCE, SetAttendanceSocial);
			On(ServerCmd.MESSAGE_LIST, (a, r) => Json.Obj("message_list", Json.Arr(a.Mails, m => Json.Obj("message_no", m.No, "message_type", m.Type,
				"send_user_no", m.SendUserNo, "nickname", m.Nick, "leader_mercenary_info_no", m.LeaderInfoNo, "msg", m.Msg, "target_type", m.TargetType,
				"target_info_no", m.InfoNo, "target_cnt", m.Count, "is_new", m.New ? 1 : 0, "expire_date", m.Expire))));
			On(ServerCmd.GET_MESSAGE_ITEM, ReceiveMail);
			On(ServerCmd.DELETE_TEXT_MESSAGE, (a, r) =>
			{
				int no = Json.Int(r, "message_no");
				if (a.Mails.RemoveAll(m => m.No == no && m.Type <= MailText) == 0) throw new Fail(402);	// no such text
				return Json.Obj();
			});
			On(ServerCmd.MONBOOK_LIST, (a, r) => Json.Obj(
				"monsters", Json.Arr(a.Heroes.Select(h => h.InfoNo).Distinct(), n => Json.Obj("mercenary_info_no", n)),
				"groups", Json.Arr(a.BookRewards, n => Json.Obj("group_no", n)),
				"equips", Json.Arr(a.Equips.Select(e => e.InfoNo).Distinct(), n => Json.Obj("equip_info_no", n))));
			On(ServerCmd.MONBOOK_RECIEVE, BookReward);

			On(ServerCmd.FRIEND_LIST, (a, r) => Json.Obj("friends", Json.Arr(FriendsOf(a), f => Player(f, a))));
			On(ServerCmd.FRIEND_INVITATIONS, (a, r) =>
			{
				if (Json.Int(r, "list_type") != 1) throw new Fail(ParamErr);	// 1: the invitations the account received
				return Json.Obj("invitations", Json.Arr(a.Invites.Select(n => mByUser[n]), f => Player(f, a)));
			});
			On(ServerCmd.FRIEND_RECOMMEND_LIST_NONE_FIELD, (a, r) => Json.Obj("list", Json.Arr(Strangers(a).Take(Json.Int(r, "cnt")), f => Player(f, a))));
			On(ServerCmd.FRIEND_SERCH, (a, r) =>
			{
				string nick = Json.Str(r, "nick");
				Account f = mByUser.Values.FirstOrDefault(x => x.Nick == nick && !x.Withdrawn);
				if (f == null) throw new Fail(404);
				return Player(f, a);
			});
			On(ServerCmd.FRIEND_INVITE, Invite);
			On(ServerCmd.FRIEND_INVITE_ACCEPT, (a, r) =>
			{
				Account f = Invited(a, r);
				if (a.Friends.Count >= FriendSlots || f.Friends.Count >= FriendSlots) throw new Fail(406);
				a.Invites.Remove(f.UserNo);
				f.Invites.Remove(a.UserNo);
				a.Friends.Add(f.UserNo);
				f.Friends.Add(a.UserNo);
				f.Notify.Add(Account.FriendNotify);
				return Json.Obj();
			});
			On(ServerCmd.FRIEND_INVITE_REJECT, (a, r) => { a.Invites.Remove(Invited(a, r).UserNo); return Json.Obj(); });
			On(ServerCmd.FRIEND_DELETE, (a, r) =>
			{
				Account f = Friend(a, Json.Int(r, "friend_user_no"));
				a.Friends.Remove(f.UserNo);
				f.Friends.Remove(a.UserNo);
				return Json.Obj();
			});
			On(ServerCmd.MESSAGE_SEND_HONOR, SendHonor);
			On(ServerCmd.VISIT_FRIEND, (a, r) =>
			{
				Account f;
				if (!mByUser.TryGetValue(Json.Int(r, "friend_user_no"), out f) || f.Withdrawn) throw new Fail(404);
				JsonData visit = Player(f, a);
				visit["mercenary_list"] = Json.Arr(Team(f), h => Json.Obj("mercenary_no", h.No, "mercenary_info_no", h.InfoNo, "exp", h.Exp, "status", "A"));
				return visit;
			});
		}

		// The heroes an account shows a visitor: its first party's (or, with none saved, its first five heroes), the leader among them.
		IEnumerable<Account.Hero> Team(Account f)
		{
			List<Account.Hero> team = f.Parties.Where(p => p.SortNo == 1).Select(p => f.Heroes.FirstOrDefault(h => h.No == p.HeroNo)).Where(h => h != null).ToList();
			if (team.Count == 0) team = f.Heroes.Take(5).ToList();
			Account.Hero leader = f.Leader;
			if (leader != null && !team.Contains(leader)) team.Insert(0, leader);
			return team.Take(5);
		}

		// Honor a friend's gift gives, once a day a friend: the giver earns it, the friend gets it by mail.
		const int FriendHonor = 10;

		IEnumerable<Account> FriendsOf(Account a) { return a.Friends.Select(n => mByUser[n]); }

		// The accounts the account may invite: not itself, not withdrawn, neither friends nor invited either way; the last seen first.
		IEnumerable<Account> Strangers(Account a)
		{
			return mByUser.Values.Where(x => x != a && !x.Withdrawn && !a.Friends.Contains(x.UserNo) && !a.Invites.Contains(x.UserNo) && !x.Invites.Contains(a.UserNo))
				.OrderByDescending(x => x.LastLogin);
		}

		// Another player as the friends screens read one: the lord, its level, the leader hero, how long ago it was seen.
		JsonData Player(Account f, Account me)
		{
			Account.Hero leader = f.Leader;
			int sent;
			return Json.Obj("user_no", f.UserNo, "nick_name", f.Nick, "thumbnail", "", "hero_no", f.LordNo, "hero_info_no", f.LordInfoNo, "level", f.LordLevel,
				"last_connect", Account.Now - f.LastLogin, "leader_mercenary_no", leader == null ? 0 : leader.No,
				"leader_mercenary_info_no", leader == null ? 0 : leader.InfoNo, "leader_mercenary_exp", leader == null ? 0 : leader.Exp,
				"is_send_honor", me.HonorSent.TryGetValue(f.UserNo, out sent) && sent == Account.Today ? 1 : 0, "use_friend_left_sec", 0, "is_real", 1);
		}

		// 404 no such player, 405 a friend already, 403 invited already (either way), 406 either friend list is full.
		JsonData Invite(Account a, JsonData r)
		{
			Account f;
			if (!mByUser.TryGetValue(Json.Int(r, "friend_user_no"), out f) || f == a || f.Withdrawn) throw new Fail(404);
			if (a.Friends.Contains(f.UserNo)) throw new Fail(405);
			if (f.Invites.Contains(a.UserNo) || a.Invites.Contains(f.UserNo)) throw new Fail(403);
			if (a.Friends.Count >= FriendSlots || f.Friends.Count >= FriendSlots) throw new Fail(406);
			f.Invites.Add(a.UserNo);
			f.Notify.Add(Account.InviteNotify);
			return Json.Obj();
		}

		// The player whose invitation the account holds; 404 none.
		Account Invited(Account a, JsonData r)
		{
			int no = Json.Int(r, "friend_user_no");
			if (!a.Invites.Contains(no)) throw new Fail(404);
			return mByUser[no];
		}

		// The account's friend; 404 not a friend.
		Account Friend(Account a, int no)
		{
			if (!a.Friends.Contains(no)) throw new Fail(404);
			return mByUser[no];
		}

		// 403 sent to this friend today already. The giver's honor total comes back.
		JsonData SendHonor(Account a, JsonData r)
		{
			Account f = Friend(a, Json.Int(r, "recv_user_no"));
			int sent;
			if (a.HonorSent.TryGetValue(f.UserNo, out sent) && sent == Account.Today) throw new Fail(403);
			a.HonorSent[f.UserNo] = Account.Today;
			Account.Item honor = a.GainItem(HonorItem, FriendHonor);
			f.SendMail(MailReward, a, "", Types.REWARD_TYPE_ITEM, HonorItem, FriendHonor);
			return Json.Obj("honor", honor.Count, "honor_item_no", honor.No);
		}

		// A monster book set's reward (monster_book_group_info), once every hero of the set is the account's: 404 no such set,
		// 403 a hero is missing, 402 taken already.
		JsonData BookReward(Account a, JsonData r)
		{
			int group = Json.Int(r, "group_index");
			string[] f = Rows("monster_book_group_info").FirstOrDefault(x => x.Length == 14 && x[0] == group.ToString() && x[13] == "A");
			if (f == null) throw new Fail(404);
			for (int i = 0; i < int.Parse(f[1]); i++)
				if (!a.Heroes.Any(h => h.InfoNo.ToString() == f[2 + i])) throw new Fail(403);
			if (a.BookRewards.Contains(group)) throw new Fail(402);
			a.BookRewards.Add(group);
			int type = int.Parse(f[7]), infoNo = int.Parse(f[8]), count = int.Parse(f[9]);
			return Json.Obj("reward_list", Json.Arr(new[] { Give(a, type, infoNo, count) }, x => x));
		}

		// A reward of the tables (target type Types.REWARD_TYPE_*) into the account: {target_type, target_info_no, target_no, target_cnt}.
		JsonData Give(Account a, int type, int infoNo, int count)
		{
			int no;
			if (type == Types.REWARD_TYPE_EQUIP)
			{
				a.Equips.Add(new Account.Equip { No = no = a.Equips.Select(x => x.No).DefaultIfEmpty(0).Max() + 1, InfoNo = infoNo });
				count = 1;
			}
			else if (type == Types.REWARD_TYPE_HERO)
			{
				a.Heroes.Add(new Account.Hero { No = no = a.Heroes.Select(x => x.No).DefaultIfEmpty(a.LordNo).Max() + 1, InfoNo = infoNo });
				count = 1;
			}
			else
				no = a.GainItem(infoNo, count).No;
			return Json.Obj("target_type", type, "target_info_no", infoNo, "target_no", no, "target_cnt", count);
		}

		const int MailText = 10;

		// receive_type 1-4: every reward mail of the mailbox's tab (all, honor, gifts, stamina); 9: the one mail message_no.
		// The rewards go to the account: honor and stamina as they are, items, equipment and heroes into the inventory. 401: none.
		JsonData ReceiveMail(Account a, JsonData r)
		{
			int type = Json.Int(r, "receive_type"), no = Json.Int(r, "message_no");
			if (type != 9 && (type < 1 || type > 4)) throw new Fail(ParamErr);
			List<Account.Mail> mails = a.Mails.Where(m => m.Type > MailText && (type == 9 ? m.No == no : InMailTab(m, type))).ToList();
			if (mails.Count == 0) throw new Fail(401);
			int addHonor = 0, addAp = 0;
			JsonData got = Json.Empty();
			foreach (Account.Mail m in mails)
			{
				a.Mails.Remove(m);
				if (m.TargetType == Types.REWARD_TYPE_ITEM && ItemType(m.InfoNo) == (int)cItemInfo.EItemType.HONOR)
					addHonor += m.Count;
				else if (m.TargetType == Types.REWARD_TYPE_ITEM && IsApItem(m.InfoNo))
					addAp += ItemAmount(m.InfoNo) * m.Count;
				else
					got.Add(Give(a, m.TargetType, m.InfoNo, m.Count));
			}
			Account.Item honor = addHonor > 0 ? a.GainItem(HonorItem, addHonor) : a.Items.FirstOrDefault(i => i.InfoNo == HonorItem);
			a.Ap += addAp;
			if (a.Mails.Count == 0) a.Notify.Remove(Account.MailNotify);
			return Json.Obj("gold", a.Gold, "star", a.Star, "ap", a.Ap, "honor", honor == null ? 0 : honor.Count, "honor_item_no", honor == null ? 0 : honor.No,
				"hero_card", 0, "yongok", a.DragonOrb, "add_gold", 0, "add_star", 0, "add_ap", addAp, "add_honor", addHonor, "add_yongok", 0,
				"receive_target_info_list", got, "message_list", Json.Arr(mails, m => Json.Obj("message_no", m.No)));
		}


		// The mailbox's tabs as the client sorts reward mail: 1 all, 2 honor, 3 gifts (items but honor and stamina, equipment,
		// heroes), 4 stamina.
		bool InMailTab(Account.Mail m, int tab)
		{
			if (m.TargetType != Types.REWARD_TYPE_ITEM) return tab == 1 || tab == 3;
			int itemType = ItemType(m.InfoNo);
			if (itemType < 0) return false;
			bool honor = itemType == (int)cItemInfo.EItemType.HONOR, ap = IsApItem(m.InfoNo);
			return tab == 1 || (tab == 2 && honor) || (tab == 4 && ap) || (tab == 3 && !honor && !ap);
		}

		bool IsApItem(int infoNo)
		{
			int t = ItemType(infoNo);
			return t == (int)cItemInfo.EItemType.AP || t == (int)cItemInfo.EItemType.AP_DONT_ALL_RECEIVE;
		}

		// One attendance a day, its reward sent to the mailbox; 403 (with the counts) when today's is taken already.
		JsonData SetAttendanceSocial(Account a, JsonData r)
		{
			if (a.AttendanceDay == Account.Today) throw new Fail(403);
			a.AttendanceDay = Account.Today;
			a.AttendanceCount++;
			if (a.AttendanceCount <= AttendanceBoard.Length)
			{
				int[] reward = AttendanceBoard[a.AttendanceCount - 1];
				a.SendMail(MailReward, null, "", reward[0], reward[1], reward[2]);
			}
			return Json.Obj("attendance_cnt", a.AttendanceCount, "attendance_new_cnt", a.AttendanceNewCount, "attendance_return_cnt", a.AttendanceReturnCount);
		}

		// An item's item_info row (eItemType columns), or null.
		string[] ItemInfoRow(int infoNo) { return Rows("item_info").FirstOrDefault(f => f.Length > (int)eItemType.ITEM_AMOUNT && f[1] == infoNo.ToString()); }
		string ItemIcon(int infoNo) { string[] f = ItemInfoRow(infoNo); return f == null ? "" : f[(int)eItemType.ICON]; }
		int ItemType(int infoNo) { string[] f = ItemInfoRow(infoNo); return f == null ? -1 : int.Parse(f[(int)eItemType.ITEM_TYPE]); }
		int ItemAmount(int infoNo) { string[] f = ItemInfoRow(infoNo); return f == null ? 0 : int.Parse(f[(int)eItemType.ITEM_AMOUNT]); }
	}
}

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
		const int ReturnAfterDays = 7;	// days without a login after which a player is a returning one
		const int MailReward = 11;	// a mail's type: 10 or below is text, above carries its reward

		partial void AddSocial()
		{
			On(ServerCmd.GET_ATTENDANCE_BOARD, (a, r) => Json.Obj("attendance_cnt", a.AttendanceCount,
				"attendance_reward", Json.Arr(Enumerable.Range(0, AttendanceBoard.Length), i => Json.Obj("day_n", i + 1, "target_type", AttendanceBoard[i][0],
					"target_info_no", AttendanceBoard[i][1], "target_cnt", AttendanceBoard[i][2], "icon_sprite_name", ItemIcon(AttendanceBoard[i][1])))));
			On(ServerCmd.SET_ATTENDANCE, SetAttendanceSocial);
			// A player back after ReturnAfterDays days without a login: its returning attendance starts.
			Func<JsonData, JsonData> login = mOpen[ServerCmd.LOGIN_SNS];
			mOpen[ServerCmd.LOGIN_SNS] = r =>
			{
				Account a;
				int last = mBySns.TryGetValue(Json.Str(r, "sns_uid"), out a) ? a.LastLogin : Account.Now;
				JsonData reply = login(r);
				if (Account.Now - last >= ReturnAfterDays * 86400)
				{
					a.AttendanceReturnCount = 0;
					a.EventRewardsTaken.RemoveWhere(k => k.StartsWith((int)cRewardInfo.EType.ReturnAttendance + ":"));
				}
				return reply;
			};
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
				return Json.Obj("invitations", Json.Arr(a.Invites.Select(n => mByUser[n]), f => Player(f, a, true)));
			});
			// The battle helpers of a stage: the players the account may meet, but those it used within the reuse time.
			On(ServerCmd.FRIEND_RECOMMEND_LIST, (a, r) =>
			{
				Json.Int(r, "field_info_no");
				return Json.Obj("list", Json.Arr(Strangers(a).Where(f => HelperLeft(a, f.UserNo) == 0).Take(Json.Int(r, "cnt")), f =>
				{
					JsonData helper = Player(f, a);
					helper["leader_mercenary_level"] = f.Leader == null ? 0 : HeroLevel(f.Leader);
					return helper;
				}));
			});
			// A stage battle's helper (friend_user_no, 0 for none): 411 while it is within its reuse time (or no player);
			// the start marks its time.
			Func<Account, JsonData, JsonData> start;
			if (mCommands.TryGetValue(ServerCmd.BATTLE_START, out start))
				On(ServerCmd.BATTLE_START, (a, r) =>
				{
					int helper = Json.Has(r, "friend_user_no") ? Json.Int(r, "friend_user_no") : 0;
					if (helper > 0 && (!mByUser.ContainsKey(helper) || HelperLeft(a, helper) > 0)) throw new Fail(411);
					JsonData reply = start(a, r);
					if (helper > 0) a.HelperUsed[helper] = Account.Now;
					reply["left_friend_reuse_sec"] = HelperLeft(a, helper);
					return reply;
				});
			// The reward events this server runs (the lord level event) and their rewards; other kinds (keep-alive) stay as
			// their area answers them.
			Func<Account, JsonData, JsonData> info = mCommands[ServerCmd.GET_EVENT_REWARD_INFO], detail, receive;
			On(ServerCmd.GET_EVENT_REWARD_INFO, (a, r) =>
			{
				JsonData others = info(a, r)["attendance_event_list"];
				JsonData events = Json.Arr(Enumerable.Range(0, others.Count).Where(i => (a.AttendanceReturnCount >= 0
					|| (int)others[i]["attendance_type"] != (int)cRewardInfo.EType.ReturnAttendance) && (a.AttendanceNewCount >= 0
					|| (int)others[i]["attendance_type"] != (int)cRewardInfo.EType.NewAttendance)), i => others[i]);
				events.Add(Json.Obj("attendance_type", (int)cRewardInfo.EType.LordLevel, "status", (int)cRewardInfo.EStatus.Active));
				return Json.Obj("attendance_event_list", events);
			});
			mCommands.TryGetValue(ServerCmd.GET_EVENT_REWARD_DETAIL_INFO, out detail);
			mCommands.TryGetValue(ServerCmd.RECEIVE_EVENT_REARD, out receive);
			On(ServerCmd.GET_EVENT_REWARD_DETAIL_INFO, (a, r) =>
			{
				if (Json.Int(r, "attendance_type") == (int)cRewardInfo.EType.LordLevel)
					return Json.Obj("attendance_event_detail_list", Json.Arr(LordLevelRewards, x => Json.Obj("idx", x[0], "target_type", x[1],
						"target_info_no", x[2], "target_cnt", x[3], "icon_sprite_name", ItemIcon(x[2]), "reward_status", (int)LordLevelReward(a, x[0]))));
				if (detail == null) throw new Fail(404);
				return detail(a, r);
			});
			On(ServerCmd.RECEIVE_EVENT_REARD, (a, r) =>
			{
				if (Json.Int(r, "attendance_type") != (int)cRewardInfo.EType.LordLevel)
				{
					if (receive == null) throw new Fail(404);
					return receive(a, r);
				}
				int idx = Json.Int(r, "idx");
				int[] reward = LordLevelRewards.FirstOrDefault(x => x[0] == idx);
				if (reward == null || LordLevelReward(a, idx) != tEventRewardDatailInfo.ERewardStatus.RewardWait) throw new Fail(401);
				a.EventRewards.Add(idx);
				a.SendMail(MailReward, null, "", reward[1], reward[2], reward[3]);
				return Json.Obj();
			});
			// The starter sets (jumping_reward_info), once, after the tutorial 11604: jumping_reward 0 may, 1 taken, 2 not yet.
			foreach (int cmd in new[] { ServerCmd.TUTORIAL_CHECK, ServerCmd.TUTORIAL_COMPLETE })
			{
				Func<Account, JsonData, JsonData> tutorial = mCommands[cmd];
				On(cmd, (a, r) => { JsonData reply = tutorial(a, r); reply["jumping_reward"] = JumpingReward(a); return reply; });
			}
			On(ServerCmd.RECEIVE_JUMPING_REWARD, (a, r) =>
			{
				int group = Json.Int(r, "group_info_no");
				List<string[]> rows = Rows("jumping_reward_info").Where(f => f.Length == 8 && f[1] == group.ToString()).ToList();
				if (rows.Count == 0) throw new Fail(404);
				if (JumpingReward(a) != (int)cTutorialManager.EReceiveReward.ReceivePossible) throw new Fail(403);
				a.JumpingRewardTaken = true;
				return Json.Obj("jumping_reward", JumpingReward(a), "reward_list", Json.Arr(rows, f => GiveReward(a, int.Parse(f[2]), int.Parse(f[3]), int.Parse(f[4]))));
			});
			// A hero summoned or a piece (or hero) made of grade ObtainGrade and above: a line for every player on the chat's
			// obtain channel, which names the player, where it was had and what.
			Func<Account, JsonData, JsonData> buy = mCommands[ServerCmd.BUY_SHOP_ITEM], make = mCommands[ServerCmd.PRODUCT_EQUIP];
			On(ServerCmd.BUY_SHOP_ITEM, (a, r) =>
			{
				JsonData reply = buy(a, r), heroes = reply["result"]["mercenaries"];
				string place = ShopRows().First(s => s.No == Json.Int(r, "shop_item_info_no")).F[4];
				for (int i = 0; i < heroes.Count; i++) Obtain(a, place, Types.REWARD_TYPE_HERO, (int)heroes[i]["mercenary_info_no"]);
				return reply;
			});
			On(ServerCmd.PRODUCT_EQUIP, (a, r) =>
			{
				JsonData reply = make(a, r);
				Obtain(a, MakePlace, (int)reply["target_type"], (int)reply["target_info_no"]);
				return reply;
			});
			On(ServerCmd.FRIEND_RECOMMEND_LIST_NONE_FIELD, (a, r) => Json.Obj("list", Json.Arr(Strangers(a).Take(Json.Int(r, "cnt")), f => Player(f, a, true))));
			On(ServerCmd.FRIEND_SERCH, (a, r) =>
			{
				string nick = Json.Str(r, "nick");
				Account f = mByUser.Values.FirstOrDefault(x => x.Nick == nick && !x.Withdrawn);
				if (f == null) throw new Fail(404);
				return Player(f, a, true);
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
			On(ServerCmd.ACHIEVE_LIST, (a, r) => Json.Obj("list", Json.Arr(Achieves(a), x => Json.Obj("achieve_group_no", x.Group, "achieve_level", x.Level,
				"achieve_cnt", x.Count, "status", x.Status))));
			On(ServerCmd.RECIEVE_ACHIEVE_REWARD, AchieveReward);
			On(ServerCmd.VISIT_FRIEND, (a, r) =>
			{
				Account f;
				if (!mByUser.TryGetValue(Json.Int(r, "friend_user_no"), out f) || f.Withdrawn) throw new Fail(404);
				JsonData visit = Player(f, a);
				visit["mercenary_list"] = Json.Arr(Team(f), h => Json.Obj("mercenary_no", h.No, "mercenary_info_no", h.InfoNo, "exp", h.Exp, "status", "A"));
				visit["guild_name"] = f.Guild == null ? "" : f.Guild.Name;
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

		// An achievement's state: its group's current level (the last one once all are taken), the count toward it, and
		// "C" complete (its reward waits), "I" in progress or "E" every level's reward taken.
		class Achieve { public int Group, Level, Count; public string Status; public string[] Row; }

		// The achieve_info rows of the groups whose count this server keeps (eAchieve columns: 0 info, 1 group, 2 level, 3 need,
		// 4 type, 11-13 reward), the account's state in each.
		List<Achieve> Achieves(Account a)
		{
			List<Achieve> list = new List<Achieve>();
			foreach (IGrouping<string, string[]> group in Rows("achieve_info").Where(f => f.Length == 15).GroupBy(f => f[1]))
			{
				int no = int.Parse(group.Key), level;
				int? count = AchieveCount(a, no);
				if (count == null) continue;
				if (!a.AchieveLevels.TryGetValue(no, out level)) level = 1;
				string[] row = group.FirstOrDefault(f => f[2] == level.ToString());
				bool done = row == null;
				if (done) row = group.OrderBy(f => int.Parse(f[2])).Last();
				list.Add(new Achieve { Group = no, Level = int.Parse(row[2]), Count = count.Value, Row = row,
					Status = done ? "E" : count.Value >= int.Parse(row[3]) ? "C" : "I" });
			}
			return list;
		}

		// What the account has done toward an achievement group (cAchieveItem.EGroup); null for a group this server keeps no count of.
		static int? AchieveCount(Account a, int group)
		{
			switch ((cAchieveItem.EGroup)group)
			{
				case cAchieveItem.EGroup.LordLevelUp: return a.LordLevel;
				case cAchieveItem.EGroup.GiftCount: return a.HonorGifts;
				case cAchieveItem.EGroup.AchieveCount: return a.AchieveRewards;
				case cAchieveItem.EGroup.FriendAdd: return a.Friends.Count;
				case cAchieveItem.EGroup.HeroGain: return a.Heroes.Count;
			}
			return null;
		}

		// receive_type 1: the group achieve_group_no's reward (401 no such achievement, 403 all taken, 408 not complete);
		// 2: every complete one of the achievement type achieve_group_no (an empty list when none is).
		JsonData AchieveReward(Account a, JsonData r)
		{
			int type = Json.Int(r, "receive_type"), no = Json.Int(r, "achieve_group_no");
			List<Achieve> list = Achieves(a);
			List<Achieve> taken;
			if (type == 1)
			{
				Achieve one = list.FirstOrDefault(x => x.Group == no);
				if (one == null) throw new Fail(401);
				if (one.Status == "E") throw new Fail(403);
				if (one.Status != "C") throw new Fail(408);
				taken = new List<Achieve> { one };
			}
			else if (type == 2)
				taken = list.Where(x => x.Status == "C" && x.Row[4] == no.ToString()).ToList();
			else
				throw new Fail(ParamErr);
			JsonData rewards = Json.Empty();
			foreach (Achieve x in taken)
			{
				a.AchieveLevels[x.Group] = x.Level + 1;
				a.AchieveRewards++;
				rewards.Add(GiveReward(a, int.Parse(x.Row[11]), int.Parse(x.Row[12]), int.Parse(x.Row[13])));
			}
			return Json.Obj("reward_list", rewards);
		}

		// The lord level event's rewards (a setting of the server): {lord level, reward type, item, count}.
		static readonly int[][] LordLevelRewards = { new[] { 2, 1, 20001, 2 }, new[] { 3, 1, 20002, 2 }, new[] { 5, 1, 20003, 3 } };

		static tEventRewardDatailInfo.ERewardStatus LordLevelReward(Account a, int level)
		{
			if (a.EventRewards.Contains(level)) return tEventRewardDatailInfo.ERewardStatus.RewardComplete;
			return a.LordLevel >= level ? tEventRewardDatailInfo.ERewardStatus.RewardWait : tEventRewardDatailInfo.ERewardStatus.DontAchieve;
		}

		const int JumpingTutorial = 11604;

		static int JumpingReward(Account a)
		{
			cTutorialManager.EReceiveReward state = a.JumpingRewardTaken ? cTutorialManager.EReceiveReward.Received
				: a.Tutorials.Contains(JumpingTutorial) ? cTutorialManager.EReceiveReward.ReceivePossible : cTutorialManager.EReceiveReward.CantReceive;
			return (int)state;
		}

		// How long a helper rests between two battles of the same account (a setting of the server).
		const int HelperReuseSeconds = 3600;

		// The seconds until the account may take the player as a helper again; 0 now.
		static int HelperLeft(Account a, int userNo)
		{
			int used;
			return a.HelperUsed.TryGetValue(userNo, out used) ? Math.Max(0, used + HelperReuseSeconds - Account.Now) : 0;
		}

		// Honor a friend's gift gives, once a day a friend: the giver earns it, the friend gets it by mail.
		const int FriendHonor = 10;

		IEnumerable<Account> FriendsOf(Account a) { return a.Friends.Select(n => mByUser[n]); }

		// The accounts the account may invite: not itself, not withdrawn, neither friends nor invited either way; the last seen first.
		IEnumerable<Account> Strangers(Account a)
		{
			return mByUser.Values.Where(x => x != a && !x.Withdrawn && !a.Friends.Contains(x.UserNo) && !a.Invites.Contains(x.UserNo) && !x.Invites.Contains(a.UserNo))
				.OrderByDescending(x => x.LastConnect);
		}

		// Another player as the friends screens read one: the lord, its level, the leader hero, how long ago it was seen (seconds, or
		// whole days for the rows that print it as days: the invitations', the suggestions' and the search's).
		JsonData Player(Account f, Account me, bool days = false)
		{
			Account.Hero leader = f.Leader;
			int sent;
			return Json.Obj("user_no", f.UserNo, "nick_name", f.Nick, "thumbnail", "", "hero_no", f.LordNo, "hero_info_no", f.LordInfoNo, "level", f.LordLevel,
				"last_connect", (Account.Now - f.LastConnect) / (days ? 86400 : 1), "leader_mercenary_no", leader == null ? 0 : leader.No,
				"leader_mercenary_info_no", leader == null ? 0 : leader.InfoNo, "leader_mercenary_exp", leader == null ? 0 : leader.Exp,
				"is_send_honor", me.HonorSent.TryGetValue(f.UserNo, out sent) && sent == Account.Today ? 1 : 0, "use_friend_left_sec", HelperLeft(me, f.UserNo), "is_real", 1);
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
			a.HonorGifts++;
			Account.Item honor = a.AddItem(HonorItem, FriendHonor);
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
			return Json.Obj("reward_list", Json.Arr(new[] { GiveReward(a, type, infoNo, count) }, x => x));
		}

		const int MailText = 10;

		// receive_type 1-4: every reward mail of the mailbox's tab (all, honor, gifts, stamina); 9: the one mail message_no; 5: that
		// mail's choice coupon, for the hero or piece choice_info_no.
		// The rewards go to the account: honor and stamina as they are, items, equipment and heroes into the inventory. 401: none.
		JsonData ReceiveMail(Account a, JsonData r)
		{
			int type = Json.Int(r, "receive_type"), no = Json.Int(r, "message_no");
			if (type != 9 && (type < 1 || type > 5)) throw new Fail(ParamErr);
			List<Account.Mail> mails = a.Mails.Where(m => m.Type > MailText && (type >= 5 ? m.No == no : InMailTab(m, type))).ToList();
			if (mails.Count == 0) throw new Fail(401);
			int addHonor = 0, addAp = 0;
			JsonData got = Json.Empty();
			foreach (Account.Mail m in mails)
			{
				JsonData pick = type == 5 ? ChoiceCoupon(a, m, Json.Int(r, "choice_info_no")) : null;
				a.Mails.Remove(m);
				if (pick != null)
					got.Add(pick);
				else if (m.TargetType == Types.REWARD_TYPE_ITEM && ItemType(m.InfoNo) == (int)cItemInfo.EItemType.HONOR)
					addHonor += m.Count;
				else if (m.TargetType == Types.REWARD_TYPE_ITEM && IsApItem(m.InfoNo))
					addAp += ItemAmount(m.InfoNo) * m.Count;
				else
					got.Add(GiveReward(a, m.TargetType, m.InfoNo, m.Count));
			}
			Account.Item honor = addHonor > 0 ? a.AddItem(HonorItem, addHonor) : a.Items.FirstOrDefault(i => i.InfoNo == HonorItem);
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
			// The new player's and the returning player's attendance days (event_reward_info's types 2 and 3).
			int newDay = StampEventDay(a, (int)cRewardInfo.EType.NewAttendance, ref a.AttendanceNewCount);
			int returnDay = StampEventDay(a, (int)cRewardInfo.EType.ReturnAttendance, ref a.AttendanceReturnCount);
			return Json.Obj("attendance_cnt", a.AttendanceCount, "attendance_new_cnt", newDay, "attendance_return_cnt", returnDay);
		}

		// An attendance event's next day (idx the day): its rewards mailed, marked taken; the day, or -1 when the account is in none.
		// It ends at the attendance after its last day.
		int StampEventDay(Account a, int type, ref int count)
		{
			List<string[]> days = EventRewardRows().Where(f => f[0] == type.ToString()).ToList();
			if (count >= days.Select(f => int.Parse(f[1])).DefaultIfEmpty(0).Max()) count = -1;
			if (count < 0) return -1;
			int day = ++count;
			a.EventRewardsTaken.Add(EventRewardKey(type, day));
			foreach (string[] f in days.Where(f => f[1] == day.ToString()))
				a.SendMail(MailReward, null, "", int.Parse(f[3]), int.Parse(f[4]), int.Parse(f[5]));
			return day;
		}

		const int ObtainGrade = 4;
		const string MakePlace = "the Workshop";

		// The obtain line (as cChattingLineInfoObtain parses it) of a hero or piece of grade ObtainGrade and above.
		void Obtain(Account a, string place, int type, int infoNo)
		{
			string[] row = type == Types.REWARD_TYPE_HERO ? HeroKind(infoNo) : type == Types.REWARD_TYPE_EQUIP ? EquipRow(infoNo) : null;
			if (row == null || Obtained == null) return;
			bool hero = type == Types.REWARD_TYPE_HERO;
			if (Int(row[hero ? (int)eHeroInfoDBType.GRADE : 4]) < ObtainGrade) return;
			string tag = hero ? "MN" : "EN";
			Obtained("<UN:" + a.UserNo + ">" + a.Nick + "</UN> at <PN>" + place + "</PN> got <" + tag + ":" + infoNo + ">"
				+ row[hero ? (int)eHeroInfoDBType.REAL_NAME : 1] + "</" + tag + ">!");
		}

		// An item's item_info row (eItemType columns), or null.
		string[] ItemInfoRow(int infoNo) { return Rows("item_info").FirstOrDefault(f => f.Length > (int)eItemType.ITEM_AMOUNT && f[1] == infoNo.ToString()); }
		string ItemIcon(int infoNo) { string[] f = ItemInfoRow(infoNo); return f == null ? "" : f[(int)eItemType.ICON]; }
		int ItemType(int infoNo) { string[] f = ItemInfoRow(infoNo); return f == null ? -1 : int.Parse(f[(int)eItemType.ITEM_TYPE]); }
		int ItemAmount(int infoNo) { string[] f = ItemInfoRow(infoNo); return f == null ? 0 : int.Parse(f[(int)eItemType.ITEM_AMOUNT]); }
	}
}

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

		// An item's icon: its item_info row's icon column.
		string ItemIcon(int infoNo)
		{
			string[] row = Rows("item_info").FirstOrDefault(f => f.Length > 8 && f[1] == infoNo.ToString());
			return row == null ? "" : row[8];
		}
	}
}

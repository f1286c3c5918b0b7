/*
 * Friends list screen. setData parses the server's friend array into cFriendInfo records, sorts
 * them by level descending and hands them to the scroll view. The scroll view's item callback
 * binds each row and records its script in mMyFriendList. The sort menu re-sorts mList with
 * comparer classes that break ties by nickname, then rebuilds the view. Gift-all runs in a
 * coroutine that sends one honor request at a time and waits for its OnFinish before the next. The
 * send-honor widgets turn grey once every friend has been sent honor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUIFriends01 : MonoBehaviour
{
    public UIDraggablePanel2 mScrollView;
    public UILabel mFriendCur;
    public UILabel mFriendMax;
    public UIWidget[] mSendHonorWidgets;
    public cUISortMenu SortMenu;

    /// <summary>
    /// mList is the sorted data. mMyFriendList holds row scripts in the order the scroll view binds
    /// them and is cleared before each Init.
    /// </summary>
    private List<cFriendInfo> mList;
    private List<cUILobbyFriendsListItem1> mMyFriendList;
    
    public void setData(LitJson.JsonData friends)
    {
        mList = new List<cFriendInfo>();
        mMyFriendList = new List<cUILobbyFriendsListItem1>();

        int nCount = friends.Count;
        cFriendInfo fi;

        // hero_info_no and hero_exp live outside the loop and are only overwritten when a leader's
        // fields are present, so a friend without them keeps the previous friend's values,
        // starting from 1001 and 0.
        int hero_no = -1;
        int hero_info_no = 1001;
        int hero_exp = 0;

        for (int i = 0; i < nCount; i++)
        {
            fi = new cFriendInfo();

            LitJson.JsonData fd = friends[i];
            hero_no = (int)friends[i]["leader_mercenary_no"];

            // A leader number of 0 becomes -1, so only positive numbers read the leader info and
            // exp fields.
            if (hero_no == 0)
            {
                hero_no = -1;
            }

            if (hero_no > 0)
            {
                if (fd["leader_mercenary_info_no"] != null && fd["leader_mercenary_exp"] != null)
                {
                    hero_info_no = (int)friends[i]["leader_mercenary_info_no"];
                    hero_exp = (int)friends[i]["leader_mercenary_exp"];
                }
            }

            int leader_costume_info_no = 0;

            // Costume info is optional in each entry and defaults to 0.
            if (friends[i].ContainKey("leader_costume_info_no"))
            {
                leader_costume_info_no = (int)friends[i]["leader_costume_info_no"];
            }

            fi.addFriend((int)friends[i]["user_no"],
                (string)friends[i]["nick_name"],
                (string)friends[i]["thumbnail"],
                (int)friends[i]["hero_no"],
                (int)friends[i]["hero_info_no"],
                (int)friends[i]["level"],
                (int)friends[i]["last_connect"],
                hero_no,
                hero_info_no,
                hero_exp,
                cFriendInfo.EFriendType.MyFriend,
                (int)friends[i]["is_send_honor"],
                leader_costume_info_no);

            int use_friend_left_sec = Util.ParseInt(friends[i]["use_friend_left_sec"]);
            fi.use_friend_left_sec = use_friend_left_sec;

            int user_no = (int)friends[i]["user_no"];

            // Stores the current timestamp under a per-friend key each time the list is loaded.
            cCustomPrefs.SetInt(PlayerPrefsString.GetMyFriendUpdateTime(user_no), cTime.ToTimestamp());

            mList.Add(fi);
        }

        SetMyFriendCount(nCount);

        mMyFriendList.Clear();
        // Level descending is the starting order; BuildSortMenu passes 2, the level entry's index,
        // to MakeMenu.
        mList.Sort(new CompareLevel(cUISortMenu.EAlign.Descending));
        MakeScrollView();

        BuildSortMenu();
        updateHonorButton();
    }

    private void SetMyFriendCount(int curr_count)
    {
        mFriendCur.text = curr_count.ToString();
        mFriendMax.text = GlobalData.Instance.UserInfo.mFriendMaxSlot.ToString();
    }

    // 받은 네트워크에 맞춰 데이터 조정
    public void SetSendHonor( int _userNo ) 
    {
        // Marks every entry with this user number as sent; rows and widget colours are not
        // refreshed here.
        for ( int i = 0; i < mList.Count; i++ )
            if ( mList[i].mUserNo == _userNo )
                mList[i].isSendHonor = 1;
    }

    private void MakeScrollView()
    {
        mScrollView.Init(mList.Count, (item, index) =>
        {
            updateListItem(item, index);
        });

        mScrollView.ScrollRatio = 0f;
    }

    private void BuildSortMenu()
    {
        cUISortMenu.tSortData[] list = new cUISortMenu.tSortData[]
        {
            new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_NAME"), SortMenuName),
            new cUISortMenu.tSortData(DataString.Get("UI_TEXT_CONNECT_TIME"), SortMenuConnectTime),
            new cUISortMenu.tSortData(DataString.Get("UI_TEXT_LEVEL"), SortMenuLevel)
        };

        SortMenu.MakeMenu(list, 2);
    }

    private void SortMenuName(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
    {
        mList.Sort(new CompareName(align));
        MakeScrollView();
    }

    private void SortMenuConnectTime(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
    {
        mList.Sort(new CompareConnectTime(align));
        MakeScrollView();
    }

    private void SortMenuLevel(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
    {
        mList.Sort(new CompareLevel(align));
        MakeScrollView();
    }

    private void updateListItem(UIListItem item, int index)
    {
        cUILobbyFriendsListItem1 script = item.Target.GetComponent<cUILobbyFriendsListItem1>();
        // Each bind appends, so mMyFriendList indices line up with mList only when rows are bound
        // in index order after a Clear; the gift-all callback range-checks before using that
        // index.
        script.setData(this, mList[index]);
        mMyFriendList.Add(script);
    }

    public void removeItem(cFriendInfo fi)
    {
        // Unlike updateUI, ScrollRatio is left as it is, and the count label is refreshed from the
        // shortened list.
        mList.Remove(fi);
        mMyFriendList.Clear();
        mScrollView.Init(mList.Count, (item, index) =>
        {
            updateListItem(item, index);
        });

        SetMyFriendCount(mList.Count);
    }

    // 업데이트 데이터 갱신해서 UI 를 리프레시 해준다.
    public void updateUI()
    {
        if (mList == null || mScrollView == null)
            return;

        mMyFriendList.Clear();
        mScrollView.Init(mList.Count, delegate(UIListItem item, int index)
        {
            updateListItem(item, index);
        });

        mScrollView.ScrollRatio = 0f;
    }

#region 선물하기 버튼
    private void updateHonorButton()
    {
        // An empty list counts as all sent, so the widgets turn grey.
        bool is_all_honor = IsAllFriendSendHonor();

        Color enable_color = Color.white;
        Color disable_color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        for (int i = 0; i < mSendHonorWidgets.Length; ++i)
            mSendHonorWidgets[i].color = is_all_honor ? disable_color : enable_color;
    }

    private bool IsAllFriendSendHonor()
    {
        for (int i = 0; i < mList.Count; ++i)
        {
            if (mList[i].IsSendHonorFriend() == false)
                return false;
        }

        return true;
    }

    private void DoGiftHonorAll()
    {
        if (this.gameObject == null)
            return;

        if (mList == null)
            return;

        // The empty-list notice is checked first because an empty list would also pass the
        // all-sent check.
        if (mList.Count <= 0)
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_FRIEND_GIFT_HONOR_IMPOSSIBLE_NONE_FRIEND"));
            return;
        }

        if (IsAllFriendSendHonor())
        {
            updateHonorButton();
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_HONOR_ALL_SEND"));
            return;
        }

        StartCoroutine(ieGiftHonorAll());
    }

    private IEnumerator ieGiftHonorAll()
    {
        // get_honor_cnt counts successful sends for the final popup; is_send_wait is the flag the
        // loop polls until the reply handler clears it.
        int get_honor_cnt = 0;
        bool is_send_wait = false;

        // One network lock spans the whole loop and is released once after the last reply.
        ScreenLock.Instance.LockNetwork();
        for (int i = 0; i < mList.Count; ++i)
        {
            if (mList[i].IsSendHonorFriend() == true)
                continue;

            // index copies i so the closure keeps this pass's value; OnFinish is replaced for
            // every request, and the loop waits for it before sending the next.
            int index = i;
            Protocol.OnFinish = (bool is_success) =>
            {
                is_send_wait = false;

                if (is_success)
                    get_honor_cnt++;

                // The friend is marked as sent whether or not the request succeeded, so later
                // gift-all runs skip it.
                mList[index].isSendHonor = 1;
                if (index >= 0 && index < mMyFriendList.Count && mMyFriendList[index] != null)
                    mMyFriendList[index].SetSendHornorButton(true);
                updateHonorButton();
            };

            Protocol.SendHonor(mList[i].mUserNo,
                new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResultSendHonor), cNetworkManager.ERetryType.NoRetry));
            is_send_wait = true;

            // Yields one frame at a time until the OnFinish handler clears the flag.
            while (is_send_wait == true)
                yield return 0;
        }
        ScreenLock.Instance.UnLock();

        Popup.Show(DataString.Get("UI_TEXT_FRIEND_GIFT_ALL", "<>CNT<>", get_honor_cnt), Popup.Type.OK).clickOk =
            () =>
            {
            };
    }

    private void ResultSendHonor(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        switch (res.Status)
        {
            // On success the recipient comes from the request input, a per-recipient prefs flag is
            // set, and the gained honor is added as an item before the queue continues with 1.
            case 200:
                {
                    LitJson.JsonData InputJson = LitJson.JsonMapper.ToObject(res.Input);
                    int userNo = (int)InputJson["recv_user_no"];
                    cCustomPrefs.SetInt(PlayerPrefsString.GetSendHonorToFriendUse(userNo), 1);

                    
                    int iGainHonorPoint = (int)res.ResultJson["honor"];
                    int itemno = (int)res.ResultJson["honor_item_no"];
                    GlobalData.Instance.UserInfo.AddItem(itemno, 10601, iGainHonorPoint);

                    next_step_callback(1);
                    GameData.Instance.mGoogleAchievement.QueryUpdateType(5, 1);
                }
                break;

            default:
                // Global errors continue with 0 at once; others continue with 0 only after the
                // player closes the error popup.
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {

                    Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),
                                                    DataString.GetNetErrMsg(res), Popup.Type.OK);
                    popup.clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }
#endregion

#region 정렬 로직
    /// <summary>
    /// Subclasses compare one key with the direction applied through ParseAlign, and Compare falls
    /// back to nickname order in the same direction on a tie.
    /// </summary>
    public abstract class CompareBase : IComparer<cFriendInfo>
    {
        private cUISortMenu.EAlign mAlign = cUISortMenu.EAlign.Ascending;

        public CompareBase(cUISortMenu.EAlign align)
        {
            mAlign = align;
        }

        protected abstract int CompareImpl(cFriendInfo s1, cFriendInfo s2);

        protected int ParseAlign(int ret)
        {
            switch (mAlign)
            {
                case cUISortMenu.EAlign.Ascending: return ret;
                // Descending maps any negative to 1 and any positive to -1, so string results
                // other than ±1 work too; for example, 5 becomes -1.
                case cUISortMenu.EAlign.Descending: return (ret < 0 ? 1 : ret == 0 ? 0 : -1);
            }

            return ret;
        }

        public int Compare(cFriendInfo s1, cFriendInfo s2)
        {
            int ret = CompareImpl(s1, s2);
            if (ret != 0)
                return ret;

            return DefaultCompare(s1, s2);
        }

        protected int DefaultCompare(cFriendInfo s1, cFriendInfo s2)
        {
            // For CompareName this fallback repeats the same key, so equal nicknames stay equal.
            return ParseAlign(s1.mNick.CompareTo(s2.mNick));
        }
    }

    public class CompareName : CompareBase
    {
        public CompareName(cUISortMenu.EAlign align) : base(align) { }

        protected override int CompareImpl(cFriendInfo s1, cFriendInfo s2)
        {
            return ParseAlign(s1.mNick.CompareTo(s2.mNick));
        }
    }

    public class CompareConnectTime : CompareBase
    {
        public CompareConnectTime(cUISortMenu.EAlign align) : base(align) { }

        protected override int CompareImpl(cFriendInfo s1, cFriendInfo s2)
        {
            return ParseAlign(s1.last_connect_seconds.CompareTo(s2.last_connect_seconds));
        }
    }

    public class CompareLevel : CompareBase
    {
        public CompareLevel(cUISortMenu.EAlign align) : base(align) { }

        protected override int CompareImpl(cFriendInfo s1, cFriendInfo s2)
        {
            return ParseAlign(s1.LordInfo.Level.CompareTo(s2.LordInfo.Level));
        }
    }
#endregion
}

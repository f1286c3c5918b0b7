/*
 * Fetches a JSON description of two web events, a general one and a friend-invite one, and caches
 * it in static fields that any caller reads through the static properties. Start resets both sets
 * of fields to empty values with the time window set to the current Unix time. ieCheck is a
 * coroutine that posts to the server and overwrites the fields from the reply. isPlay and
 * isPlayInviteFriendWeb combine flag, URL and date window into a yes or no answer. Because the
 * fields are static, a Start that runs after ieCheck has finished clears what it fetched.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;

public class cHybridEventChecker : MonoBehaviour
{
    /// <summary>
    /// Timeout for the wait loop in ieCheck; it is compared against summed Time.deltaTime, so it
    /// counts seconds of game time.
    /// </summary>
    private const int _dSERVER_TIME_OUT = 300;
    private static bool _is_event;
    private static string _event_url;
    private static int _start_dt;
    private static int _end_dt;
    private static string _event_title;

    private static bool _is_invite_event;
    private static string _invite_event_url;
    private static int _invite_start_dt;
    private static int _invite_end_dt;
    private static string _invite_event_title;


    public static string _ROOT = "http://download.example/webevent/";

    public static bool is_event { get { return _is_event; } }

    public static string event_url { get { return _event_url; } }

    public static int start_dt
    {
        get { return _start_dt; }
    }

    public static int end_dt
    {
        get { return _end_dt; }
    }

    public static string event_title
    {
        get { return _event_title; }
    }

    public static bool is_invite_event { get { return _is_invite_event; } }

    public static string invite_event_url { get { return _invite_event_url; } }

    public static int invite_start_dt
    {
        get { return _invite_start_dt; }
    }

    public static int invite_end_dt
    {
        get { return _invite_end_dt; }
    }

    public static string invite_event_title
    {
        get { return _invite_event_title; }
    }

    /// <summary>
    /// Start and end are both set to the same current time, so until a reply sets real values the
    /// window has zero length.
    /// </summary>
    private void Start()
    {
        _is_event = false;
        _event_url = string.Empty;
        _end_dt = _start_dt = cTime.Now_Unix;
        _event_title = string.Empty;

        _is_invite_event = false;
        _invite_event_url = string.Empty;
        _invite_end_dt = _invite_start_dt = cTime.Now_Unix;
        _invite_event_title = string.Empty;
    }

    /// <summary>
    /// Returns true only when all three hold: the flag is set, the URL is non-empty, and
    /// Util.isDateRemain accepts the start and end times.
    /// </summary>
    public static bool isPlay()
    {
        if (_is_event == false || string.IsNullOrEmpty(_event_url) == true) return false;

        if (Util.isDateRemain(start_dt, end_dt) == false) return false;

        return true;
    }


    public static bool isPlayInviteFriendWeb()
    {
        if (_is_invite_event == false || string.IsNullOrEmpty(_invite_event_url)) return false;

        if (Util.isDateRemain(invite_start_dt, invite_end_dt) == false) return false;

        return true;
    }


    public static IEnumerator ieCheck()
    {
        string url_server_check = _ROOT + "/hybrid_event.live.info";

        yield return 0;

        string json_string;

        // A one-byte body makes WWW send a POST rather than a GET, with the no-cache headers from
        // Util attached.
        using (WWW www = new WWW(url_server_check, new byte[1], Util.getNoCacheHeaderForUnity5()))
        {
            yield return www;

            float timeout = _dSERVER_TIME_OUT;
            float sum = 0f;

            while (www.isDone == false && string.IsNullOrEmpty(www.error) && sum < timeout)
            {
                // 대기시간을 시뮬에 맞추기 위해 delta 를 누적한 값과 비교함
                sum += Time.deltaTime;
                yield return 0;
            }

            // On any request error the coroutine ends here, leaving every cached field as it was
            // before the call.
            if (www.error != null)
            {
                yield break;
            }
            json_string = www.text;
        }

        // Any exception while parsing jumps to the empty catch, such as LitJson failing to cast a
        // non-string value to string. Fields assigned before the failing key keep their new
        // values, and the later ones keep their old values.
        try
        {
            JsonData json_data = JsonMapper.ToObject(json_string);

            // A missing is_event key leaves the previous flag unchanged. A string counts as true
            // only if it equals "true" ignoring case, so "TRUE" gives true and "yes" gives false.
            // Any other JSON type, such as the number 1, gives false.
            if (((IDictionary)json_data).Contains("is_event"))
            {
                if (json_data["is_event"].IsString)
                {
                    _is_event = ((string)json_data["is_event"]).ToLower() == "true";
                }
                else if (json_data["is_event"].IsBoolean)
                {
                    _is_event = (bool) json_data["is_event"];
                }
                else
                {
                    _is_event = false;
                }
            }

            // Unlike the flag and the dates, the URL is cleared when its key is absent, which then
            // forces the flag off below.
            if (((IDictionary)json_data).Contains("event_url"))
            {
                _event_url = (string) json_data["event_url"];
            }
            else
            {
                _event_url = string.Empty;
            }

            // Missing date keys keep the earlier values, which after Start are both the current
            // time.
            if (((IDictionary)json_data).Contains("start_dt"))
            {
                _start_dt = Util.ParseInt(json_data["start_dt"]);
            }

            if (((IDictionary)json_data).Contains("end_dt"))
            {
                _end_dt = Util.ParseInt(json_data["end_dt"]);
            }

            if (((IDictionary)json_data).Contains("event_title"))
            {
                _event_title = (string) json_data["event_title"];
            }

            // This runs after the flag is parsed, so an empty URL always overrides a true flag.
            if (string.IsNullOrEmpty(event_url))
            {
                _is_event = false;
            }

            //////////////////////////////////////////////////////////////////////
            // 친구초대 이벤트
            if (((IDictionary)json_data).Contains("is_invite_event"))
            {
                // The invite event follows the same rules with its own keys: a string or boolean
                // flag, a URL cleared when absent, dates and title kept when absent, and the flag
                // forced off by an empty URL.
                if (json_data["is_invite_event"].IsString)
                {
                    _is_invite_event = ((string) json_data["is_invite_event"]).ToLower() == "true";
                }
                else if (json_data["is_invite_event"].IsBoolean)
                {
                    _is_invite_event = (bool) json_data["is_invite_event"];
                }
                else
                {
                    _is_invite_event = false;
                }
            }

            if (((IDictionary)json_data).Contains("invite_event_url"))
            {
                _invite_event_url = (string) json_data["invite_event_url"];
            }
            else
            {
                _invite_event_url = string.Empty;
            }

            if (((IDictionary)json_data).Contains("invite_start_dt"))
            {
                _invite_start_dt = Util.ParseInt(json_data["invite_start_dt"]);
            }

            if (((IDictionary)json_data).Contains("invite_end_dt"))
            {
                _invite_end_dt = Util.ParseInt(json_data["invite_end_dt"]);
            }

            if (((IDictionary)json_data).Contains("invite_event_title"))
            {
                _invite_event_title = (string) json_data["invite_event_title"];
            }

            if (string.IsNullOrEmpty(invite_event_url))
            {
                _is_invite_event = false;
            }
        }
        catch (Exception e)
        {
        }
    }
}

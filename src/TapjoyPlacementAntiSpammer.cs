/*
 * Throttles placement display requests. TryShowPlacement accepts only whitelisted IDs into a small
 * queue, and FixedUpdate hands one at a time to TapjoyIntegration.ShowPlacement, then waits
 * F_INTERVAL seconds before the next. The lazily created Instance holds the queue, the countdown
 * and the whitelist.
 */
using System.Collections.Generic;
using UnityEngine;

public class TapjoyPlacementAntiSpammer : MonoBehaviour
{
    private const float F_INTERVAL = 0.5f; // 최소 텀 0.5초
    /// <summary>
    /// TryShowPlacement rejects a request only when the count already exceeds this value, so the
    /// queue can hold two IDs: counts 0 and 1 accept, and 2 drops the request.
    /// </summary>
    private const short S_MAX_Q_LEN = 1;

    private static TapjoyPlacementAntiSpammer _I;
    public static TapjoyPlacementAntiSpammer Instance
    {
        get
        {
            if (_I == null)
            {
                GameObject obj = new GameObject("TapjoyPlacementAntiSpammer");
                _I = obj.AddComponent<TapjoyPlacementAntiSpammer>();
                // Unity runs Awake inside AddComponent, so the whitelist is filled before Instance
                // returns. DontDestroyOnLoad keeps the queue alive across scene changes.
                DontDestroyOnLoad(_I.gameObject);
            }
            return _I;
        }
    }

    /// <summary>
    /// This starts at 0, so the first request shows on the next fixed step. Because it counts down
    /// only while the queue has items and is reset to F_INTERVAL on every show, a request made
    /// after the queue empties waits F_INTERVAL from when it is queued, not from the last show.
    /// </summary>
    private float f_NextPlacementSecLeft = 0f;
    private Queue<string> q_Placement = new Queue<string>();
    /// <summary>
    /// Lists the accepted placement IDs. Dictionary.Add throws if two of the IDs added in Awake
    /// share a value.
    /// </summary>
    private Dictionary<string, byte> dict_PlacementUseable = new Dictionary<string, byte>();

    private void Awake()
    {
        dict_PlacementUseable.Add(TapjoyPlacementID.NewLand, 0);
        dict_PlacementUseable.Add(TapjoyPlacementID.MissionClick, 0);
        dict_PlacementUseable.Add(TapjoyPlacementID.EnterHero, 0);
        dict_PlacementUseable.Add(TapjoyPlacementID.PvpClick, 0);
        dict_PlacementUseable.Add(TapjoyPlacementID.GiftClick, 0);
        dict_PlacementUseable.Add(TapjoyPlacementID.TeamLevel, 0);
        dict_PlacementUseable.Add(TapjoyPlacementID.ShopClick2, 0);
        dict_PlacementUseable.Add(TapjoyPlacementID.ShopClick, 0);
        dict_PlacementUseable.Add(TapjoyPlacementID.EnterLobby, 0);
        dict_PlacementUseable.Add(TapjoyPlacementID.DailyDungeonClick, 0);
        dict_PlacementUseable.Add(TapjoyPlacementID.GuildClick, 0);
    }

    private void FixedUpdate()
    {
        if (q_Placement.Count == 0)
            return;

        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the countdown moves in
        // physics-step increments.
        f_NextPlacementSecLeft -= Time.deltaTime;

        if (f_NextPlacementSecLeft <= 0f)
        {
            string id = q_Placement.Dequeue();
            TapjoyIntegration.ShowPlacement(id);
            f_NextPlacementSecLeft = F_INTERVAL;
        }
    }

    public void TryShowPlacement(string ID)
    {
        if (q_Placement.Count > S_MAX_Q_LEN)
            return;

        if (dict_PlacementUseable.ContainsKey(ID))
            q_Placement.Enqueue(ID);
    }
}

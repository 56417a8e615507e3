/*
 * Shows the ranking list window. Each refresh either sends a ranking request to the server, at
 * most once per minute of game time, or, when no request is pending, fills in the player's own
 * rank and points and builds one row per entry of the shared RankCol array over successive frames.
 * Each row adds a handler to a shared scroll callback that toggles its Hide object by the row's
 * height on screen. The whole list is evaluated once after the layout settles.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using BT.Network.Protocols;
using System.Globalization;

public class RankWnd : GeneralWnd<RankWnd>
{
    /// <summary>
    /// Shared ranking results read by CreateRankRows; it starts empty, so no rows are built before
    /// data arrives.
    /// </summary>
    public static LoginData[] RankCol = new LoginData[0];

    public GameObject CloseBtn;
    public GridLayoutGroup Grid;

    public RankRow RankRowResources;
    public Transform RowParents;

    /// <summary>
    /// Tick time before which no new request is sent; it is static, so the limit holds across
    /// window instances.
    /// </summary>
    private static long NextGetRankColTime = 0;

    public static bool IsSend = false;

    private System.Action OnScrollValueChange;

    public ScrollRect Scroll;

    public Text GamePoint;
    public Text Number;

    protected override void Ini()
    {
        Number.text = string.Empty;

        IsSend = false;

        Scroll.onValueChanged.AddListener(v =>
        {
            if (OnScrollValueChange != null)
            {
                OnScrollValueChange();
            }
        });

        UIEventListener.Get(CloseBtn).onClick = () =>
        {
            RankWnd.DestroyWnd();
        };
    }

    protected override void RefreshObj()
    {
        if (GData.g_PlayerData.GetTime().Ticks > NextGetRankColTime && IsSend == false)
        {
            GetRankData Request = new GetRankData();
            Request.Aid = GData.g_PlayerData.AccountData.lAID;
            TalvoviaTool.Send(Request);

            // One minute in ticks, since TimeSpan.TicksPerMinute is 600,000,000.
            NextGetRankColTime = GData.g_PlayerData.GetTime().Ticks + System.TimeSpan.TicksPerMinute;

            IsSend = true;
        }
        else
        {
            // While IsSend stays true, nothing is built from RankCol.
            if (IsSend)
            {
                return;
            }

            Number.text = GameDataReader._STRINGDATA_.GetString(1021);
            GamePoint.text = string.Format(CultureInfo.InvariantCulture, "{0:#,0}", GData.g_PlayerData.GetAccount().GamePoint);

            StartCoroutine(CreateRankRows());
        }
    }

    IEnumerator CreateRankRows()
    {
        for (int i = 0; i < RankCol.Length; i++)
        {
            RankRow Row = Instantiate(RankRowResources, RowParents);

            // The player's own row replaces the default text set before the coroutine.
            if (RankCol[i].Aid == GData.g_PlayerData.AccountData.lAID)
            {
                Number.text = "No." + (i + 1);
            }

            Row.SetData((i + 1), RankCol[i]);

            Row.name = i.ToString();

            // Each handler captures its own Row; the null check skips rows that were destroyed
            // while the handler stayed attached.
            OnScrollValueChange += () =>
            {
                if (Row != null)
                {
                    float Offset = Row.transform.position.y;
                    Row.Hide.SetActive(Offset < 208 && Offset > -1040);
                }
            };

            // Building one row per frame spreads the instantiation cost.
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();

        Grid.SetLayoutVertical();
        Grid.transform.localPosition = new Vector3(50, -6000, 0);

        Countdown.Set(gameObject, 0.5f, () =>
        {
            if (OnScrollValueChange != null)
            {
                OnScrollValueChange();
            }
            Scroll.enabled = true;
        });
    }
}

/*
 * Holds inspector-set game settings on a single window reachable through g_Self: platform flags,
 * starting character, money and key, coins per snake segment, the ad reward and its cooldown in
 * hours, reward thresholds, and link lists.
 */
using BT.Network.Protocols;
using UnityEngine;

public class ParameterManager : GeneralWnd<ParameterManager>
{
    public const float Width = 1080;
    public const float Height = 1920;

    [Header("是否TapTap平台")]
    public bool IsTapTap;

    /// <summary>
    /// Store reads this flag when it first creates its singleton to choose which store
    /// implementation to build.
    /// </summary>
    [Header("是否Goopay支付")]
    public bool IsGoopay;

    [Header("預設給玩家的角色ID")]
    public int DefaultCharacterID = 1;

    [Header("預設給玩家的金錢")]
    public int DefaultMoney = 1000;

    [Header("預設給玩家的鑰匙")]
    public int DefaultKey = 1;


    [Header("1蛇身=N金幣")]
    public int SnakeCoin = 10;

    [Header("看廣告拿金幣數量")]
    public int ADCoin = 100;

    [Header("看廣告拿金幣冷卻時間(小時)")]
    public float ADCDTime = 1;

    [Header("積分獎勵門檻")]
    public int[] RPRank = new int[0];

    [Header("積分獎勵類型")]
    public DEFINE.RewardTypeEnum[] RewardType = new DEFINE.RewardTypeEnum[0];

    [Header("積分獎勵參數")]
    public int[] RewardValue = new int[0];

    [Header("社群角色Url")]
    public string[] UrlLinks = new string[0];

    /// <summary>
    /// Assigns g_Self and nothing else; the base Awake is not called.
    /// </summary>
    protected override void Awake()
    {
        g_Self = this;
    }
}

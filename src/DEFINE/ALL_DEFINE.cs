namespace DEFINE
{
    public static class ALL_DEFINE
    {
        /// <summary>
        /// 語系路徑, 順序同 GameMainObj.GetDefaultLang: 英文, 繁中, 簡中, 日文
        /// 字串表讀自 setting/ + 語系路徑 + string
        /// </summary>
        public static readonly string[] Lang = new string[] { "en/", "tw/", "cn/", "jp/" };
    }

    /// <summary>
    /// 結果碼, 數值即字串表中該訊息的ID
    /// </summary>
    public enum RESULT : int
    {
        OK = 0,
        ACCOUNTORPASSWORD_INVALID = 10100, //只能使用英文字母與數字
        ACCOUNTORPASSWORD_TOOLONG = 10101, //超過8個字
        CREATENICKNAME_EMPTY = 10102,      //暱稱空白
    }

    /// <summary>
    /// 伺服器重置類型
    /// </summary>
    public enum SERVER_VALUE_TYPE
    {
        RESET_DAILY_5,
        RESET_DAILY_3,
        RESET_WEEK,
        RESET_MONTH,
        RESET_MONTH_HOUR,
    }

    /// <summary>
    /// 積分獎勵類型
    /// </summary>
    public enum RewardTypeEnum
    {
        None,
        Character,
        Coin,
    }

    /// <summary>
    /// 角色取得方式
    /// </summary>
    public enum CharacterObtainTypeEnum
    {
        Coin,      //金幣購買
        Community, //社群追蹤
        RankPoint, //排名點數
        Purchase,  //付費購買
    }

    public enum COUNTRY_VERSION
    {
        TW,
    }
}

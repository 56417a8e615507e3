namespace GameDataReader
{
    /// <summary>
    /// 版本表
    /// </summary>
    public class _VERSION_ : XmlData<uint, _VERSION_>
    {
        public string Path;
        public int Ver;

        /// <summary>
        /// 取得檔案版本, 沒有記錄為 -1
        /// </summary>
        public static int GetVer(string path)
        {
            // If several rows share the path, the first one met in m_Datas wins.
            foreach (_VERSION_ data in m_Datas.Values)
            {
                if (data.Path == path)
                    return data.Ver;
            }
            return -1;
        }
    }

    /// <summary>
    /// 連線表
    /// </summary>
    public class _CONNECTION_ : XmlData<uint, _CONNECTION_>
    {
        public string IP;
        public int Port;
    }

    /// <summary>
    /// 字串表, 每個語系一個檔案: 語系路徑 + string
    /// </summary>
    public class _STRINGDATA_ : XmlData<uint, _STRINGDATA_>
    {
        /// <summary>
        /// Must be set before the string table is read. Example: "tw/" and "string" give the file
        /// name "tw/string".
        /// </summary>
        public static string LangPath = string.Empty;
        public static bool IsShowID;

        public string Text;

        protected override string FileName(string name)
        {
            return LangPath + name;
        }

        /// <summary>
        /// 取得目前語系的字串, 有參數時以 string.Format 代入
        /// </summary>
        public static string GetString(uint id, params object[] args)
        {
            // A missing id gives empty text instead of throwing.
            _STRINGDATA_ data = GetData(id);
            string text = data == null ? string.Empty : data.Text;
            if (args != null && args.Length > 0)
                text = string.Format(text, args);
            // Example: with IsShowID, id 10100 gives "10100:" followed by the text.
            return IsShowID ? id + ":" + text : text;
        }
    }

    /// <summary>
    /// 商品表
    /// </summary>
    public class _PRODUCT_ : XmlData<uint, _PRODUCT_>
    {
        /// <summary>
        /// 是否使用 Goopay 支付
        /// </summary>
        public static bool IsGoopay;

        public string ProductID;
        /// <summary>
        /// Kept as text, exactly as the table writes it.
        /// </summary>
        public string Price;
        public bool IsRestore; //非消耗品(可取回)
    }

    /// <summary>
    /// 商店表
    /// </summary>
    public class _SHOP_ : XmlData<uint, _SHOP_>
    {
        /// <summary>
        /// Look it up with _PRODUCT_.GetData, which gives null for an unknown id.
        /// </summary>
        public uint ProductID; //_PRODUCT_ 的 id
        public int SellValue;  //得到的金幣
    }

    /// <summary>
    /// 角色表
    /// </summary>
    public class _CHARACTER_ : XmlData<uint, _CHARACTER_>
    {
        public string CharacterName;
        public DEFINE.CharacterObtainTypeEnum CharacterObtainType;
        public int CharacterObtainValue; //金幣/排名點數/商品id
    }
}

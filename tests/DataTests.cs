/*
 * Reads the setting tables from Resources through the game's XmlData readers and checks their
 * content. Each language's string table must hold every id the game asks for, and the shop,
 * product and character tables must refer to rows that exist.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using GameDataReader;
using UnityEngine;
using Xunit;

// The tables the game reads, through its own readers, as GameMainObj sets them up.
public class DataTests
{
    static void ReadSettings()
    {
        // Each reader asks for a bare table name; this serves the text of
        // Resources/setting/<name>, and a missing asset makes the .text read throw.
        XmlData.GetXmlTextReader = (filename) =>
            new XmlTextReader(new StringReader(((TextAsset)Resources.Load("setting/" + filename)).text));
    }

    [Fact]
    public void EveryLanguageHoldsEveryStringTheGameAsksFor()
    {
        World.Fresh();
        ReadSettings();
        // The ids are 1000 to 1002, 1012 to 1021, 10200, 10201 and each DEFINE.RESULT value.
        uint[] ids = Enumerable.Range(1000, 3).Concat(Enumerable.Range(1012, 10)).Select(i => (uint)i)
            .Concat(new uint[] { 10200, 10201 })
            .Concat(Enum.GetValues(typeof(DEFINE.RESULT)).Cast<DEFINE.RESULT>().Select(r => (uint)r)).ToArray();
        foreach (string lang in DEFINE.ALL_DEFINE.Lang)
        {
            _STRINGDATA_.LangPath = lang;
            XmlData<_STRINGDATA_>.Reader("string");
            foreach (uint id in ids)
                Assert.False(string.IsNullOrEmpty(_STRINGDATA_.GetString(id)), lang + id);
        }
    }

    [Fact]
    public void SettingTablesJoinUp()
    {
        World.Fresh();
        ReadSettings();
        _STRINGDATA_.LangPath = DEFINE.ALL_DEFINE.Lang[0];
        XmlData.ReadXmlData();
        for (uint i = 1; i <= 5; i++)
            Assert.NotNull(XmlData<uint, _PRODUCT_>.GetData(XmlData<uint, _SHOP_>.GetData(i).ProductID));
        Assert.NotNull(XmlData<uint, _CHARACTER_>.GetData(1));
        foreach (DEFINE.CharacterObtainTypeEnum type in Enum.GetValues(typeof(DEFINE.CharacterObtainTypeEnum)))
            Assert.Contains(XmlData<uint, _CHARACTER_>.m_Datas.Values, c => c.CharacterObtainType == type);
        // A purchase character's obtain value is a product id whose ProductID is "cutieanimal"
        // plus the character id, so character 7 would need "cutieanimal7".
        foreach (_CHARACTER_ c in XmlData<uint, _CHARACTER_>.m_Datas.Values.Where(c => c.CharacterObtainType == DEFINE.CharacterObtainTypeEnum.Purchase))
            Assert.Equal("cutieanimal" + c.id, XmlData<uint, _PRODUCT_>.GetData((uint)c.CharacterObtainValue).ProductID);
        Assert.Null(XmlData<uint, _CHARACTER_>.GetData(999));
    }
}

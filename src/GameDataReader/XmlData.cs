/*
 * Loads XML tables into static dictionaries, one per type. ReadXmlData calls Reader for each
 * table. Reader gets an XmlTextReader from the GetXmlTextReader delegate, which must be set first.
 * It turns each depth-one element into a new row, setting that row's matching public fields from
 * the element's attributes. The row list then goes to Replace, which in XmlData<K, T> swaps in a
 * fresh dictionary keyed by id. If the read throws, the old table stays, because m_Datas is
 * replaced only at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace GameDataReader
{
    /// <summary>
    /// 表格讀取: 每一列是一個元素, 屬性名稱即欄位名稱
    /// </summary>
    public abstract class XmlData
    {
        /// <summary>
        /// 依表格名稱取得 XML 讀取器 (由 GameMainObj 設定讀取來源)
        /// </summary>
        public static Func<string, XmlTextReader> GetXmlTextReader;

        /// <summary>
        /// 讀取全部設定表格
        /// </summary>
        public static void ReadXmlData()
        {
            // Only these four tables load here; _VERSION_ and _CONNECTION_ need their own Reader
            // calls.
            XmlData<_STRINGDATA_>.Reader("string");
            XmlData<_PRODUCT_>.Reader("product");
            XmlData<_SHOP_>.Reader("shop");
            XmlData<_CHARACTER_>.Reader("character");
        }

        /// <summary>
        /// 將屬性值填入同名的公開欄位, 沒有同名欄位的屬性略過
        /// </summary>
        protected static void SetField(object row, string name, string value)
        {
            FieldInfo field = row.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field == null)
                return;

            object fieldValue;
            // Enum names match ignoring case. Other values convert with the invariant culture, so
            // "1.5" reads the same on any device locale. A value that cannot convert throws and
            // aborts the whole table.
            if (field.FieldType.IsEnum)
                fieldValue = Enum.Parse(field.FieldType, value, true);
            else
                fieldValue = Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture);
            field.SetValue(row, fieldValue);
        }
    }

    public abstract class XmlData<T> : XmlData where T : XmlData<T>, new()
    {
        /// <summary>
        /// 讀取表格 name, 取代 T 的全部資料
        /// </summary>
        public static void Reader(string name)
        {
            // This spare instance exists only to reach the virtual FileName and Replace, which
            // lets _STRINGDATA_ add its language folder.
            T table = new T();
            List<T> rows = new List<T>();
            using (XmlTextReader xml = GetXmlTextReader(table.FileName(name)))
            {
                while (xml.Read())
                {
                    // 根元素下的每個元素為一列
                    if (xml.NodeType != XmlNodeType.Element || xml.Depth != 1)
                        continue;

                    T row = new T();
                    while (xml.MoveToNextAttribute())
                        SetField(row, xml.Name, xml.Value);
                    // Moves back to the element after reading attributes, so the next Read
                    // continues from there.
                    xml.MoveToElement();
                    rows.Add(row);
                }
            }
            table.Replace(rows);
        }

        /// <summary>
        /// 表格名稱對應的檔名
        /// </summary>
        protected virtual string FileName(string name)
        {
            return name;
        }

        protected abstract void Replace(List<T> rows);
    }

    public abstract class XmlData<K, T> : XmlData<T> where T : XmlData<K, T>, new()
    {
        /// <summary>
        /// 依 id 存放的資料, 順序同檔案
        /// </summary>
        public static Dictionary<K, T> m_Datas = new Dictionary<K, T>();

        public K id;

        /// <summary>
        /// 取得資料, 沒有則為 null
        /// </summary>
        public static T GetData(K key)
        {
            T data;
            return m_Datas.TryGetValue(key, out data) ? data : null;
        }

        protected override void Replace(List<T> rows)
        {
            // A duplicate id throws from Dictionary.Add before m_Datas is touched.
            Dictionary<K, T> datas = new Dictionary<K, T>();
            foreach (T row in rows)
                datas.Add(row.id, row);
            m_Datas = datas;
        }
    }
}

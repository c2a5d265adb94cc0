/*
 * Holds per-database state: an SQLite connection opened from a file path, plus two managed lists,
 * one of record fields and one of table field definitions, whose element types
 * Module1.CopyToManaged produces from interop structs. Open replaces the held connection only when
 * opening succeeds. TableReset empties both lists and leaves the connection as it was.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SQLite;
using CRITICAL_SECTION = _RTL_CRITICAL_SECTION;

namespace MdbConvertAssister
{
    public partial class accessBrein2
    {
        CRITICAL_SECTION m_CriticalSendIO = new CRITICAL_SECTION();	// 送信IO用クリティカルセクション  // 2013/02/07 Callback Version
        CRITICAL_SECTION m_CriticalTension = new CRITICAL_SECTION();// テンションバッファ用クリティカルセクション // 2013/02/07 Callback Version
        CRITICAL_SECTION m_CriticalMassage = new CRITICAL_SECTION();// メッセージ用クリティカルセクション // 2013/02/07 Callback Version
        public List<CSAssistOneLineWriteOfField> m_Assist_Each_Records = new List<CSAssistOneLineWriteOfField>();// 排他制御した複数レコードリスト  // 2013/02/07 Callback Version
        public List<_CSDb2FiledAndSendData> m_Csv2MdbTenso = new List<_CSDb2FiledAndSendData>();// テーブルフィールド情報保持用
        SQLiteConnection m_Connection;// 開いているデータベース接続

        /// <summary>
        /// 1レコード分のフィールド
        /// </summary>
        public class CSAssistOneLineWriteOfField
        {
            public string m_DB_Fieldtype;
            public string m_Head;
            public string m_ZokuType;
            public int m_ValueOfInt32;
            public double m_ValueOfDouble;
            public string m_ValueOfString;
        }

        /// <summary>
        /// テーブルフィールド情報と送信データ
        /// </summary>
        public class _CSDb2FiledAndSendData
        {
            /// <summary>
            /// Flags are bools here; Module1 converts the int flags of CDb2FiledAndSendData, so any
            /// nonzero value becomes true.
            /// </summary>
            public bool m_RequestFlag;
            public bool m_KensakuKey;
            public string m_FldName;
            public int m_DB_Fieldtype;
            public string m_ValueOfString;
            public int m_ValueOfInt32;
            public double m_ValueOfDouble;
            public double m_min;
            public double m_max;
            public int m_FldOutIndex;
        }

        /// <summary>
        /// データベースファイルを開き、接続を保持する。開けない時は例外を呼び出し元へ返す
        /// </summary>
        public void Open(string db_path)
        {
            // The path goes into the connection string as given. If conn.Open throws, the
            // exception reaches the caller and m_Connection keeps its earlier value.
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + db_path);
            conn.Open();
            m_Connection = conn;
        }

        /// <summary>
        /// 保持しているテーブル情報をクリアする
        /// </summary>
        public void TableReset()
        {
            // Only the two lists are cleared; m_Connection is neither closed nor replaced.
            m_Csv2MdbTenso.Clear();
            m_Assist_Each_Records.Clear();
        }
    };
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MdbConvertAssister
{
    public partial class accessBrein2
    {
        CRITICAL_SECTION m_CriticalSendIO = new CRITICAL_SECTION();	// 送信IO用クリティカルセクション  // 2013/02/07 Callback Version
        CRITICAL_SECTION m_CriticalTension = new CRITICAL_SECTION();// テンションバッファ用クリティカルセクション // 2013/02/07 Callback Version
        CRITICAL_SECTION m_CriticalMassage = new CRITICAL_SECTION();// メッセージ用クリティカルセクション // 2013/02/07 Callback Version
        public List<CAssSoftCustomForm7.CSAssistOneLineWriteOfField> m_Assist_Each_Records = new List<CAssSoftCustomForm7.CSAssistOneLineWriteOfField>();// 排他制御した複数レコードリスト  // 2013/02/07 Callback Version
        public List<_CSDb2FiledAndSendData> m_Csv2MdbTenso = new List<_CSDb2FiledAndSendData>();// テーブルフィールド情報保持用
    };
}

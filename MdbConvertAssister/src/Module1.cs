/*
 * Defines interop-layout structs for one record's fields and for table field definitions, and
 * copies lists of them into accessBrein2's managed classes. The record copy clears its ArrayList
 * target first, while the field-definition copy only appends to its target.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CustomEdit;
using MdbConvertAssister;

/// <summary>
/// Sequential layout with 2-byte packing and Unicode strings fixes field order and alignment for
/// marshaling, so reordering or adding fields changes the layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 2)]
public struct SAssistOneLineWriteOfField
{
    public string m_DB_Fieldtype;
    public string m_Head;
    public string m_ZokuType;
    public int m_ValueOfInt32;
    public double m_ValueOfDouble;
    /// <summary>
    /// m_value_dummy, m_pValueOfString and m_written_into_MDB have no counterpart in
    /// CSAssistOneLineWriteOfField, and CopyToManaged does not copy them.
    /// </summary>
    public short m_value_dummy;
    public string m_ValueOfString;
    public uint m_pValueOfString;
    public int m_written_into_MDB;
}

// テーブルフィールド情報と送信データ
public struct CDb2FiledAndSendData
{
    /// <summary>
    /// Int flags that CopyToManaged maps to bools: 0 becomes false, and any other value, such as 1
    /// or -1, becomes true.
    /// </summary>
    public int m_RequestFlag;
    public int m_KensakuKey;
    public string m_FldName;
    public int m_DB_Fieldtype;
    public string m_ValueOfString;
    public int m_ValueOfInt32;
    public double m_ValueOfDouble;
    public double m_min;
    public double m_max;
    public int m_FldOutIndex;
}

internal partial class Module1
{
    // 1レコード分のフィールドを管理側のリストへ転記する
    internal static void CopyToManaged(List<SAssistOneLineWriteOfField> OneRecLine, ArrayList AssistMDBAlls)
    {
        // AssistMDBAlls is cleared first, so it ends with exactly one CSAssistOneLineWriteOfField
        // per input entry, in the same order. An empty input leaves it empty, and a null input
        // throws on Count.
        int nCount = OneRecLine.Count;
        AssistMDBAlls.Clear();
        for (int i = 0; i < nCount; i++)
        {
            accessBrein2.CSAssistOneLineWriteOfField rec = new accessBrein2.CSAssistOneLineWriteOfField();
            rec.m_DB_Fieldtype = OneRecLine[i].m_DB_Fieldtype;
            rec.m_Head = OneRecLine[i].m_Head;
            rec.m_ZokuType = OneRecLine[i].m_ZokuType;
            rec.m_ValueOfDouble = OneRecLine[i].m_ValueOfDouble;
            rec.m_ValueOfInt32 = OneRecLine[i].m_ValueOfInt32;
            rec.m_ValueOfString = OneRecLine[i].m_ValueOfString;
            AssistMDBAlls.Add(rec);
        }
    }

    // テーブルフィールド情報を管理側のリストへ転記する
    internal static void CopyToManaged(List<CDb2FiledAndSendData> pFldAndSendDatas, List<accessBrein2._CSDb2FiledAndSendData> CsTenso)
    {
        // Appends without clearing, so copying the same list twice into CsTenso gives duplicate
        // entries. Callers who want a fresh list must clear CsTenso first.
        int nCount = pFldAndSendDatas.Count;
        for (int i = 0; i < nCount; i++)
        {
            accessBrein2._CSDb2FiledAndSendData data = new accessBrein2._CSDb2FiledAndSendData();
            data.m_RequestFlag = false;
            if (pFldAndSendDatas[i].m_RequestFlag != 0)
            {
                data.m_RequestFlag = true;
            }
            data.m_KensakuKey = false;
            if (pFldAndSendDatas[i].m_KensakuKey != 0)
            {
                data.m_KensakuKey = true;
            }
            data.m_FldName = pFldAndSendDatas[i].m_FldName;
            data.m_DB_Fieldtype = pFldAndSendDatas[i].m_DB_Fieldtype;
            data.m_ValueOfString = pFldAndSendDatas[i].m_ValueOfString;
            data.m_ValueOfInt32 = pFldAndSendDatas[i].m_ValueOfInt32;
            data.m_ValueOfDouble = pFldAndSendDatas[i].m_ValueOfDouble;
            data.m_min = pFldAndSendDatas[i].m_min;
            data.m_max = pFldAndSendDatas[i].m_max;
            data.m_FldOutIndex = pFldAndSendDatas[i].m_FldOutIndex;
            CsTenso.Add(data);
        }
    }
}

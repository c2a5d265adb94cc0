using System;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace MdbConvertAssister
{
    /// <summary>
    /// MailConnectCS の概要の説明です
    /// </summary>
    unsafe public partial class CMailConnectCS
    {
        public string topRead(
            NetworkStream stream,
            [MarshalAs(UnmanagedType.U1)]
            bool multiLines,
            int bufferSize,
            Encoding enc)
        {
            byte[] buffer = null;
            String resp = null;
            MemoryStream ms = null;

            buffer = new byte[bufferSize];
            resp = "";
            ms = new MemoryStream();
            try
            {
                int read = 0;
                while (true)
                {
                    int nBytes = stream.Read(buffer, 0, buffer.Length);
                    if (nBytes == 0)
                    {
                        // サーバー接続クローズ
                        break;
                    }

                    ms.Write(buffer, 0, nBytes);

                    resp = enc.GetString(ms.ToArray(), 0, (int)ms.Length);

                    bool dataAv = stream.DataAvailable;
                    if ((!multiLines || resp.StartsWith("-ERR")) && !resp.EndsWith("\r\n"))
                        read = 1;
                    else
                        read = 0;

                    bool v1 = read != 0;
                    int read2;
                    if (multiLines && !resp.EndsWith("\r\n.\r\n"))
                        read2 = 1;
                    else
                        read2 = 0;
                    bool v2 = read2 != 0;
                    if (dataAv || v1 || v2)
                    {

                    }
                    else
                    {
                        break;
                    }
                }

                ms.Close();

                if (resp.StartsWith("-ERR"))
                {
                    throw new ApplicationException("Received Error");
                }
                return resp;
            }
            catch (Exception ex)
            {
                string s1 = ex.ToString();
                return resp;
            }
        }

        public string readAll(NetworkStream stream)
        {
            byte[] buffer = null;
            string resp = null;
            MemoryStream ms = null;

            Encoding enc = null;
            enc = Encoding.GetEncoding(50220);

            bool multiLines = false;

            buffer = new byte[256];
            resp = "";
            ms = new MemoryStream();

            while (true)
            {
                // データを受信する
                int read = stream.Read(buffer, 0, buffer.Length);
                if (read == 0)
                {
                    break;
                }
                ms.Write(buffer, 0, read);

                resp = enc.GetString(ms.ToArray(), 0, (int)ms.Length);

                // 最後まで本文を読み込んだかどうかを調べる。
                bool dataAv = stream.DataAvailable;
                if ((!multiLines || resp.StartsWith("-ERR")) && !resp.EndsWith("\r\n"))
                {
                    read = 1;
                }
                else
                {
                    read = 0;
                }

                bool v1 = read != 0;
                int read2;
                if (multiLines && !resp.EndsWith("\r\n.\r\n"))
                    read2 = 1;
                else
                    read2 = 0;
                bool v2 = read2 != 0;

                if (dataAv || v1 || v2)
                {
                }
                else
                {
                    break;
                }
            }

            ms.Close();

            if (resp.StartsWith("-ERR"))
            {
                throw new ApplicationException("Received Error");
            }
            return resp;
        }

        public void write(NetworkStream stream, string msg)
        {
            byte[] buff = null;
            Encoding en = null;

            en = System.Text.Encoding.ASCII;
            buff = en.GetBytes(msg); //2011/01/11 \r\nはDATAのclassで埋め込んでいるので二重送信にならないように変更
            stream.Write(buff, 0, buff.Length);
        }

        /// <summary>
        /// テンポラリーファイル出力
        /// </summary>
        /// <param name="lpszFilePath"></param>
        /// <param name="datas"></param>
        /// <returns></returns>
        public int outTemporaryFile(string lpszFilePath, byte[] datas)
        {
            int nRtn = 1;

            FileStream TmpStreem = null;
            BinaryWriter TmpWriter = null;
            string strOutFile = lpszFilePath;
            try
            {
                TmpStreem = new FileStream(strOutFile, FileMode.Create, FileAccess.ReadWrite);
                TmpWriter = new BinaryWriter(TmpStreem);

                TmpWriter.Write(datas);

            }
            catch (Exception)
            {
                nRtn = 0;
            }
            finally
            {
                if (TmpStreem != null)
                {
                    TmpStreem.Close();
                }
            }

            return nRtn;
        }
        /// <summary>
        /// サーバーからのレスポンスを受信する処理
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        /// <remarks>関数　：RecvData</remarks>
        /// <remarks>概　要：サーバーからのレスポンスを受信する処理</remarks>
        unsafe public string RecvData(Stream stream)
        {
            byte[] buff = null;	            // 送信データ用のバッファ

            MemoryStream ms;                // バッファ。本来は固定長でやるべきでは。
            Encoding enc;                   //
            string strReceived = null;
            int nLen = 1024;                //
            int offset = 0;

            buff = new byte[nLen + 1];
            strReceived = "";
            ms = new MemoryStream();
            try
            {
                //レスポンス取得
                offset = stream.Read(buff, 0, nLen);
                ms.Write(buff, 0, offset);
                enc = Encoding.ASCII;
                //レスポンスをチェックし、結果を返す
                strReceived = enc.GetString(ms.ToArray(), 0, (int)offset);
            }
            catch
            {
            }
            ms.Close();

            return strReceived;
        }

        /// <summary>
        /// 戻り値反応関数
        /// </summary>
        /// <param name="sResponse"></param>
        /// <returns>
        /// int Response_Result success = 1;  failure = 0;
        /// </returns>
        /// <remarks>関数　：Response_Result</remarks>
        /// <remarks>概　要：戻り値反応</remarks>
        unsafe public int Response_Result(string sResponse)
        {

            int bResult = 1;

            if (sResponse.StartsWith("2"))
            {
                bResult = 1;
            }
            else if (sResponse.StartsWith("3"))
            {
                bResult = 1;
            }
            else
            {
                bResult = 0;
            }

            return bResult;
        }

        /// <summary>
        /// サブジェクトをISO-2022-JP、Base64変換する関数
        /// </summary>
        /// <param name="sBuf"></param>
        /// <returns></returns>
        /// <remarks>関数　：iso2022jpConvertBase64</remarks>
        /// <remarks>概　要：サブジェクトをISO-2022-JP、Base64変換する</remarks>
        unsafe public string iso2022jpConvertBase64(string sBuf)
        {
            string sRet;
            byte[] bytes = null;

            if (sBuf.Length <= 0)
            {
                return "";
            }

            bytes = Encoding.GetEncoding("shift_jis").GetBytes(sBuf);
            sRet = Convert.ToBase64String(bytes, 0, bytes.Length);


            return sRet;
        }

        /// <summary>
        /// SMTPサーバーにメール送信
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="sMsg"></param>
        /// <returns></returns>
        /// <remarks>関数　：Send_Mail</remarks>
        /// <remarks>概　要：SMTPサーバーにメール送信</remarks>
        unsafe public void Send_Mail(Stream stream, string sMsg)
        {
            byte[] btData = null;

            btData = Encoding.GetEncoding("iso-2022-jp").GetBytes(sMsg);
            stream.Write(btData, 0, btData.Length);

            return;
        }

        /// <summary>
        /// 添付ファイル処理-変換処理
        /// </summary>
        /// <param name="sBuf"></param>
        /// <returns></returns>
        /// <remarks>関数　：byteConvertBase64</remarks>
        /// <remarks>概　要：添付ファイル処理-変換処理</remarks>
        unsafe public string byteConvertBase64(string sBuf)
        {
            string sRet;
            if (sBuf.Length <= 0)
            {
                sRet = "";
                return sRet;
            }

            sRet = Convert.ToBase64String(Encoding.GetEncoding("iso-2022-jp").GetBytes(sBuf));
            return sRet;
        }

        /// <summary>
        /// 添付ファイルを取得・Base64へ変換して返す関数
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        /// <remarks>関数　：readAttachedFile</remarks>
        /// <remarks>概　要：添付ファイルを取得・Base64へ変換して返す</remarks>
        unsafe public string readAttachedFile(string filename)
        {
            byte[] _filedata = null;

            _filedata = ReadData(filename);

            if (_filedata == null)
            {
                return "";
            }

            return Convert.ToBase64String(_filedata);
        }

        /// <summary>
        /// ファイルを読み込んで返す・前者の関数bytes[]をリターンするか、StringをBase64でコンバートする。
        /// </summary>
        /// <param name="inpath"></param>
        /// <returns></returns>
        /// <remarks>関数　：byte[] ReadData</remarks>
        /// <remarks>概　要：ファイルを読み込んで返す・前者のbytes[]リターンもしくは後者のStringをBase64でコンバート</remarks>
        unsafe public byte[] ReadData(string inpath)
        {
            FileStream fs = null;
            byte[] buff = null;
            int iSize;
            BinaryReader br = null;

            buff = null;
            fs = null;
            try
            {

                fs = new FileStream(inpath, FileMode.Open, FileAccess.Read, FileShare.None);
                br = new BinaryReader(fs);
                iSize = (int)fs.Length;

                buff = br.ReadBytes(iSize);

            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return buff;
        }

    }
}

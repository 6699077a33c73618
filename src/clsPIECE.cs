/*
 * Wraps the native pieceif.dll functions for connecting to the device, copying files to and from
 * it, setting its clock, and disconnecting. Each public method forwards its arguments to one
 * native call and passes the returned code through SetErrStr. SetErrStr records the code in ecode,
 * sets a message in estr for nonzero codes, and returns the code unchanged to the caller.
 */
using System.Security;
using System.Runtime.InteropServices;

namespace shpgmemo
{
    public class clsPIECE
    {
        //pieceif.dllの宣言
        [DllImport("pieceif.dll")]
        public static extern int ismInit();
        [DllImport("pieceif.dll")]
        public static extern int ismPFFSWrite(string pcefname, string winfname);
        [DllImport("pieceif.dll")]
        public static extern int ismPFFSRead(string pcefname, string winfname);
        [DllImport("pieceif.dll")]
        public static extern int ismExit();

        [DllImport("pieceif.dll")]
        public static extern int ismRTCSet(int year, int mon, int day, int hour, int min, int sec);

        //作業用変数
        private string p_estr;
        /// <summary>
        /// Holds the return code of the last wrapped call, or 0 before any call.
        /// </summary>
        private int p_ecode;

        public clsPIECE()
        {
        }

        /// <summary>
        /// P/ECEに接続
        /// </summary>
        /// <returns></returns>
        public int connect()
        {
            return SetErrStr(ismInit());

        }

        /// <summary>
        /// Write PFFS
        /// </summary>
        /// <param name="pcefname"></param>
        /// <param name="winfname"></param>
        /// <returns></returns>
        public int put(string pcefname, string winfname)
        {
            return SetErrStr(ismPFFSWrite(pcefname, winfname));
        }
        /// <summary>
        /// Read PFFS
        /// </summary>
        /// <param name="pcefname"></param>
        /// <param name="winfname"></param>
        /// <returns></returns>
        public int get(string pcefname, string winfname)
        {
            return SetErrStr(ismPFFSRead(pcefname, winfname));
        }

        /// <summary>
        /// P/ECEとの接続を切断
        /// </summary>
        /// <returns></returns>
        public int disconnect()
        {
            return SetErrStr(ismExit());

        }

        /// <summary>
        /// P/ECEのRTCを設定
        /// </summary>
        /// <returns></returns>
        public int setTime(int year, int mon, int day, int hour, int min, int sec)
        {
            // The values go to the native call without any range check here.
            return SetErrStr(ismRTCSet(year, mon, day, hour, min, sec));

        }

        /// <summary>
        /// P/ECE - E-WinメモリカードI/Fエラーへ文字列を設定する
        /// </summary>
        /// <param name="ecode">呼び出した関数の処理結果コード</param>
        /// <returns></returns>
        private int SetErrStr(int ecode)
        {
            // Stored for every call, including 0, so ecode reflects the last wrapped call.
            p_ecode = ecode;

            switch (ecode)
            {
                case 1: p_estr = "P/ECEが接続されているか確認してください。"; break;
                case 1001: p_estr = "タイムアウト"; break;
                case 1002: p_estr = "P/ECEのカーネルが未対応のバージョンです。"; break;
                case 1005: p_estr = "容量不足"; break;
                case 1006: p_estr = "ディレクトリ不足"; break;
                case 1007: p_estr = "ファイル名が不正です。"; break;
                case 1010: p_estr = "他でP/ECEアクセス中"; break;
                case 1012: p_estr = "デバイス数が多すぎる"; break;
                // Code 0 leaves estr as it was, so after a successful call estr may still hold an
                // earlier message. Check the return value or ecode to tell success from failure.
                case 0: break;
                // Codes not listed get a generic text, for example 1003 gives "ErrNo:1003".
                default: p_estr = "ErrNo:" + ecode; break;
            }

            return ecode;
        }
        /// <summary>
        /// エラーストリングプロパティ
        /// </summary>
        public string estr
        {
            // Holds null until the first nonzero code, unless a caller sets it.
            get { return p_estr; }
            set { p_estr = value; }
        }
        /// <summary>
        /// 最後に呼び出した関数の処理結果コードプロパティ
        /// </summary>
        public int ecode
        {
            get { return p_ecode; }
            set { p_ecode = value; }
        }

    }
}

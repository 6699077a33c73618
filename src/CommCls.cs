/*
 * Provides shared database, registry, validation and formatting services for the application. The
 * constructor points a Jet OLE DB connection string at shpgmemo.mdb in the executable's folder.
 * Writes follow a fixed order: set strTbName, call initItem, call setItem for each column, then
 * call InsItem, InsItemIdent, UpItem or DelItem. Those methods turn the staged pairs into a
 * parameterized statement, and leave the result code, affected rows, new identity and error texts
 * in fields that the properties expose. Options, window position and last sync date are stored in
 * per-user registry keys.
 */
using System;
using System.IO;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace shpgmemo
{
    /// <summary>
    /// アプリの諸々を行う共通クラスです
    /// </summary>
    public class CommCls
    {
        /// <summary>
        ///  入力チェックのフラグ（必須）
        /// </summary>
        public const int CHK_ESS = 1;
        /// <summary>
        ///  入力チェックのフラグ（半角英数）
        /// </summary>
        public const int CHK_HAN = 2;
        /// <summary>
        ///  入力チェックのフラグ（数値）
        /// </summary>
        public const int CHK_NUM = 4;
        /// <summary>
        /// DB接続文字列の基本
        /// </summary>
        private const string CONN_BASE = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database Locking Mode=1;Jet OLEDB:Database Password=;Data Source=\"$PATH$\\shpgmemo.mdb\";Password=;Jet OLEDB:Engine Type=5;Jet OLEDB:Global Bulk Transactions=1;Provider=\"Microsoft.Jet.OLEDB.4.0\";Jet OLEDB:System database=;Jet OLEDB:SFP=False;Extended Properties=;Mode=Share Deny None;Jet OLEDB:New Database Password=;Jet OLEDB:Create System Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;Jet OLEDB:Compact Without Replica Repair=False;User ID=Admin;Jet OLEDB:Encrypt Database=False";

        // エラー種別
        /// <summary>
        ///  エラー種別（重複）
        /// </summary>
        public const int EK_DUP = 0;
        /// <summary>
        ///  エラー種別（エラー）
        /// </summary>
        public const int EK_ERR = 1;     // エラー種別（エラー）
        /// <summary>
        ///  エラー種別（使用中）
        /// </summary>
        public const int EK_USE = 2;     // エラー種別（使用中）

        /// <summary>
        ///  システム通知メッセージの種別（エラー）
        /// </summary>
        public const int MT_ERR = 1;
        /// <summary>
        ///  システム通知メッセージの種別（警告）
        /// </summary>
        public const int MT_WARN = 2;
        /// <summary>
        ///  システム通知メッセージの種別（情報）
        /// </summary>
        public const int MT_INF = 3;

        /// <summary>
        ///  表表示カスタマイズファイル名
        /// </summary>
        public const string FN_GVXML = "viewConf.xml";

        // 集計スパンの指定
        /// <summary>
        ///  週指定
        /// </summary>
        public const int TYP_WEEK = 1;      // 週指定
        /// <summary>
        ///  月指定
        /// </summary>
        public const int TYP_MONTH = 2;     // 月指定
        /// <summary>
        ///  年指定
        /// </summary>
        public const int TYP_YEAR = 3;      // 年指定

        // 繰返しデータの設定値
        /// <summary>
        ///  週単位（日曜）
        /// </summary>
        public const int W_SUN = 0x01;      // 週単位（日曜）
        /// <summary>
        ///  週単位（月曜）
        /// </summary>
        public const int W_MON = 0x02;      // 週単位（月曜）
        /// <summary>
        ///  週単位（火曜）
        /// </summary>
        public const int W_TUE = 0x04;      // 週単位（火曜）
        /// <summary>
        ///  週単位（水曜）
        /// </summary>
        public const int W_WED = 0x08;      // 週単位（水曜）
        /// <summary>
        ///  週単位（木曜）
        /// </summary>
        public const int W_THU = 0x10;      // 週単位（木曜）
        /// <summary>
        ///  週単位（金曜）
        /// </summary>
        public const int W_FRI = 0x20;      // 週単位（金曜）
        /// <summary>
        ///  週単位（土曜）
        /// </summary>
        public const int W_SAT = 0x40;      // 週単位（土曜）

        // DB処理イベントフラグ
        /// <summary>
        /// DB登録イベント
        /// </summary>
        public const int DB_INS = 1;
        /// <summary>
        /// DB更新イベント
        /// </summary>
        public const int DB_UP = 2;
        /// <summary>
        /// DB削除イベント
        /// </summary>
        public const int DB_DEL = 3;

        // データ編集フラグ
        /// <summary>
        /// データ編集を行わない
        /// </summary>
        public const int ED_NON = 0;
        /// <summary>
        /// データ編集登録
        /// </summary>
        public const int ED_NEW = 1;
        /// <summary>
        /// データ編集更新
        /// </summary>
        public const int ED_UP = 2;
        /// <summary>
        /// データ編集削除
        /// </summary>
        public const int ED_DEL = 3;

        // データ変換モード
        /// <summary>
        /// 通常の表示
        /// </summary>
        public const int CNV_INT = 1;
        /// <summary>
        /// 数値を３桁区切りに変換する
        /// </summary>
        public const int CNV_INT_C = 2;
        /// <summary>
        /// 数値を+,- 等の符号付きに変換する
        /// </summary>
        public const int CNV_INT_M = 3;

        // レジストリキーパス
        /// <summary>
        /// オプション設定情報のキーパス
        /// </summary>
        private const String RKEY_PATH_OPT = @"Software\Landetor\shpgmemo\1.0\Opt";
        /// <summary>
        /// 時刻登録を行うか
        /// </summary>
        private const String RKEY_SYNCTIME = @"SyncTime";
        /// <summary>
        /// 秒登録を行うか
        /// </summary>
        private const String RKEY_SYNCSEC = @"SyncSec";
        /// <summary>
        /// 表表示のカスタマイズ設定名
        /// </summary>
        private const String RKEY_GVID = @"GVID";

        /// <summary>
        /// Registry key and value names for the saved window position, used by ldPos and svPos.
        /// </summary>
        private const String RKEY_PATH_POS = @"Software\Landetor\shpgmemo\1.0\Point";
        private const String RKEY_XPOS = "X";
        private const String RKEY_YPOS = "Y";

        /// <summary>
        /// Registry key and value name for the last sync date, stored as a yyyy/MM/dd string by
        /// svSync and read back by ldSync.
        /// </summary>
        private const String RKEY_PATH_SYNC = @"Software\Landetor\shpgmemo\1.0\Sync";
        private const String RKEY_LASTSYNC = @"LastSync";

        /// <summary>
        /// システムエラーメッセージ
        /// </summary>
        private string p_strSysErr;

        /// <summary>
        /// ユーザー向けエラーメッセージ
        /// </summary>
        private string p_strErr;

        /// <summary>
        /// システム向けエラーメッセージ番号
        /// </summary>
        private int p_intErrNo;

        /// <summary>
        /// One of the EK_ kinds, set by setUserErrStr alongside p_strErr.
        /// </summary>
        private int p_intErrKind;

        /// <summary>
        /// Target table for the insert, update and delete builders, and for the identity lookup in
        /// GetIdentId. It must be set before those calls.
        /// </summary>
        private string p_strTbName;

        /// <summary>
        /// Rows affected by the most recent ExecuteNonQuery in RunSQL or the item builders. It is
        /// left unchanged when a statement fails.
        /// </summary>
        private int p_intUpNum;

        /// <summary>
        /// Identity value read by InsItemIdent after a successful insert, or -1 when that read
        /// failed.
        /// </summary>
        private int p_intKeyId;

        /// <summary>
        /// Whether time registration is on. It is loaded and saved as registry DWORD 1 or 0 through
        /// ItoB and BtoI.
        /// </summary>
        private bool p_syncTime;

        private bool p_syncSec;

        /// <summary>
        /// Window position, loaded by ldPos and saved by svPos.
        /// </summary>
        private int p_xpos;

        private int p_ypos;

        /// <summary>
        /// Date range initialised by the constructor to the start of the current month through now.
        /// </summary>
        private DateTime p_StartDate;

        private DateTime p_EndDate;

        /// <summary>
        /// Path string held for callers. Nothing in this class reads it.
        /// </summary>
        private string p_csvpath;

        /// <summary>
        /// Id of the grid customization to apply. The value -1 means none, and setGridView then
        /// returns without touching the grid.
        /// </summary>
        private int p_gvID;

        /// <summary>
        /// Row of customization settings that setGridView reads column by column. It must be
        /// assigned whenever gvID is not -1.
        /// </summary>
        private DataRowView p_gvRow;

        /// <summary>
        /// Column name to value pairs staged by setItem. The insert, update and delete builders
        /// consume them. The pairs stay until initItem clears them, so a later statement reuses
        /// them unless the caller clears first.
        /// </summary>
        Hashtable p_Items = new System.Collections.Hashtable();

        /// <summary>
        /// Active connection string, built from CONN_BASE in the constructor and replaceable
        /// through ConnStr.
        /// </summary>
        private string g_connstr;
        /// <summary>
        /// コンストラクタ
        /// 接続文字列のセットを行う
        /// </summary>
        public CommCls()
        {
            p_syncTime = false;
            p_strErr = "";
            p_strTbName = "";
            p_Items.Clear();
            // The $PATH$ placeholder becomes the executable's directory, so the database file is
            // expected to sit beside the program.
            g_connstr = CONN_BASE.Replace("$PATH$", getCurPath());
            DateTime now = DateTime.Now;
            p_EndDate = now;
            // The start date is the first day of the current month at midnight, and the end date
            // is the current moment.
            p_StartDate = new DateTime(now.Year,now.Month,1,0,0,0,0);
            p_csvpath = "";
        }

        /// <summary>
        /// ExE実行パスの取得
        /// </summary>
        /// <returns>実行ファイルのパス</returns>
        public string getCurPath()
        {
            // Takes the full path of the running assembly and cuts it back to its directory,
            // without a trailing separator.
            string path =
                Assembly.GetExecutingAssembly().Location;
            // Counts characters from the end until the directory separator is reached. For a path
            // ending in "\app\shpgmemo.exe", the 12-character file name puts the separator 13th
            // from the end, so posSlash stops at 13 and the result ends at "\app".
            int posSlash = 1;
            while (path.Substring(path.Length - posSlash, 1) != Path.DirectorySeparatorChar.ToString())
            {
                posSlash++;
            }
            path = path.Substring(0, path.Length - posSlash);
            return path;
        }

        /// <summary>
        /// Maps a stored registry integer to a flag. Only exactly 1 gives true, so 0, 2 or -1 all
        /// give false.
        /// </summary>
        private bool ItoB(int inum)
        {
            bool bRet = false;
            if (inum == 1)
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Inverse of ItoB, writing true as 1 and false as 0 for the registry.
        /// </summary>
        private int BtoI(bool b)
        {
            int retI = 0;
            if (b)
            {
                retI = 1;
            }
            return retI;
        }
        /// <summary>
        /// ビット演算、bitflgのフラグが立っているかを返す
        /// </summary>
        /// <param name="data">該当の値</param>
        /// <param name="bitflg">判定を行うフラグ値</param>
        /// <returns>true:立っている。false：立っていない。</returns>
        public static bool andB(int data, int bitflg)
        {
            // Every bit in bitflg must be set in data, not just one of them. With data 0x05 (W_SUN
            // and W_TUE), bitflg W_TUE (0x04) gives true, while 0x06 gives false because 0x02 is
            // missing.
            bool b = false;
            if ((data & bitflg) == bitflg)
            {
                b = true;
            }
            return b;
        }

        /// <summary>
        /// Loads the options from the current user's registry. If the key is absent, it falls back
        /// to both sync flags off and no grid customization (-1).
        /// </summary>
        public void ldOpt()
        {
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(RKEY_PATH_OPT);
            if (rkey == null)
            {
                p_syncTime = false;
                p_syncSec = false;
                p_gvID = -1;
                return;
            }
            // Values are cast directly to int, so they must have been stored as integers, as svOpt
            // does.
            p_syncTime= ItoB( (int)rkey.GetValue(RKEY_SYNCTIME, 0));
            p_syncSec = ItoB((int)rkey.GetValue(RKEY_SYNCSEC, 0));
            p_gvID = (int)rkey.GetValue(RKEY_GVID, -1);
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it. A write that throws is swallowed and reported
        /// as false.
        /// </summary>
        public bool svOpt()
        {
            RegistryKey rkey = Registry.CurrentUser.CreateSubKey(RKEY_PATH_OPT);
            bool retB = false;
            if (rkey != null)
            {
                try
                {
                    rkey.SetValue(RKEY_SYNCTIME, BtoI(p_syncTime));
                    rkey.SetValue(RKEY_SYNCSEC, BtoI(p_syncSec));
                    rkey.SetValue(RKEY_GVID, p_gvID);
                    retB = true;
                }
                catch
                {
                    retB = false;
                }
            }
            return retB;
        }

        /// <summary>
        /// Without a saved key the position defaults to 1,1. If the key exists but a value is
        /// missing, that coordinate reads as 0.
        /// </summary>
        public void ldPos()
        {
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(RKEY_PATH_POS);
            if (rkey == null)
            {
                p_xpos = 1;
                p_ypos = 1;
                return;
            }
            p_xpos = (int)rkey.GetValue(RKEY_XPOS, 0);
            p_ypos = (int)rkey.GetValue(RKEY_YPOS, 0);
        }

        public bool svPos()
        {
            RegistryKey rkey = Registry.CurrentUser.CreateSubKey(RKEY_PATH_POS);
            bool retB = false;
            if (rkey != null)
            {
                try
                {
                    rkey.SetValue(RKEY_XPOS, p_xpos);
                    rkey.SetValue(RKEY_YPOS, p_ypos);
                    retB = true;
                }
                catch
                {
                    retB = false;
                }
            }
            return retB;
        }

        /// <summary>
        /// Returns the last sync date as a string. Both a missing key and a missing value yield the
        /// fixed default "2000/01/01", which uses the same format svSync writes.
        /// </summary>
        public String ldSync()
        {
            String syncDbl;
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(RKEY_PATH_SYNC);
            if (rkey == null)
            {
                syncDbl = "2000/01/01";
            }
            else
            {
                syncDbl = rkey.GetValue(RKEY_LASTSYNC, "2000/01/01").ToString();
            }
            return syncDbl;
        }

        /// <summary>
        /// Stores today's date, with no time part, as the last sync date.
        /// </summary>
        public bool svSync()
        {
            RegistryKey rkey = Registry.CurrentUser.CreateSubKey(RKEY_PATH_SYNC);
            bool retB = false;
            if (rkey != null)
            {
                try
                {
                    String strSync = DateToStr(DateTime.Today);
                    rkey.SetValue(RKEY_LASTSYNC, strSync);
                    retB = true;
                }
                catch
                {
                    retB = false;
                }
            }
            return retB;
        }

        /// <summary>
        /// 指定DataTableの数値データを指定された形式の文字データに変換する
        /// </summary>
        /// <param name="tb">対象とするDataTable</param>
        /// <param name="iRow">対象とする行</param>
        /// <param name="strClm">対象とする列名</param>
        /// <param name="typ">変換モード（CNV_xxx）</param>
        /// <returns>変換後の文字データ</returns>
        public String ToStr(DataTable tb, int iRow, string strClm, int typ)
        {
            // Reads the cell text and parses it with ToInt. An empty or DBNull cell produces an
            // empty string, which ToInt(string) rejects with an exception.
            int iData = ToInt(tb.Rows[iRow][strClm].ToString());

            return ToStr(iData, typ);
        }

        /// <summary>
        /// 数値を指定された形式の文字データに変換する
        /// </summary>
        /// <param name="intData">対象データ</param>
        /// <param name="typ">変換モード（CNV_xxx）</param>
        /// <returns>変換後の文字データ</returns>
        public String ToStr(int intData, int typ)
        {
            // CNV_INT_C and CNV_INT_M both select the grouped format, and any other mode uses "G".
            // For 1234567, "#,##0" gives "1,234,567" with the current culture's separator, while
            // "G" gives "1234567".
            string strFormat = "G";

            switch (typ)
            {
                case CNV_INT_C:
                    strFormat = "#,##0";
                    break;
                case CNV_INT_M:
                    strFormat = "#,##0";
                    break;
                default:
                    strFormat = "G";
                    break;
            }

            return intData.ToString(strFormat);
        }

        public static int ToInt(string strData)
        {
            // NumberStyles.Any accepts surrounding spaces, a sign, group separators and currency
            // symbols, so "1,234" parses to 1234. Text that is not a number, or a value outside
            // the int range, throws.
            return int.Parse(strData, System.Globalization.NumberStyles.Any);
        }

        /// <summary>
        /// Null or DBNull gives 0. Any other object goes through its string form and the string
        /// overload.
        /// </summary>
        public static int ToInt(object objData)
        {
            int objInt = 0;
            if (objData != null && objData != DBNull.Value)
            {
                objInt = ToInt(objData.ToString());
            }
            return objInt;
        }

        /// <summary>
        /// Null or DBNull gives null. Any other object is unboxed directly, so it must already be a
        /// DateTime or the cast throws.
        /// </summary>
        public static DateTime? ToDateTime(object objData)
        {
            DateTime? objDateTime = null;
            if (objData != null && objData != DBNull.Value)
            {
                objDateTime = (DateTime)objData;
            }
            return objDateTime;
        }

        /// <summary>
        /// DateTimeクラスの日付をYYYY/MM/DD形式の文字列に変換する
        /// </summary>
        /// <param name="dt">対象の日付</param>
        /// <returns>変換された文字列</returns>
        public static string DateToStr( DateTime dt)
        {
            // Month and day are padded to two digits and the year is not, so month 3, day 5
            // becomes "/03/05". This matches the "2000/01/01" default used by ldSync.
            string strRet = dt.Year.ToString() + "/"
                + dt.Month.ToString("00") + "/"
                + dt.Day.ToString("00");

            return strRet;
        }

        /// <summary>
        /// SQLに渡す文字列パラメータのエスケープを行う
        /// </summary>
        /// <param name="src">置換対象</param>
        /// <returns>置換結果</returns>
        public static string ReplaceSQL(object src)
        {
            // Doubles each single quote and wraps the result in quotes, so it's becomes 'it''s'.
            // The result is ready to concatenate as a SQL string literal.
            string str2 = src.ToString();
            str2 = str2.Replace("'", "''");
            str2 = "'" + str2 + "'";
            return str2;
        }

        /// <summary>
        /// Selectﾃﾞｰﾀの取得を行う
        /// </summary>
        /// <param name="strSql">Select文</param>
        /// <param name="tb">取得データのセット先</param>
        /// <returns>成功ならTrue、失敗ならFalse</returns>
        public bool SelectSQL(string strSql, DataTable tb)
        {
            // An empty connection string is reported through strErr. Exceptions raised by Fill are
            // not caught here and reach the caller.
            if (g_connstr.Length > 0)
            {
                // The adapter opens and closes its own connection around Fill, and the rows are
                // appended to tb.
                using (OleDbDataAdapter adp = new OleDbDataAdapter(strSql, g_connstr))
                {
                    adp.Fill(tb);
                    return true;
                }
            }
            else
            {
                p_strErr = "接続文字列が指定されていません。";
                return false;
            }
        }

        /// <summary>
        /// 任意SQLの実行を行う
        /// </summary>
        /// <param name="strSql">実行するSQL文</param>
        /// <returns>成功ならTrue、失敗ならFalse</returns>
        public bool RunSQL(string strSql)
        {
            // Runs a statement on a short-lived connection and records the affected row count.
            // Only OleDbException is caught, and it is turned into the error fields; other
            // exceptions propagate.
            bool retB = false;
            using (OleDbConnection conn = new OleDbConnection(g_connstr))
            {
                try
                {
                    conn.Open();
                    OleDbCommand com = new OleDbCommand();
                    com.Connection = conn;
                    com.CommandText = strSql;
                    p_intUpNum = com.ExecuteNonQuery();

                    retB = true;
                }
                catch (OleDbException exSql)
                {
                    p_strSysErr = exSql.Message;
                    // The first provider error's SQLState is parsed as an integer and kept as the
                    // error number.
                    p_intErrNo = ToInt(exSql.Errors[0].SQLState);
                    p_strErr = setUserErrStr(p_intErrNo);
                }
            }
            return retB;
        }

        /// <summary>
        /// DB更新用の項目データをクリアする
        /// </summary>
        public void initItem()
        {
            p_Items.Clear();
        }

        /// <summary>
        /// DB更新用の項目データをセットする
        /// </summary>
        /// <param name="strClmName">対象項目名</param>
        /// <param name="strClmData">対象データ</param>

        public void setItem(string strClmName, string strClmData)
        {
            // Only the uppercased copy is used, for the prefix test. The key is stored with its
            // original casing, and that casing is what the builders later switch on.
            string strHungar = strClmName.ToUpper();
            char head = strHungar[0];
            string strData;
            if (head == 'N')
            {
                // 数値は30000等は"B0 75 48 00" になってしまう為
                int intData = ToInt(strClmData);
                strData = ToStr(intData, CommCls.CNV_INT);
            }
            else
            {
                strData = strClmData;
            }
            // Hashtable.Add throws if the same column name is staged twice before initItem.
            p_Items.Add(strClmName, strData);
        }

        /// <summary>
        /// 追加系のＳＱＬ文を実行する
        /// </summary>
        /// <returns>DBMSのリターンコード</returns>
        public int InsItem()
        {
            // Opens a connection and delegates to InsItem(OleDbCommand). It returns 0 on success
            // or the SQLState number on failure, and connection errors are converted the same way
            // as statement errors.
            int retErr = -1;

            using (OleDbConnection conn = new OleDbConnection(g_connstr))
            {
                try
                {
                    conn.Open();
                    OleDbCommand sqlCmd = new OleDbCommand();
                    sqlCmd.Connection = conn;
                    retErr = InsItem(sqlCmd);
                }
                catch (OleDbException exSql)
                {
                    p_strSysErr = exSql.Message;
                    retErr = p_intErrNo = ToInt(exSql.Errors[0].SQLState);
                    p_strErr = setUserErrStr(p_intErrNo);
                }
            }
            return retErr;
        }

        public int InsItemIdent()
        {
            int retErr = -1;
            OleDbTransaction trn;
            OleDbConnection conn = new OleDbConnection(g_connstr);
            try
            {
                conn.Open();
                trn = conn.BeginTransaction();

                try
                {
                    OleDbCommand sqlCmd = new OleDbCommand();
                    sqlCmd.Connection = conn;
                    sqlCmd.Transaction = trn;
                    retErr = InsItem(sqlCmd);

                    // Commits only when the insert returned 0. An identity read that fails still
                    // commits, leaving intKeyId at -1.
                    if (retErr == 0)
                    {
                        p_intKeyId = GetIdentId(sqlCmd);
                        trn.Commit();
                    }
                    else
                    {
                        trn.Rollback();
                    }
                }
                catch (OleDbException exSql)
                {
                    p_strSysErr = exSql.Message;
                    retErr = p_intErrNo = ToInt(exSql.Errors[0].SQLState);
                    p_strErr = setUserErrStr(retErr);
                    // An OleDbException here, for example from Commit, rolls back and returns its
                    // SQLState number.
                    trn.Rollback();
                }

            }
            finally
            {
                if (conn != null)
                    conn.Dispose();
            }
            return retErr;

        }

        /// <summary>
        /// 追加系のＳＱＬ文を実行する
        /// </summary>
        /// <returns>DBMSのリターンコード</returns>
        public int InsItem( OleDbCommand sqlCmd)
        {
            // Builds "insert into T (A,B) values (@A,@B)" from the staged items, with columns and
            // placeholders written in the same enumeration pass. The provider binds parameters by
            // position, so their order must match the placeholders.
            IDictionaryEnumerator enu = p_Items.GetEnumerator();
            string strSQL,strValues="",strInsC="",strInsV="",strKey;
            bool blFirst = true;

            int retErr = 0;

            // 前のデータが残らないように
            sqlCmd.Parameters.Clear();

            // p_strTbName is concatenated as given.
            strSQL = "insert into " + p_strTbName + " (";

            strValues = "(";

            while (enu.MoveNext())
            {
                strInsC = enu.Key.ToString();
                strInsC.ToUpper();
                if (blFirst)
                {
                    blFirst = false;
                }
                else
                {
                    strSQL += ",";
                    strValues += ",";
                }

                strSQL += strInsC;
                strInsV = "@" + strInsC;
                strValues += strInsV;

                SqlDbType sqlType;
                // The first character of the key as stored picks the parameter type: D for dates,
                // N for integers, F for reals, anything else text. The match is case-sensitive, so
                // a lowercase prefix falls through to text.
                switch (strInsC[0])
                {
                    case 'D':
                        sqlType = SqlDbType.DateTime;
                        break;
                    case 'N':
                        sqlType = SqlDbType.Int;
                        break;
                    case 'F':
                        sqlType = SqlDbType.Real;
                        break;
                    default:
                        sqlType = SqlDbType.VarChar;
                        break;
                }

                // The parameter is added with the type enum as a placeholder value. The second
                // pass below replaces it by name with the staged value.
                sqlCmd.Parameters.AddWithValue(strInsV, sqlType);

            }
            strSQL += ") values " + strValues + ")";

            sqlCmd.CommandText = strSQL;

            try
            {

                // Re-enumerates the same Hashtable, which has not changed, so every placeholder
                // name added above is found.
                enu.Reset();
                while (enu.MoveNext())
                {
                    strKey = "@" + enu.Key;
                    sqlCmd.Parameters[strKey].IsNullable = true;
                    // A null value becomes DBNull, except for a parameter whose OleDb type is
                    // DBDate, which gets the current time instead.
                    if (enu.Value == null)
                    {
                        if (sqlCmd.Parameters[strKey].OleDbType == OleDbType.DBDate)
                        {
                            sqlCmd.Parameters[strKey].Value = DateTime.Now;
                        }
                        else
                        {
                            sqlCmd.Parameters[strKey].Value = DBNull.Value;
                        }
                    }
                    else
                    {
                        sqlCmd.Parameters[strKey].Value = enu.Value;
                    }

                }


                p_intUpNum =  sqlCmd.ExecuteNonQuery();
            }
            catch (OleDbException exSql)
            {
                // On failure, returns the SQLState number and fills the error fields.
                // setUserErrStr sets p_strErr itself.
                retErr = p_intErrNo = ToInt(exSql.Errors[0].SQLState);
                p_strSysErr = exSql.Message;
                setUserErrStr(retErr);
            }

            return retErr;

        }

        public int GetIdentId(OleDbCommand sqlCmd)
        {
            int intIdentId = -1;

            try
            {

                sqlCmd.CommandText = "select @@IDENTITY from " + p_strTbName;

                intIdentId = Convert.ToInt32(sqlCmd.ExecuteScalar());

            }
            catch (OleDbException exSql)
            {
                p_strSysErr = exSql.Message;
                p_intErrNo = ToInt(exSql.Errors[0].SQLState);
                p_strErr = setUserErrStr(p_intErrNo);
            }

            return intIdentId;
        }


        /// <summary>
        /// Connection wrapper for UpItem(OleDbCommand, string), with the same return convention as
        /// InsItem.
        /// </summary>
        public int UpItem(string strWhere)
        {
            int retErr = -1;

            using (OleDbConnection conn = new OleDbConnection(g_connstr))
            {
                try
                {
                    conn.Open();
                    OleDbCommand sqlCmd = new OleDbCommand();
                    sqlCmd.Connection = conn;
                    retErr = UpItem(sqlCmd, strWhere);
                }
                catch (OleDbException exSql)
                {
                    p_strSysErr = exSql.Message;
                    retErr = p_intErrNo = ToInt(exSql.Errors[0].SQLState);
                    p_strErr = setUserErrStr(retErr);
                }
            }
            return retErr;
        }

        /// <summary>
        /// 更新系のＳＱＬ文を実行する
        /// </summary>
        /// <param name="sqlCmd">SQL文を作成するＯｌｅｄＢＤＣｏｍａｎｄ</param>
        /// <param name="strWhere">Where句の文字列</param>
        /// <returns>DBMSのリターンコード</returns>
        public int UpItem(OleDbCommand sqlCmd,string strWhere)
        {
            // Builds "update T set A = @A,B = @B where ..." from the staged items. The where text
            // is appended verbatim, so any literal in it must already be quoted, for example with
            // ReplaceSQL.
            IDictionaryEnumerator enu = p_Items.GetEnumerator();
            string strSQL, strValues="", strUpC="", strUpV="",strKey;

            bool blFirst = true;

            int retErr = 0;

            // 前のデータが残らないように
            sqlCmd.Parameters.Clear();

            strSQL = "update " + p_strTbName + " set ";

            strValues = "(";

            while (enu.MoveNext())
            {
                strUpC = enu.Key.ToString();
                strUpC.ToUpper();
                if (blFirst)
                {
                    blFirst = false;
                }
                else
                {
                    strSQL += ",";
                    strValues += ",";
                }

                strUpV = "@" + strUpC;
                strSQL = strSQL + strUpC + " = " + strUpV;

                SqlDbType sqlType;
                // Same prefix typing as the insert builder, except that D maps to Timestamp here.
                switch (strUpC[0])
                {
                    case 'D':
                        sqlType = SqlDbType.Timestamp;
                        break;
                    case 'N':
                        sqlType = SqlDbType.Int;
                        break;
                    case 'F':
                        sqlType = SqlDbType.Real;
                        break;
                    default:
                        sqlType = SqlDbType.VarChar;
                        break;
                }

                sqlCmd.Parameters.AddWithValue(strUpV, sqlType);
            }

            strSQL = strSQL + " where " + strWhere;

            sqlCmd.CommandText = strSQL;


            try
            {

                enu.Reset();
                while (enu.MoveNext())
                {
                    strKey = "@" + enu.Key;
                    sqlCmd.Parameters[strKey].IsNullable = true;

                    // A null staged value is written as DBNull.
                    if (enu.Value == null)
                    {
                        sqlCmd.Parameters[strKey].IsNullable = true;
                        sqlCmd.Parameters[strKey].Value = DBNull.Value;
                    }
                    else
                    {
                        sqlCmd.Parameters[strKey].Value = enu.Value;
                    }
                }


                p_intUpNum = sqlCmd.ExecuteNonQuery();
            }
            catch (OleDbException exSql)
            {
                retErr = p_intErrNo = ToInt(exSql.Errors[0].SQLState);
                p_strSysErr = exSql.Message;
                setUserErrStr(retErr);
            }

            return retErr;

        }

        /// <summary>
        /// 削除系のＳＱＬ文を実行する
        /// </summary>
        /// <param name="strWhere">Where句の文字列</param>
        /// <returns>DBMSのリターンコード</returns>
        public int DelItem(string strWhere)
        {
            // Connection wrapper for DelItem(OleDbCommand, string), returning 0 on success or the
            // SQLState number on failure.
            int retErr = -1;

            using (OleDbConnection conn = new OleDbConnection(g_connstr))
            {
                try
                {
                    conn.Open();
                    OleDbCommand sqlCmd = new OleDbCommand();
                    sqlCmd.Connection = conn;
                    retErr = DelItem(sqlCmd, strWhere);
                }
                catch (OleDbException exSql)
                {
                    p_strSysErr = exSql.Message;
                    retErr = p_intErrNo = ToInt(exSql.Errors[0].SQLState);
                    p_strErr = setUserErrStr(retErr);
                }
            }
            return retErr;

        }

        /// <summary>
        /// 削除系のＳＱＬ文を実行する
        /// </summary>
        /// <param name="sqlCmd">SQL文を作成するＯｌｅｄＢＤＣｏｍａｎｄ</param>
        /// <param name="strWhere">Where句の文字列</param>
        /// <returns>DBMSのリターンコード</returns>
        public int DelItem(OleDbCommand sqlCmd, string strWhere)
        {
            // Builds "delete from T where ..." with strWhere appended verbatim. Staged items add
            // no columns; they become parameters that bind, in enumeration order, to placeholders
            // the caller writes into strWhere.
            IDictionaryEnumerator enu = p_Items.GetEnumerator();
            string strSQL,  strDelV="",  strKey;

            int retErr = 0;

            // 前のデータが残らないように
            sqlCmd.Parameters.Clear();

            strSQL = "delete from " + p_strTbName + " ";

            while (enu.MoveNext())
            {
                strDelV = enu.Key.ToString();
                strDelV.ToUpper();
                strKey = "@" + strDelV;

                SqlDbType sqlType;
                switch (strDelV[0])
                {
                    case 'D':
                        sqlType = SqlDbType.Timestamp;
                        break;
                    case 'N':
                        sqlType = SqlDbType.Int;
                        break;
                    case 'F':
                        sqlType = SqlDbType.Real;
                        break;
                    default:
                        sqlType = SqlDbType.VarChar;
                        break;
                }

                sqlCmd.Parameters.AddWithValue(strKey, sqlType);
            }

            strSQL = strSQL + " where " + strWhere;

            sqlCmd.CommandText = strSQL;

            try
            {

                enu.Reset();
                while (enu.MoveNext())
                {
                    strKey = "@" + enu.Key;
                    sqlCmd.Parameters[strKey].IsNullable = true;

                    if (enu.Value == null)
                    {
                        sqlCmd.Parameters[strKey].IsNullable = true;
                        sqlCmd.Parameters[strKey].Value = DBNull.Value;
                    }
                    else
                    {
                        sqlCmd.Parameters[strKey].Value = enu.Value;
                    }
                }


                p_intUpNum = sqlCmd.ExecuteNonQuery();
            }
            catch (OleDbException exSql)
            {
                retErr = p_intErrNo = ToInt(exSql.Errors[0].SQLState);
                p_strSysErr = exSql.Message;
                setUserErrStr(retErr);
            }

            return retErr;

        }

        /// <summary>
        /// 入力項目形式のチェックを行う
        /// </summary>
        /// <param name="strIn">チェック対象</param>
        /// <param name="mode">チェックタイプ(CHK_ESS,CHK_HAN,CHK_NUM)</param>
        /// <returns>True：正常、False：エラー</returns>
        public bool chkStrPara(String strIn,int mode)
        {
            // Flags combine bitwise, so CHK_ESS|CHK_NUM is 5. Null input is treated as empty text.
            bool blRet = true;

            if (strIn == null)
            {
                strIn = "";
            }
            // エラー処理は最初に行われたエラーのみを対象とする

            if ( (mode & CHK_ESS) != 0 && strIn.Length == 0)
            {
                p_strErr = "必須項目が入力されていません。";
                blRet = false;
            }
            // Empty text passes the CHK_HAN test because IsHAN finds no characters to reject. The
            // same text fails CHK_NUM because parsing "" throws.
            if (blRet && (mode & CHK_HAN) != 0 && !IsHAN(strIn))
            {
                p_strErr = "許可された半角英数文字以外が使用されています。";
                blRet = false;
            }
            if (blRet && (mode & CHK_NUM) != 0 && !IsInt(strIn))
            {
                p_strErr = "数値のみ入力可能です。";
                blRet = false;
            }
            return blRet;
        }

        /// <summary>
        /// 引数の文字比が半角英数字かどうかの判定を行う
        /// </summary>
        /// <param name="strIn">判定対象の文字列</param>
        /// <returns>判定結果（True三角英数字である）</returns>
        public bool IsHAN(String strIn)
        {
            // Accepts only ASCII digits, letters, '-' and '_'. "AB-12_x" passes, while a space or
            // a full-width digit returns false at once. An empty string returns true.
            for (int i = 0; i < strIn.Length; i++)
            {
                // 半角数値、大文字アルファベット以外は使いたくない
                char chk = strIn[i];
                if (chk >= '0' && chk <= '9')
                {
                    continue;
                }
                else if (chk >= 'A' && chk <= 'Z')
                {
                }
                else if (chk >= 'a' && chk <= 'z')
                {
                }
                else if (chk == '-' || chk == '_')
                {
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 指定の文字列が数値化どうかの判定を行う
        /// </summary>
        /// <param name="strIn">判定する文字列</param>
        /// <returns>判定結果</returns>
        public bool IsInt(String strIn)
        {
            // Uses the lenient ToInt parse, so "1,000", " 12 " and "-5" all count as numbers, and
            // any parse exception means false.
            bool blRet = false;
            try
            {
                ToInt(strIn);
                blRet = true;
            }
            catch (Exception)
            {
                blRet = false;
            }
            return blRet;
        }

        /// <summary>
        /// Maps an error number to the user message and error kind. Code 3022 is treated as a
        /// duplicate entry, and anything else gets a generic message with the number and
        /// p_strSysErr. Every caller stores the exception message in p_strSysErr before calling, so
        /// that text is current.
        /// </summary>
        private String setUserErrStr(int errNo)
        {
            switch (errNo)
            {
                case 3022:
                    p_strErr = "既に登録されています。";
                    p_intErrKind = CommCls.EK_DUP;
                    break;
                default:
                    p_strErr = "予期せぬエラーです。</br>\r\n（" + errNo + ":" + p_strSysErr + ")";
                    p_intErrKind = CommCls.EK_ERR;
                    break;
            }
            return p_strErr;
        }

        /// <summary>
        /// Viewの情報の並び順の入替編集を行います
        /// </summary>
        /// <param name="dv">編集対象の値</param>
        /// <param name="keyClm">キー列名</param>
        /// <param name="indx_s">現在の選択行</param>
        /// <param name="dir">選択方向</param>
        /// <returns>
        /// 編集実行後の選択行
        /// </returns>
        public int moveRow(DataView dv, String keyClm, int indx_s, int dir)
        {

            // dir is the signed step to the neighbour row, for example -1 for the row above. The
            // move only happens when both indexes are inside the view; otherwise indx_s is
            // returned unchanged.
            int iMove = indx_s + dir;
            bool blDone = false;

            if ( indx_s >= 0 && indx_s < dv.Count
                && iMove >= 0 && iMove < dv.Count )
            {
                // DataView は可視状態に依存するので、全行を選択しなおし
                DataView dv2 = new DataView(dv.Table);

                // Both NSORT values are captured before either is written, because the first write
                // can re-sort dv and move rows to different indexes.
                DataRowView drv_s = dv[indx_s];
                DataRowView drv_m = dv[iMove];

                // 入替元の布石打
                object objS = drv_s["NSORT"];
                // 入替先の布石打
                object objM = drv_m[keyClm];
                object objD = drv_m["NSORT"];

                // 入替元の上書き
                drv_s["NSORT"] = objD;

                // 入替先のデータ取得
                char ch = keyClm.ToUpper()[0];
                string strWhere;
                switch (ch)
                {
                    case 'N':
                        // A key column starting with N is filtered as a bare number, and any other
                        // key as quoted text.
                        strWhere = keyClm + " = " + objM.ToString();
                        break;
                    default:
                        strWhere = keyClm + " = '" + objM.ToString() + "'";
                        break;
                }
                // The target row is found again by its key on a fresh view of the whole table, and
                // the first match is taken. With indx_s 2 and dir -1, rows holding NSORT 3 and 2
                // swap to 2 and 3, and 1 is returned.
                dv2.RowFilter = strWhere;

                // 入替先の上書き
                dv2[0]["NSORT"] = objS;

                dv2.Dispose();

                blDone = true;
            }

            if (blDone)
            {
                return iMove;
            }
            else
            {
                return indx_s;
            }
        }

        public object getNextNum(DataTable tb)
        {
            object retObj;
            // ＤＢエラーが出たときのため。
            if (tb.Rows.Count > 0)
            {
                // Returns one more than the largest NSORT, or 1 when the table is empty or every
                // NSORT is null. Values 1, 4 and 2 give 5. The cast requires NSORT to be an Int32
                // column.
                if (tb.Compute("MAX(NSORT)", "") != DBNull.Value)
                {
                    retObj = (int)tb.Compute("MAX(NSORT)+1", "");
                }
                else
                {
                    retObj = 1;
                }
            }
            else
            {
                retObj = 1;
            }
            return retObj;

        }

        public void setGridView(DataGrid dg)
        {
            // Applies the color names, line style and header width from gvRow to the grid and then
            // to its first table style, which must exist.
            if (p_gvID == -1)
            {
                return;
            }

            dg.AlternatingBackColor = Color.FromName( p_gvRow["AlternatingBackColor"].ToString());
            dg.BackColor = Color.FromName(p_gvRow["BackColor"].ToString());
            dg.BackgroundColor = Color.FromName(p_gvRow["BackgroundColor"].ToString());
            dg.CaptionBackColor = Color.FromName(p_gvRow["CaptionBackColor"].ToString());
            dg.CaptionForeColor = Color.FromName(p_gvRow["CaptionForeColor"].ToString());
            dg.GridLineColor = Color.FromName(p_gvRow["GridLineColor"].ToString());
            // 0 means no grid lines, and any other value draws solid lines.
            int i = (int)p_gvRow["GridLineStyle"];
            if (i == 0)
            {
                dg.GridLineStyle = DataGridLineStyle.None;
            }
            else
            {
                dg.GridLineStyle = DataGridLineStyle.Solid;
            }

            dg.HeaderBackColor = Color.FromName(p_gvRow["HeaderBackColor"].ToString());
            dg.HeaderForeColor = Color.FromName(p_gvRow["HeaderForeColor"].ToString());
            // A null width falls back to 35 pixels.
            if (p_gvRow["RowHeaderWidth"] == DBNull.Value)
            {
                dg.RowHeaderWidth = 35;
            }
            else
            {
                dg.RowHeaderWidth = ToInt(p_gvRow["RowHeaderWidth"]);
            }
            dg.SelectionBackColor = Color.FromName(p_gvRow["SelectionBackColor"].ToString());
            dg.SelectionForeColor = Color.FromName(p_gvRow["SelectionForeColor"].ToString());

            // The table style is updated with the same values so the grid columns show them too.
            dg.TableStyles[0].AlternatingBackColor = dg.AlternatingBackColor;
            dg.TableStyles[0].BackColor = dg.BackColor;
            dg.TableStyles[0].GridLineColor = dg.GridLineColor;
            dg.TableStyles[0].GridLineStyle = dg.GridLineStyle;
            dg.TableStyles[0].HeaderBackColor = dg.HeaderBackColor;
            dg.TableStyles[0].HeaderForeColor = dg.HeaderForeColor;
            dg.TableStyles[0].RowHeaderWidth = dg.RowHeaderWidth;
            dg.TableStyles[0].SelectionBackColor = dg.SelectionBackColor;
            dg.TableStyles[0].SelectionForeColor = dg.SelectionForeColor;

        }

        #region プロパティ定義

        /// <summary>
        /// Target table for the item builders and for GetIdentId.
        /// </summary>
        public String strTbName
        {
            get
            {
                return p_strTbName;
            }
            set
            {
                p_strTbName = value;
            }
        }

        /// <summary>
        /// User-facing message from the last failure, whether a validation, SQL or
        /// missing-connection error.
        /// </summary>
        public String strErr
        {
            get
            {
                return p_strErr;
            }
        }

        public String strSysErr
        {
            get
            {
                return p_strSysErr;
            }
        }

        public int intErrNo
        {
            get
            {
                return p_intErrNo;
            }
        }

        public int intErrKind
        {
            get
            {
                return p_intErrKind;
            }
        }

        /// <summary>
        /// Rows affected by the last successful statement.
        /// </summary>
        public int intUpNum
        {
            get
            {
                return p_intUpNum;
            }
        }

        public int intKeyId
        {
            get
            {
                return p_intKeyId;
            }
        }

           /// <summary>
           /// Setting this replaces the connection string built by the constructor for every later
           /// call.
           /// </summary>
           public string ConnStr
        {
            get
            {
                return g_connstr;
            }
            set
            {
                g_connstr = value;
            }
        }

        public bool syncTime
        {
            get
            {
                return p_syncTime;
            }
            set
            {
                p_syncTime = value;
            }
        }

        public bool syncSec
        {
            get
            {
                return p_syncSec;
            }
            set
            {
                p_syncSec = value;
            }
        }

        public int xpos
        {
            get
            {
                return p_xpos;
            }
            set
            {
                p_xpos = value;
            }
        }

        public int ypos
        {
            get
            {
                return p_ypos;
            }
            set
            {
                p_ypos = value;
            }
        }

        public DateTime StartDate
        {
            get
            {
                return p_StartDate;
            }
            set
            {
                p_StartDate = value;
            }
        }

        public DateTime EndDate
        {
            get
            {
                return p_EndDate;
            }
            set
            {
                p_EndDate = value;
            }
        }

        public string csvpath
        {
            get
            {
                return p_csvpath;
            }
            set
            {
                p_csvpath = value;
            }
        }

        /// <summary>
        /// -1 disables setGridView; any other value requires gvRow to be set.
        /// </summary>
        public int gvID
        {
            get
            {
                return p_gvID;
            }
            set
            {
                p_gvID = value;
            }
        }

        public DataRowView gvRow
        {
            get
            {
                return p_gvRow;
            }
            set
            {
                p_gvRow = value;
            }
        }

        #endregion
    }
}

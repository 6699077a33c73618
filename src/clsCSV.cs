/*
 * Reads and writes item rows as quoted, comma-separated lines in Shift-JIS, one row per call,
 * moving each row through the private p_ fields that the public properties expose. A read session
 * is OpenR, then ReadOne until it returns false, then CloseR. A write session is OpenW, then
 * WriteOne for each row set through the properties, with optional WriteCRLF blank lines, then
 * CloseW. The bBuy flag picks one of two column layouts: seven columns starting with the purchase
 * date, or six starting with the ID. ReadOne and WriteOne use the same column order for each
 * layout, and open failures leave the exception text in estr.
 */
using System;
using System.IO;
using System.Text;

namespace shpgmemo
{
    public class clsCSV
    {
        //項目数
        private const int CLM_NUM = 9;

        //読み込み用変数
        private int p_id;
        /// <summary>
        /// These fields serve both directions: ReadOne overwrites them from the line just read, and
        /// WriteOne writes whatever they hold. A field that a layout does not touch keeps its value
        /// from earlier rows or from a property setter.
        /// </summary>
        private string p_goods;
        private int p_price;
        private int p_num;
        private string p_unit;
        private string p_memo;
        /// <summary>
        /// price2 and buyDate are object so they can hold null for an empty column. ReadOne stores
        /// a boxed int and a boxed DateTime here, and WriteOne casts buyDate back to DateTime, so a
        /// value set through the property must be a DateTime or null.
        /// </summary>
        private object p_price2;
        private object p_buyDate;

        //ストリームリーダ
        StreamReader sRead;

        //ストリームライタ
        StreamWriter sWrite;

        //作業用変数
        private string p_fpath = "";
        /// <summary>
        /// p_fdir follows p_fpath: every place that sets the path also recomputes the directory
        /// with Path.GetDirectoryName.
        /// </summary>
        private string p_fdir = "";
        private string p_estr = "";


        public clsCSV()
        {
        }
        /// <summary>
        /// 開き(読み)
        /// </summary>
        /// <param name="fpath"></param>
        /// <returns></returns>
        public bool OpenR(string fpath)
        {
            bool brc = true;
            try
            {
                // If opening throws, sRead, the path and the directory keep their previous values,
                // and only the error text changes.
                sRead = new StreamReader(fpath, Encoding.GetEncoding("Shift-JIS"));
                p_fpath = fpath;
                p_fdir = Path.GetDirectoryName(p_fpath);

            }
            catch (Exception p)
            {
                // Keeps the full exception text, including type and stack trace, for the estr
                // property.
                p_estr = p.ToString();
                brc = false;
            }
            return brc;
        }

        /// <summary>
        /// 安全な数値変換(数値化できない場合は0)
        /// </summary>
        /// <param name="s">数値化する文字列</param>
        /// <returns></returns>
        private int ToInt(string s)
        {
            try
            {
                // Parses with the current culture. Empty, non-numeric or out-of-range text such as
                // "", "12a" or "99999999999" throws and becomes 0.
                return Int32.Parse(s);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// 安全な日付変換(日付化できない場合はnull)
        /// </summary>
        /// <param name="s">日付化する文字列</param>
        /// <returns></returns>
        private object ToDate(string s)
        {
            try
            {
                // Returns a boxed DateTime parsed with the current culture, or null when the text
                // cannot be parsed, so an empty purchase-date column reads back as null.
                return DateTime.Parse(s);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 閉じ(読み)
        /// </summary>
        /// <returns></returns>
        public void CloseR()
        {
            // Needs a prior successful OpenR, since sRead is only assigned there.
            sRead.Close();
        }
        /// <summary>
        /// 開き(洗替)
        /// </summary>
        /// <param name="fpath"></param>
        /// <returns></returns>
        public bool OpenW(string fpath)
        {
            bool brc = true;
            try
            {
                // Passing false for append truncates an existing file, so each OpenW starts the
                // file from empty.
                sWrite = new StreamWriter(fpath, false, Encoding.GetEncoding("Shift-JIS"));
                p_fpath = fpath;
                p_fdir = Path.GetDirectoryName(p_fpath);
            }
            catch (Exception p)
            {
                p_estr = p.ToString();
                brc = false;
            }
            return brc;
        }
        //1行単位で書くバージョン
        public bool WriteOne(bool bBuy)
        {
            string sOut = "";
            string sClm = "";
            int i = 0;
            int jMax;

            //買物リストの場合は項目数が1つ多い
            if(bBuy == true)
            {
                // The purchase layout gets seven columns (9 - 2) and the other six (9 - 3),
                // matching cases 0 to 6 and 0 to 5 of the switch below.
                jMax = CLM_NUM - 2;
            }
            else
            {
                jMax = CLM_NUM - 3;
            }

            sOut = "";
            // For example, in the six-column layout with id 3, goods milk, num 2, unit pack, price
            // 150 and an empty memo, the loop builds "3","milk","2","pack","150","".
            for (i = 0; i < jMax; i++)
            {
                switch (i)
                {
                    // The short date uses the current culture, the same culture ToDate parses with
                    // when the row is read back.
                    case 0: if(bBuy == true){ sClm = (p_buyDate == null)? "":((DateTime)(p_buyDate)).ToShortDateString(); } else { sClm = p_id.ToString(); }  break;	//購入日 or ID
                    case 1: if(bBuy == true){ sClm = p_goods; } else { sClm = p_goods; }  break;	//品目
                    // A null price2 writes an empty column, which ReadOne turns back into null
                    // rather than 0.
                    case 2: if (bBuy == true) { sClm = (p_price2 == null)? "":p_price2.ToString(); } else { sClm = p_num.ToString(); }  break;	//購入価格 or 数量
                    case 3: if(bBuy == true){ sClm = p_price.ToString(); } else { sClm = p_unit; }  break; //単価 or 単位
                    case 4: if(bBuy == true){ sClm = p_num.ToString(); } else { sClm = p_price.ToString(); }  break;	//数量 or 価格
                    case 5: if(bBuy == true){ sClm = p_unit; } else { sClm = p_memo; }  break;	//単位 or メモ
                    case 6: sClm = p_memo; break;	//メモ
                    default: sClm = ""; break;
                }

                //最初の利用でなければカンマ挿入
                if (sOut.Length > 0) { sOut += ","; }

                //PCE側の問題で 「 が出力できないので "" に変換
                sClm = sClm.Replace("\"", "\"\"");

                //項目の前後に「"」付与
                sOut += "\"" + sClm + "\"";
            }

            try
            {
                // Exceptions from the write other than InvalidCastException are not caught here
                // and reach the caller.
                sWrite.WriteLine(sOut);
                return true;
            }
            catch (InvalidCastException p)
            {
                p_estr = p.ToString();
                return false;
            }
        }

        //1行単位で読むバージョン(WriteOneと同じ並び、もう行が無ければfalse)
        public bool ReadOne(bool bBuy)
        {
            // ReadLine returns null at end of file, and the empty-line check below handles that
            // case too.
            string sIn = sRead.ReadLine();
            // Nine slots leave room for up to nine fields; slots past the seventh are filled but
            // never read.
            string[] sClm = new string[CLM_NUM];
            int i = 0;
            bool bQuote = false;

            //空行(WriteCRLF)かファイルの終わり
            if (string.IsNullOrEmpty(sIn)) { return false; }

            //「"」で囲まれた項目をカンマで分ける(「""」は「"」)
            for (int k = 0; k < sIn.Length; k++)
            {
                char c = sIn[k];
                // A doubled quote inside a quoted field adds one quote and skips the second. For
                // the line "a""b","2" the quotes toggle around a""b, the pair becomes one quote,
                // and the comma outside quotes moves to the next slot, giving the fields a"b and
                // 2.
                if (c == '"' && bQuote && k + 1 < sIn.Length && sIn[k + 1] == '"') { sClm[i] += c; k++; }
                else if (c == '"') { bQuote = !bQuote; }
                else if (c == ',' && !bQuote) { i++; }
                else { sClm[i] += c; }
            }

            for (i = 0; i < CLM_NUM; i++)
            {
                // A field with no characters, including the "" that WriteOne writes, stays null in
                // the array and is read as an empty string.
                string s = sClm[i] ?? "";
                switch (i)
                {
                    // The purchase layout leaves p_id unchanged, and the other layout leaves
                    // p_buyDate and p_price2 unchanged.
                    case 0: if(bBuy == true){ p_buyDate = ToDate(s); } else { p_id = ToInt(s); }  break;	//購入日 or ID
                    case 1: p_goods = s; break;	//品目
                    // An empty purchase-price column becomes null. A non-empty one becomes a boxed
                    // ToInt result, so non-numeric text becomes 0.
                    case 2: if (bBuy == true) { p_price2 = (s.Length == 0)? null:(object)ToInt(s); } else { p_num = ToInt(s); }  break;	//購入価格 or 数量
                    case 3: if(bBuy == true){ p_price = ToInt(s); } else { p_unit = s; }  break; //単価 or 単位
                    case 4: if(bBuy == true){ p_num = ToInt(s); } else { p_price = ToInt(s); }  break;	//数量 or 価格
                    case 5: if(bBuy == true){ p_unit = s; } else { p_memo = s; }  break;	//単位 or メモ
                    // The six-column layout has no seventh column, so its memo comes from case 5.
                    case 6: if(bBuy == true){ p_memo = s; }  break;	//メモ
                    default: break;
                }
            }
            return true;
        }

        //CRLF出力
        public bool WriteCRLF()
        {
            try
            {
                // ReadOne stops at an empty line just as at end of file, so blank lines can
                // separate groups of rows read by separate runs of ReadOne.
                sWrite.WriteLine("");
                return true;
            }
            catch (InvalidCastException p)
            {
                p_estr = p.ToString();
                return false;
            }
        }
        /// <summary>
        /// 閉じ(洗替)
        /// </summary>
        /// <returns></returns>
        public void CloseW()
        {
            sWrite.Close();
        }

        /// <summary>
        /// ファイルパスプロパティ
        /// </summary>
        public string fpath
        {
            get { return p_fpath; }
            // Setting the path only updates the stored path and directory; it does not open or
            // close any stream.
            set
            {
                p_fpath = value;
                p_fdir = Path.GetDirectoryName(p_fpath);
            }
        }
        /// <summary>
        /// ファイルディレクトリプロパティ(読み取りのみ)
        /// </summary>
        public string fdir
        {
            get { return p_fdir; }
        }
        /// <summary>
        /// エラーストリングプロパティ
        /// </summary>
        public string estr
        {
            get { return p_estr; }
            set { p_estr = value; }
        }

        /// <summary>
        /// 読み出したIDプロパティ
        /// </summary>
        public int id
        {
            get { return p_id; }
            set { p_id = value; }
        }
        /// <summary>
        /// 読み出した商品名プロパティ
        /// </summary>
        public string goods
        {
            get { return p_goods; }
            set { p_goods = value; }
        }
        /// <summary>
        /// 読み出した金額プロパティ
        /// </summary>
        public int price
        {
            get { return p_price; }
            set { p_price = value; }
        }
        /// <summary>
        /// 読み出した数量プロパティ
        /// </summary>
        public int num
        {
            get { return p_num; }
            set { p_num = value; }
        }
        /// <summary>
        /// 読み出した単位プロパティ
        /// </summary>
        public string unit
        {
            get { return p_unit; }
            set { p_unit = value; }
        }
        /// <summary>
        /// 読み出したメモプロパティ
        /// </summary>
        public string memo
        {
            get { return p_memo; }
            set { p_memo = value; }
        }
        /// <summary>
        /// 読み出した購入日プロパティ
        /// </summary>
        public object buyDate
        {
            get { return p_buyDate; }
            set { p_buyDate = value; }
        }
        /// <summary>
        /// 読み出した購入金額プロパティ
        /// </summary>
        public object price2
        {
            get { return p_price2; }
            set { p_price2 = value; }
        }

    }
}

/*
 * Loads the options, the optional grid settings and three tables into a dsList, then registers the
 * shopping list (TLIST) with the SideShow gadget through clsSS. It then runs frmPeriod on the same
 * dataset and CommCls. After the form closes, it writes the MPERIOD changes back to the database.
 * Every database step goes through the one CommCls instance created in Main.
 */
using System;
using System.IO;
using System.Data;
using System.Windows.Forms;

namespace shpgmemo
{
    /// <summary>
    /// アプリの開始を行うクラスです
    /// </summary>
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです
        /// </summary>
        [STAThread]
        static void Main()
        {
            CommCls cCom = new CommCls();
            cCom.ldOpt();
            ldGridView(cCom);
            dsList ds = ldList(cCom);

            // SideShowガジェットへ買物リストを登録
            clsSS cSS = new clsSS(new DataView(ds.Tables["TLIST"]));
            cSS.AddInit();

            // This blocks until the form closes. The form works on the same dataset, so its edits
            // to MPERIOD are still in that DataTable when svPeriod reads them on the next line.
            Application.Run(new frmPeriod(ds, cCom));

            svPeriod(cCom, ds.MPERIOD);
            // cSS has no other reference after AddInit, so without this the garbage collector
            // could collect it while the form is still running.
            GC.KeepAlive(cSS);
        }

        /// <summary>
        /// 表表示のカスタマイズ設定(gvIDの行)を viewConf.xml から読み込む
        /// </summary>
        /// <param name="cCom">共通クラス</param>
        public static void ldGridView(CommCls cCom)
        {
            // A gvID of -1 skips the XML read, and gvRow is left as it was.
            if (cCom.gvID != -1)
            {
                DataSet dsConf = new DataSet();
                dsConf.ReadXml(Path.Combine(cCom.getCurPath(), CommCls.FN_GVXML));
                // gvID is used as a row index into the first table's DefaultView, so a value past
                // the last row throws.
                cCom.gvRow = dsConf.Tables[0].DefaultView[cCom.gvID];
            }
        }

        /// <summary>
        /// 品目マスタ、定期購入品目、買物リストをDBから読み込む
        /// </summary>
        /// <param name="cCom">共通クラス</param>
        /// <returns>読み込んだデータセット</returns>
        public static dsList ldList(CommCls cCom)
        {
            dsList ds = new dsList();
            cCom.SelectSQL("select * from MGOODS order by NSORT", ds.Tables["MGOODS"]);
            cCom.SelectSQL("select * from MPERIOD", ds.Tables["MPERIOD"]);
            cCom.SelectSQL("select * from TLIST", ds.Tables["TLIST"]);
            return ds;
        }

        /// <summary>
        /// 定期購入品目の追加・更新・削除をDBへ書き戻す
        /// </summary>
        /// <param name="cCom">共通クラス</param>
        /// <param name="tb">定期購入品目のDataTable</param>
        public static void svPeriod(CommCls cCom, DataTable tb)
        {
            foreach (DataRow dr in tb.Rows)
            {
                cCom.initItem();
                cCom.strTbName = tb.TableName;
                // A deleted row's current values cannot be read, so the key comes from the
                // Original version.
                if (dr.RowState == DataRowState.Deleted)
                {
                    cCom.DelItem("NID = " + dr["NID", DataRowVersion.Original]);
                    continue;
                }
                // Only rows in the Added or Modified state get past this point.
                if (dr.RowState == DataRowState.Unchanged)
                {
                    continue;
                }

                foreach (DataColumn clm in tb.Columns)
                {
                    // Columns holding DBNull are never passed to setItem.
                    if (dr[clm] == DBNull.Value)
                    {
                        continue;
                    }
                    if (clm.DataType == typeof(DateTime))
                    {
                        // DateTime values such as DLAST go through DateToStr, and every other type
                        // goes through ToString.
                        cCom.setItem(clm.ColumnName, CommCls.DateToStr((DateTime)dr[clm]));
                    }
                    else
                    {
                        cCom.setItem(clm.ColumnName, dr[clm].ToString());
                    }
                }
                // An added row's NID is its AutoIncrement value and is sent with the other
                // columns. A modified row is updated by matching its current NID.
                if (dr.RowState == DataRowState.Added)
                {
                    cCom.InsItem();
                }
                else
                {
                    cCom.UpItem("NID = " + dr["NID"]);
                }
            }
            // This runs once, after the loop, because AcceptChanges removes the deleted rows from
            // Rows, which the foreach is still enumerating. It also marks the rest Unchanged, so a
            // second call writes nothing.
            tb.AcceptChanges();
        }
    }
}

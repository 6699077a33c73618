/*
 * Defines the in-memory shape of the three tables: the goods master (MGOODS), the scheduled
 * purchases (MPERIOD) and the shopping list (TLIST). Program fills them with select * queries, so
 * the column names here must match the database columns.
 */
using System;
using System.Data;

namespace shpgmemo
{
    /// <summary>
    /// 品目マスタ、定期購入品目、買物リストを持つデータセットです
    /// </summary>
    public class dsList : DataSet
    {
        /// <summary>
        /// コンストラクタ
        /// 各テーブルと列の定義を行う
        /// </summary>
        public dsList()
        {
            // 品目マスタ
            DataTable tb = Tables.Add("MGOODS");
            tb.Columns.Add("CGOODS", typeof(string));
            tb.Columns.Add("NSORT", typeof(int));

            // 定期購入品目
            tb = Tables.Add("MPERIOD");
            // NID is generated locally for rows added in memory, and svPeriod sends that value
            // when it inserts the row.
            tb.Columns.Add("NID", typeof(int)).AutoIncrement = true;
            tb.Columns.Add("NSORT", typeof(int));
            tb.Columns.Add("CGOODS", typeof(string));
            tb.Columns.Add("NTYPE", typeof(int));
            tb.Columns.Add("NWEEK", typeof(int));
            tb.Columns.Add("NDAY", typeof(int));
            tb.Columns.Add("NMONTH", typeof(int));
            // DLAST is typed DateTime, so svPeriod converts it with DateToStr instead of ToString.
            tb.Columns.Add("DLAST", typeof(DateTime));

            // 買物リスト
            tb = Tables.Add("TLIST");
            tb.Columns.Add("NID", typeof(int)).AutoIncrement = true;
            tb.Columns.Add("CGOODS", typeof(string));
            tb.Columns.Add("NPRICE", typeof(int));
            tb.Columns.Add("NNUM", typeof(int));
            tb.Columns.Add("CUNIT", typeof(string));
            tb.Columns.Add("CMEMO", typeof(string));
            tb.Columns.Add("DBUY", typeof(DateTime));
        }

        #region プロパティ定義

        /// <summary>
        /// This is the table that Program passes to svPeriod to write back after the form closes.
        /// </summary>
        public DataTable MPERIOD
        {
            get
            {
                return Tables["MPERIOD"];
            }
        }

        #endregion
    }
}

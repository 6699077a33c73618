/*
 * Drives frmPeriod as a shown form. The tests reach its private controls through Helper.Field,
 * press buttons with PerformClick, read messages from the first status bar panel and check the
 * rows left in the MPERIOD table of the dsList. One test loads the table with Program.ldList,
 * edits it on the form and saves it with Program.svPeriod; another checks the grid colours that
 * gvID selects after Program.ldGridView.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace shpgmemo.Tests
{
    /// <summary>
    /// 定期購入品目マスタ編集画面と、その開始・書き戻し
    /// </summary>
    public class PeriodTests
    {
        private static frmPeriod Open(dsList ds, CommCls cCom)
        {
            frmPeriod f = new frmPeriod(ds, cCom);
            f.Show();
            return f;
        }

        private static T Ctl<T>(frmPeriod f, string name)
        {
            return Helper.Field<T>(f, name);
        }

        private static void Click(frmPeriod f, string name)
        {
            Ctl<Button>(f, name).PerformClick();
        }

        private static StatusBarPanel Status(frmPeriod f)
        {
            return Ctl<StatusBar>(f, "sbPeriod").Panels[0];
        }

        [Fact]
        public void AddUpdateDeleteAndWeekdayCheck()
        {
            dsList ds = new dsList();
            ds.Tables["MGOODS"].Rows.Add("牛乳", 1);
            ds.Tables["MGOODS"].Rows.Add("卵", 2);
            // This yearly row (NTYPE 3) carries the values 20 and 4, which the form shows as combo
            // indexes 19 and 3, one less than each value.
            ds.MPERIOD.Rows.Add(null, 5, "牛乳", 3, null, 20, 4, DateTime.Today);
            ds.MPERIOD.AcceptChanges();
            frmPeriod f = Open(ds, Helper.NewDb());

            // 最初の行が編集欄に読み込まれる
            Assert.True(Ctl<RadioButton>(f, "rbYear").Checked);
            Assert.Equal(3, Ctl<ComboBox>(f, "cmbYMonth").SelectedIndex);
            Assert.Equal(19, Ctl<ComboBox>(f, "cmbYDay").SelectedIndex);

            // 追加：毎週 月・水
            Ctl<ComboBox>(f, "cmbItem").SelectedIndex = 1;
            Ctl<RadioButton>(f, "rbWeek").Checked = true;
            Ctl<CheckBox>(f, "ckMon").Checked = true;
            Ctl<CheckBox>(f, "ckWed").Checked = true;
            // Insert builds the row from the edit fields: weekly is NTYPE 1, the Monday and
            // Wednesday bits are OR-ed into NWEEK, NSORT is one past the existing 5, and DLAST is
            // today.
            Click(f, "btnInsert");
            DataRow added = ds.MPERIOD.Select("CGOODS = '卵'")[0];
            Assert.Equal(1, added["NTYPE"]);
            Assert.Equal(CommCls.W_MON | CommCls.W_WED, added["NWEEK"]);
            Assert.Equal(6, added["NSORT"]);
            Assert.Equal(DateTime.Today, added["DLAST"]);
            // The weekday group is enabled only while the weekly type is chosen, as the monthly
            // check below shows.
            Assert.True(Ctl<GroupBox>(f, "grpWeek").Enabled);

            // 更新：毎月15日
            Ctl<RadioButton>(f, "rbMonth").Checked = true;
            Assert.False(Ctl<GroupBox>(f, "grpWeek").Enabled);
            // Index 14 is day 15; Update writes it to the current row, which the test expects to
            // still be the row just added.
            Ctl<ComboBox>(f, "cmbMDay").SelectedIndex = 14;
            Click(f, "btnUpdate");
            Assert.Equal(2, added["NTYPE"]);
            Assert.Equal(15, added["NDAY"]);

            // 削除
            Click(f, "btnDelete");
            // Delete removes that same current row, leaving only the yearly row.
            Assert.Empty(ds.MPERIOD.Select("CGOODS = '卵'"));
            Assert.Equal(1, ds.MPERIOD.Rows.Count);

            // 曜日なしの毎週は追加されない
            Ctl<RadioButton>(f, "rbWeek").Checked = true;
            foreach (string ck in new[] { "ckSun", "ckMon", "ckTue", "ckWed", "ckThu", "ckFri", "ckSat" })
            {
                Ctl<CheckBox>(f, ck).Checked = false;
            }
            // A weekly entry with every weekday cleared is refused: the status panel shows the
            // message with an icon, and no row is added.
            Click(f, "btnInsert");
            Assert.Equal("１つ以上の曜日を指定する必要があります。", Status(f).Text);
            Assert.NotNull(Status(f).Icon);
            Assert.Equal(1, ds.MPERIOD.Rows.Count);
            f.Close();
        }

        [Fact]
        public void MessagesWithoutGoodsOrRows()
        {
            dsList ds = new dsList();
            frmPeriod f = Open(ds, Helper.NewDb());

            // With no goods to pick, Insert stops with a message; with no periodic rows, Delete
            // reports that no row is selected.
            Click(f, "btnInsert");
            Assert.Equal("品目を選択してください。", Status(f).Text);
            Click(f, "btnDelete");
            Assert.Equal("行が選択されていません。", Status(f).Text);
            Assert.NotNull(Status(f).Icon);
            Assert.Equal(0, ds.MPERIOD.Rows.Count);
            f.Close();
        }

        [Fact]
        public void PickAndDeleteAfterFirstAddToEmptyList()
        {
            dsList ds = new dsList();
            ds.Tables["MGOODS"].Rows.Add("牛乳", 1);
            ds.Tables["MGOODS"].Rows.Add("パン", 2);
            frmPeriod f = Open(ds, Helper.NewDb());

            // 空の一覧に毎週月曜の牛乳、続けて毎月5日のパンを追加
            Ctl<RadioButton>(f, "rbWeek").Checked = true;
            Ctl<CheckBox>(f, "ckMon").Checked = true;
            Click(f, "btnInsert");
            Ctl<ComboBox>(f, "cmbItem").SelectedIndex = 1;
            Ctl<RadioButton>(f, "rbMonth").Checked = true;
            Ctl<ComboBox>(f, "cmbMDay").SelectedIndex = 4;
            Click(f, "btnInsert");

            // 1行目を選んで戻し、2行目を選ぶと編集欄に読み込まれる
            DataGrid dg = Ctl<DataGrid>(f, "dgList");
            // Setting CurrentRowIndex loads that row into the edit fields: row 0 brings back
            // weekly, and row 1 brings back パン and monthly.
            dg.CurrentRowIndex = 0;
            Assert.True(Ctl<RadioButton>(f, "rbWeek").Checked);
            dg.CurrentRowIndex = 1;
            Assert.Equal(1, dg.CurrentRowIndex);
            Assert.Equal("パン", Ctl<ComboBox>(f, "cmbItem").SelectedValue);
            Assert.True(Ctl<RadioButton>(f, "rbMonth").Checked);

            // 削除されるのは選んだ2行目
            Click(f, "btnDelete");
            Assert.Equal(1, ds.MPERIOD.Rows.Count);
            Assert.Equal("牛乳", ds.MPERIOD.Rows[0]["CGOODS"]);
            f.Close();
        }

        [Fact]
        public void StartEditAndWriteBack()
        {
            CommCls cCom = Helper.NewDb();
            Assert.True(cCom.RunSQL("insert into MGOODS (CGOODS, NSORT) values ('牛乳', 1)"));
            Assert.True(cCom.RunSQL("insert into MPERIOD (NSORT, CGOODS, NTYPE, NWEEK) values (1, '牛乳', 1, 1)"));
            Assert.True(cCom.RunSQL("insert into MPERIOD (NSORT, CGOODS, NTYPE, NDAY) values (2, '牛乳', 2, 3)"));

            // Main と同じく読み込んで画面を開く
            dsList ds = Program.ldList(cCom);
            frmPeriod f = Open(ds, cCom);

            // 1行目を毎月10日に更新、2行目を削除、毎週土曜を追加
            Ctl<RadioButton>(f, "rbMonth").Checked = true;
            Ctl<ComboBox>(f, "cmbMDay").SelectedIndex = 9;
            Click(f, "btnUpdate");
            // Moving the binding position on dvList selects the second row for Delete.
            f.BindingContext[Ctl<DataView>(f, "dvList")].Position = 1;
            Click(f, "btnDelete");
            Ctl<RadioButton>(f, "rbWeek").Checked = true;
            Ctl<CheckBox>(f, "ckSat").Checked = true;
            Click(f, "btnInsert");
            f.Close();
            // svPeriod writes the updated, deleted and added rows back, and reloading with ldList
            // shows what was saved.
            Program.svPeriod(cCom, ds.MPERIOD);

            // 次の開始で読み込まれる内容
            DataTable tb = Program.ldList(cCom).MPERIOD;
            Assert.Equal(2, tb.Rows.Count);
            Assert.Equal(2, tb.Rows[0]["NTYPE"]);
            Assert.Equal(10, tb.Rows[0]["NDAY"]);
            Assert.Equal(CommCls.W_SUN | CommCls.W_SAT, tb.Rows[1]["NWEEK"]); // 日曜は読み込んだ1行目のまま
            // After the second row is deleted the largest NSORT is 1, so the new row gets 2.
            Assert.Equal(2, tb.Rows[1]["NSORT"]);
            Assert.Equal(DateTime.Today, tb.Rows[1]["DLAST"]);
        }

        [Fact]
        public void GridViewFromViewConf()
        {
            CommCls cCom = Helper.NewDb();
            cCom.gvID = 1;
            // gvID 1 is expected to give a dark green header and a row header width of 20; with
            // gvID -1 the form keeps MidnightBlue.
            Program.ldGridView(cCom);
            frmPeriod f = Open(new dsList(), cCom);
            DataGrid dg = Ctl<DataGrid>(f, "dgList");
            Assert.Equal(Color.FromName("DarkGreen"), dg.HeaderBackColor);
            Assert.Equal(Color.FromName("DarkGreen"), dg.TableStyles[0].HeaderBackColor);
            Assert.Equal(20, dg.RowHeaderWidth);
            f.Close();

            cCom.gvID = -1;
            f = Open(new dsList(), cCom);
            Assert.Equal(Color.MidnightBlue, Ctl<DataGrid>(f, "dgList").HeaderBackColor);
            f.Close();
        }
    }
}

/*
 * Checks CommCls against a fresh database from Helper.NewDb: insert, select, update and delete,
 * the error fields it fills when a statement fails, the options and window position it saves under
 * a current-user registry key, its input checks and formatting, and the sort-number helpers on a
 * dsList table. Each database test builds its own CommCls. The repeated insert exercises the
 * duplicate-key path, which the OleDb stub reports as SQLState 3022.
 */
using System;
using System.Data;
using Microsoft.Win32;
using Xunit;

namespace shpgmemo.Tests
{
    /// <summary>
    /// 共通クラスのDB処理、設定、チェック・書式、並び順
    /// </summary>
    public class CommClsTests
    {
        [Fact]
        public void InsertSelectUpdateDelete()
        {
            CommCls cCom = Helper.NewDb();
            cCom.initItem();
            cCom.setItem("CGOODS", "牛乳");
            // The price is given with a thousands separator; the select below expects it to come
            // back as the number 1234.
            cCom.setItem("NPRICE", "1,234");
            cCom.setItem("DBUY", "2026/12/10");
            cCom.strTbName = "TLIST";
            Assert.Equal(0, cCom.InsItem());

            cCom.initItem();
            cCom.setItem("CGOODS", "卵");
            Assert.Equal(0, cCom.InsItemIdent());
            // TLIST already holds the first row, so the identity read back into intKeyId for this
            // second insert is 2.
            Assert.Equal(2, cCom.intKeyId);

            DataTable tb = new DataTable();
            Assert.True(cCom.SelectSQL("select * from TLIST order by NID", tb));
            Assert.Equal("牛乳", tb.Rows[0]["CGOODS"]);
            Assert.Equal(1234, CommCls.ToInt(tb.Rows[0]["NPRICE"]));
            Assert.Equal(new DateTime(2026, 12, 10), CommCls.ToDateTime(tb.Rows[0]["DBUY"]));

            cCom.initItem();
            cCom.setItem("CMEMO", "特売");
            Assert.Equal(0, cCom.UpItem("NID = 2"));
            cCom.initItem();
            Assert.Equal(0, cCom.DelItem("NID = 1"));
            Assert.True(cCom.RunSQL("update TLIST set NNUM = 3"));
            // After NID 1 is deleted only one row is left, so the update with no where clause is
            // expected to report one changed row in intUpNum.
            Assert.Equal(1, cCom.intUpNum);

            tb = new DataTable();
            cCom.SelectSQL("select * from TLIST", tb);
            Assert.Equal(1, tb.Rows.Count);
            Assert.Equal("特売", tb.Rows[0]["CMEMO"]);
            Assert.Equal(3, CommCls.ToInt(tb.Rows[0]["NNUM"]));
        }

        [Fact]
        public void DatabaseErrors()
        {
            CommCls cCom = Helper.NewDb();
            // NOTABLE does not exist, so the statement fails: strErr gets the generic message,
            // while strSysErr keeps the provider's text, which names the table.
            Assert.False(cCom.RunSQL("update NOTABLE set NNUM = 1"));
            Assert.StartsWith("予期せぬエラーです。", cCom.strErr);
            Assert.Contains("NOTABLE", cCom.strSysErr);
            Assert.NotEqual(0, cCom.intErrNo);

            cCom = Helper.NewDb();
            cCom.initItem();
            cCom.setItem("CGOODS", "牛乳");
            cCom.strTbName = "NOTABLE";
            Assert.NotEqual(0, cCom.InsItem());
            Assert.StartsWith("予期せぬエラーです。", cCom.strErr);

            cCom = Helper.NewDb();
            cCom.initItem();
            cCom.setItem("CGOODS", "牛乳");
            cCom.strTbName = "MGOODS";
            Assert.Equal(0, cCom.InsItem());
            // The same CGOODS inserted twice into MGOODS breaks its unique key, and CommCls is
            // expected to report this as a duplicate with EK_DUP rather than as the generic error.
            Assert.NotEqual(0, cCom.InsItem());
            Assert.Equal("既に登録されています。", cCom.strErr);
            Assert.Equal(CommCls.EK_DUP, cCom.intErrKind);

            cCom.ConnStr = "";
            Assert.False(cCom.SelectSQL("select * from TLIST", new DataTable()));
            Assert.Equal("接続文字列が指定されていません。", cCom.strErr);
        }

        [Fact]
        public void SettingsRoundTrip()
        {
            // The key is deleted first, with false so that a missing key raises no error, and the
            // loads below then see only defaults: gvID -1, syncTime false, xpos 1 and a sync date
            // of 2000/01/01.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Landetor\shpgmemo", false);
            CommCls cCom = new CommCls();
            cCom.ldOpt();
            cCom.ldPos();
            Assert.Equal(-1, cCom.gvID);
            Assert.False(cCom.syncTime);
            Assert.Equal(1, cCom.xpos);
            Assert.Equal("2000/01/01", cCom.ldSync());

            cCom.syncTime = true;
            cCom.syncSec = true;
            cCom.gvID = 2;
            cCom.xpos = 120;
            cCom.ypos = 80;
            Assert.True(cCom.svOpt());
            Assert.True(cCom.svPos());
            Assert.True(cCom.svSync());

            // A second instance shows that the values were read back from the registry, not kept
            // in memory; svSync is expected to have recorded today's date.
            CommCls cCom2 = new CommCls();
            cCom2.ldOpt();
            cCom2.ldPos();
            Assert.True(cCom2.syncTime);
            Assert.True(cCom2.syncSec);
            Assert.Equal(2, cCom2.gvID);
            Assert.Equal(120, cCom2.xpos);
            Assert.Equal(80, cCom2.ypos);
            Assert.Equal(DateTime.Today.ToString("yyyy/MM/dd"), cCom2.ldSync());
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Landetor\shpgmemo", false);
        }

        [Fact]
        public void ChecksAndFormatting()
        {
            CommCls cCom = new CommCls();
            Assert.False(cCom.chkStrPara("", CommCls.CHK_ESS));
            Assert.Equal("必須項目が入力されていません。", cCom.strErr);
            Assert.False(cCom.chkStrPara("ab あ", CommCls.CHK_HAN));
            Assert.Equal("許可された半角英数文字以外が使用されています。", cCom.strErr);
            Assert.False(cCom.chkStrPara("12a", CommCls.CHK_ESS | CommCls.CHK_NUM));
            Assert.Equal("数値のみ入力可能です。", cCom.strErr);
            Assert.True(cCom.chkStrPara("123", CommCls.CHK_ESS | CommCls.CHK_HAN | CommCls.CHK_NUM));

            Assert.Equal("1,234", cCom.ToStr(1234, CommCls.CNV_INT_C));
            Assert.Equal("1234", cCom.ToStr(1234, CommCls.CNV_INT));
            Assert.Equal("2026/01/05", CommCls.DateToStr(new DateTime(2026, 1, 5)));
            Assert.Equal("'it''s'", CommCls.ReplaceSQL("it's"));
            Assert.True(CommCls.andB(CommCls.W_MON | CommCls.W_WED, CommCls.W_WED));
            Assert.False(CommCls.andB(CommCls.W_MON | CommCls.W_WED, CommCls.W_TUE));
        }

        [Fact]
        public void MoveRowAndNextNum()
        {
            CommCls cCom = new CommCls();
            dsList ds = new dsList();
            DataTable tb = ds.Tables["MGOODS"];
            // An empty table gives 1; with NSORT values 1, 2 and 7 the result is 8, one past the
            // largest value rather than the row count.
            Assert.Equal(1, cCom.getNextNum(tb));
            tb.Rows.Add("牛乳", 1);
            tb.Rows.Add("卵", 2);
            tb.Rows.Add("パン", 7);
            Assert.Equal(8, cCom.getNextNum(tb));

            DataView dv = new DataView(tb, "", "NSORT", DataViewRowState.CurrentRows);
            // The view is ordered by NSORT; moving its first row by 1 swaps its NSORT with the
            // next row's (1 and 2) and returns the row's new index, 1.
            Assert.Equal(1, cCom.moveRow(dv, "CGOODS", 0, 1));
            Assert.Equal(2, tb.Rows[0]["NSORT"]);
            Assert.Equal(1, tb.Rows[1]["NSORT"]);
            // The last row has nowhere to go, so its index 2 is returned and its NSORT 7 is
            // unchanged.
            Assert.Equal(2, cCom.moveRow(dv, "CGOODS", 2, 1));
            Assert.Equal(7, tb.Rows[2]["NSORT"]);
        }
    }
}

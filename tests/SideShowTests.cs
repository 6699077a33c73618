/*
 * Tests clsSS, which shows the list on a SideShow gadget. The constructor fills TLIST with three
 * items, one already bought and some holding XML-special characters, wraps them in clsSS, takes
 * its private gadget and registers the pages with AddInit. Press returns the page that a button
 * leads to, so navigation and the bought toggle are checked by page number.
 */
using System;
using System.Data;
using Microsoft.SideShow;
using Microsoft.SideShow.SimpleContentFormat;
using Xunit;

namespace shpgmemo.Tests
{
    /// <summary>
    /// SideShowガジェット（スタンドインのデバイス越し）
    /// </summary>
    public class SideShowTests
    {
        private clsSS cSS;
        private ScfSideShowGadget gadget;

        public SideShowTests()
        {
            DataTable tb = new dsList().Tables["TLIST"];
            tb.Rows.Add(1, "牛乳", 200, 1, "本", "卵&牛乳", null);
            tb.Rows.Add(2, "卵", 300, 10, "個", "", new DateTime(2026, 12, 1));
            tb.Rows.Add(3, "パン&ジャム", 150, 1, "<斤>", "a<b\r\n2枚", null);
            cSS = new clsSS(new DataView(tb));
            gadget = Helper.Field<ScfSideShowGadget>(cSS, "gadget");
            cSS.AddInit();
        }

        private static string Title(int buy, int all)
        {
            // Uses the same currency format as the page titles, so the expected text follows the
            // current culture; the totals are bought items first, then all items, which start at
            // 300 and 650.
            return "済計:" + buy.ToString("C") + " / 予算計:" + all.ToString("C");
        }

        [Fact]
        public void AddInitRegistersEverything()
        {
            Assert.Equal(1, cSS.deviceNum);
            Assert.Equal("購入予定品目数：3", gadget.GlanceContent);
            Assert.True(gadget.Images.ContainsKey(2) && gadget.Images.ContainsKey(3));
            string menu = gadget.Pages[clsSCF.MENU_ID];
            // Item pages are numbered 16 more than the row's NID (1 gives 17, 2 gives 18); imgid 3
            // marks an unbought item and 2 a bought one.
            Assert.Contains("<item target=\"17\" imgid=\"3\">牛乳</item>", menu);
            Assert.Contains("<item target=\"18\" imgid=\"2\">卵</item>", menu);

            Assert.Contains("title=\"" + clsSCF.replaceXML(Title(300, 650)) + "\"", gadget.Pages[17]);
            Assert.Contains("<txt>卵&amp;牛乳</txt>", gadget.Pages[17]);
            // Text is XML-escaped, and a CRLF becomes <br/>.
            Assert.Contains("<txt>a&lt;b<br/>2枚</txt>", gadget.Pages[19]);
            Assert.Contains("<item target=\"19\" imgid=\"3\">パン&amp;ジャム</item>", menu);
            Assert.Contains("<em>パン&amp;ジャム</em>", gadget.Pages[19]);
            Assert.Contains("1&lt;斤&gt;", gadget.Pages[19]);
            Assert.Contains("<em>購入済み</em>状態にします。", gadget.Pages[4194305]);
            Assert.Contains("<em>未購入</em>状態に戻します。", gadget.Pages[4194306]);
        }

        [Fact]
        public void EnterOnDialogTogglesBought()
        {
            Assert.True(cSS.ckBuy());
            // Enter on the bought item 2 opens its undo dialog 4194306, and Enter there returns to
            // page 18 with buyDate cleared.
            Assert.Equal(4194306, gadget.Press(18, DeviceButton.Enter));
            Assert.Equal(18, gadget.Press(4194306, DeviceButton.Enter));
            Assert.Null(cSS.items[1].buyDate);
            Assert.False(cSS.ckBuy());

            gadget.Press(17, DeviceButton.Enter);
            gadget.Press(4194305, DeviceButton.Enter);
            Assert.NotNull(cSS.items[0].buyDate);
            Assert.True(cSS.ckBuy());
            // After item 1 is bought and item 2 is undone, the bought total is 200 of 650, and the
            // other item pages are refreshed too.
            Assert.Contains(clsSCF.replaceXML(Title(200, 650)), gadget.Pages[19]);
            Assert.Contains("<item target=\"17\" imgid=\"2\">牛乳</item>", gadget.Pages[clsSCF.MENU_ID]);
            Assert.Contains("購入済み</clr>", gadget.Pages[17]);
        }

        [Fact]
        public void LeftAndRightGoToNeighbours()
        {
            Assert.Equal(17, gadget.Press(18, DeviceButton.Left));
            Assert.Equal(19, gadget.Press(18, DeviceButton.Right));
            // Left on the first item stays on it.
            Assert.Equal(17, gadget.Press(17, DeviceButton.Left));
            Assert.Equal(clsSCF.MENU_ID, gadget.Press(19, DeviceButton.Back));
        }

        [Fact]
        public void MissingPageIsRegisteredOnDemand()
        {
            cSS.ClearAll();
            cSS.AddOne(0);
            Assert.False(gadget.Pages.ContainsKey(18));
            // Only page 17 was registered; moving right adds page 18, and its dialog, when they
            // are needed.
            Assert.Equal(18, gadget.Press(17, DeviceButton.Right));
            Assert.Contains("<em>卵</em>", gadget.Pages[18]);
            Assert.True(gadget.Pages.ContainsKey(4194306));

            // 品目に無いページ（NIDが1でない品目でのメニュー）
            DataTable tb = new dsList().Tables["TLIST"];
            tb.Rows.Add(5, "牛乳", 200, 1, "本", "", null);
            clsSS cSS2 = new clsSS(new DataView(tb));
            cSS2.AddOne(0);
            // NID 5 gives menu target 21, and Back from it still reaches the menu.
            Assert.Equal(clsSCF.MENU_ID, Helper.Field<ScfSideShowGadget>(cSS2, "gadget").Press(21, DeviceButton.Back));
        }
    }
}

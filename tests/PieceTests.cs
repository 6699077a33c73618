/*
 * Tests clsCSV, which writes and reads the Shift-JIS CSV file for the P/ECE, and clsPIECE, whose
 * transfers go through pieceif after the test points PIECE_PFFS at a folder. WriteCsv writes two
 * lines with different field orders: WriteOne(true) writes date, goods, price2, price, num, unit
 * and memo, and WriteOne(false) writes id, goods, num, unit, price and memo.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace shpgmemo.Tests
{
    /// <summary>
    /// P/ECE向けCSVファイルと、pieceif（スタンドイン）越しの転送
    /// </summary>
    public class PieceTests
    {
        private static string WriteCsv(string dir)
        {
            string path = Path.Combine(dir, "shpg.csv");
            clsCSV csv = new clsCSV();
            Assert.True(csv.OpenW(path));
            csv.buyDate = new DateTime(2026, 12, 10);
            csv.goods = "牛乳";
            csv.price2 = null;
            csv.price = 200;
            csv.num = 2;
            csv.unit = "本";
            csv.memo = "特売\"半額\"";
            Assert.True(csv.WriteOne(true));
            csv.id = 7;
            csv.goods = "卵";
            csv.num = 10;
            csv.unit = "個";
            csv.price = 300;
            csv.memo = "M";
            Assert.True(csv.WriteOne(false));
            csv.CloseW();
            return path;
        }

        [Fact]
        public void CsvWriteAndReadBack()
        {
            string path = WriteCsv(Helper.TempDir());
            // Every field is quoted, inner quotes are doubled and a null price2 is an empty field;
            // the date uses the current culture's short format, so the expected bytes follow the
            // machine's culture and newline.
            string text = "\"" + new DateTime(2026, 12, 10).ToShortDateString() + "\",\"牛乳\",\"\",\"200\",\"2\",\"本\",\"特売\"\"半額\"\"\"\r\n"
                + "\"7\",\"卵\",\"10\",\"個\",\"300\",\"M\"\r\n";
            Assert.Equal(Encoding.GetEncoding("Shift-JIS").GetBytes(text.Replace("\r\n", Environment.NewLine)), File.ReadAllBytes(path));

            clsCSV csv = new clsCSV();
            Assert.True(csv.OpenR(path));
            // price2 is preset to 1 so that the assertion shows the empty field really resets it
            // to null.
            csv.price2 = 1;
            Assert.True(csv.ReadOne(true));
            Assert.Equal(new DateTime(2026, 12, 10), csv.buyDate);
            Assert.Equal("牛乳", csv.goods);
            Assert.Null(csv.price2);
            Assert.Equal(200, csv.price);
            Assert.Equal(2, csv.num);
            Assert.Equal("本", csv.unit);
            Assert.Equal("特売\"半額\"", csv.memo);

            Assert.True(csv.ReadOne(false));
            Assert.Equal(7, csv.id);
            Assert.Equal("卵", csv.goods);
            Assert.Equal(10, csv.num);
            Assert.Equal("個", csv.unit);
            Assert.Equal(300, csv.price);
            Assert.Equal("M", csv.memo);
            // A third read finds the end of the file and returns false.
            Assert.False(csv.ReadOne(false));
            csv.CloseR();

            // 購入日の無い行は空の項目で書き、読むと null
            Assert.True(csv.OpenW(path));
            csv.buyDate = null;
            Assert.True(csv.WriteOne(true));
            csv.CloseW();
            Assert.True(csv.OpenR(path));
            Assert.True(csv.ReadOne(true));
            Assert.Null(csv.buyDate);
            // Only the date was changed before rewriting; goods still holds 卵 from the last read,
            // and that is what comes back.
            Assert.Equal("卵", csv.goods);
            csv.CloseR();
        }

        [Fact]
        public void CsvOpenErrors()
        {
            // The folder none is never created, so both opens fail and set estr; estr is cleared
            // between them so that the second check stands on its own.
            string path = Path.Combine(Helper.TempDir(), "none", "shpg.csv");
            clsCSV csv = new clsCSV();
            Assert.False(csv.OpenW(path));
            Assert.NotEqual("", csv.estr);
            csv.estr = "";
            Assert.False(csv.OpenR(path));
            Assert.NotEqual("", csv.estr);
        }

        [Fact]
        public void TransferThroughPieceif()
        {
            string dir = Helper.TempDir();
            string pffs = Path.Combine(dir, "pffs");
            Environment.SetEnvironmentVariable("PIECE_PFFS", pffs);
            clsPIECE pce = new clsPIECE();
            // The PIECE_PFFS folder does not exist yet, so connect is expected to return 1 with
            // the connection message.
            Assert.Equal(1, pce.connect());
            Assert.Equal("P/ECEが接続されているか確認してください。", pce.estr);

            Directory.CreateDirectory(pffs);
            string path = WriteCsv(dir);
            string back = Path.Combine(dir, "back.csv");
            Assert.Equal(0, pce.connect());
            Assert.Equal(0, pce.put("shpg.csv", path));
            Assert.Equal(0, pce.get("shpg.csv", back));
            Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(back));
            // An empty device file name is rejected with 1007.
            Assert.Equal(1007, pce.put("", path));
            Assert.Equal("ファイル名が不正です。", pce.estr);
            Assert.Equal(0, pce.setTime(2026, 12, 10, 9, 30, 0));
            Assert.Equal(0, pce.disconnect());
        }
    }
}

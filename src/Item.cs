/*
 * Holds one shopping-list entry and turns it into two cached SideShow simple-content-format
 * strings: a detail page and a yes/no dialog. init resets every field and seeds both strings with
 * a red placeholder page, so content and dialog return usable markup before mkContent or mkDialog
 * has run. id_pre and id_nxt chain entries together for the page's left and right buttons. The
 * strings are not rebuilt when properties change, so callers must call mkContent and mkDialog
 * again after edits.
 */
using System;
using System.Windows.Forms;

namespace shpgmemo
{
    class Item
    {
        int p_id;           // 品目ID
        string p_goods;     // 品名
        int p_price;        // 価格
        int p_num;          // 数量
        string p_unit;      // 単位
        string p_memo;      // メモ
        /// <summary>
        /// A null value means not yet bought; mkContent and mkDialog both branch on it.
        /// </summary>
        DateTime? p_buyDate; // 購入日(null):未購入
        /// <summary>
        /// Together with p_id_nxt, this starts out as the item's own id, so an unlinked item, or
        /// the first or last one in a chain, has left or right buttons that lead back to its own
        /// page.
        /// </summary>
        int p_id_pre;       // 前の品目
        int p_id_nxt;       // 次の品目
        string p_estr;      // エラー処理用文字列

        string p_content;   // ガジェットパネルの表示用文字列
        string p_dlg;       // ダイアログ表示用文字列

        /// <summary>
        /// Created per item in init with the item's id, and used for every head, tail and button
        /// this item emits.
        /// </summary>
        clsSCF cSCF;        // SideShowContentFormat作成部品

        /// <summary>
        /// コンストラクタ2：ID指定
        /// </summary>
        /// <param name="id"></param>
        public Item(int id)
        {
            init(id);
        }

        /// <summary>
        /// コンストラクタ1：ID無し
        /// </summary>
        public Item()
        {
            // -1 stands as the id when none is given; it also becomes the id of both neighbours.
            init(-1);
        }

        /// <summary>
        /// 指定IDで初期化
        /// </summary>
        public void init(int id){
            // SCF作成クラスのインスタンス生成
            cSCF = new clsSCF(id);
           
            //初期化
            p_id = p_id_pre = p_id_nxt =  id;
            // Quantity defaults to 1, not 0.
            p_goods = ""; p_price = 0; p_num = 1; p_unit = "個";
            p_memo =""; p_buyDate = null;
            p_estr = "";

            // Placeholder markup that content and dialog return until mkContent or mkDialog
            // replaces it.
            p_content = 
                cSCF.mkHead("エラー", clsSCF.TYP_CONT)
                + "<txt rgb=\"FF0000\">コンテンツ未作成</txt>"
                + cSCF.mkTail(clsSCF.TYP_CONT);
            p_dlg = 
                cSCF.mkHead("エラー",clsSCF.TYP_DLG)
                + "<txt rgb=\"FF0000\">コンテンツ未作成</txt>"
                + cSCF.mkTail(clsSCF.TYP_DLG);
        }

        /// <summary>
        /// ガジェットパネルの表示用文字列を作成
        /// </summary>
        public void mkContent(string title)
        {
            string str = "";

            // タイトル
            str = cSCF.mkHead(title, clsSCF.TYP_CONT);
            // 品目名称
            str += "<txt><em>" + clsSCF.replaceXML(p_goods) + "</em></txt>";
            // 数量と見込み金額
            str += "<txt><em>数量:</em> " + p_num.ToString() + clsSCF.replaceXML(p_unit) + " <em>予算:</em> " + p_price.ToString("C") + "</txt>";
            // 購入済み
            if (p_buyDate != null)
            {
                // The null check above is what makes this cast valid.
                DateTime dt = (DateTime)p_buyDate;
                str += "<txt><clr rgb=\"FF0000\">購入済み</clr>： "
                    + dt.ToShortDateString()
                    + " " + dt.ToShortTimeString() + "</txt>";
            }
            // メモ
            if (p_memo.Length > 0) {
                str += "<txt>--- メモ ---</txt>";
                str += "<txt>" + clsSCF.replaceXML(p_memo) + "</txt>"; ;
            }
            // メニュー
            str += cSCF.mkBtn("left", p_id_pre + clsSCF.CNT_ID_OFFSET, null);
            str += cSCF.mkBtn("enter", p_id + clsSCF.DLG_ID_OFFSET, null);
            str += cSCF.mkBtn("right", p_id_nxt + clsSCF.CNT_ID_OFFSET, null);
            str += cSCF.mkBtn("back", clsSCF.MENU_ID, null);
            // 終了
            str += cSCF.mkTail(clsSCF.TYP_CONT);
            // Cached; the content property returns this until the next mkContent or init.
            p_content = str;
        }

        /// <summary>
        /// ダイアログ用ガジェットパネルの表示用文字列を作成
        /// </summary>
        public void mkDialog()
        {
            string str = "";
            // タイトル：商品名
            str = cSCF.mkHead(p_goods, clsSCF.TYP_DLG);
            // 質問
            str += "<txt>この項目を";
            // The wording follows the current state, matching the toggle done in
            // clsSS.gadget_ContentNavigate when the user confirms.
            if (p_buyDate != null)
            {
                str += "<em>未購入</em>状態に戻します。";
            }
            else
            {
                str += "<em>購入済み</em>状態にします。";
            }
            str += "</txt>";
            str += "<txt>よろしいですか？</txt>";
            // メニュー
            str += cSCF.mkBtn("enter", p_id + clsSCF.CNT_ID_OFFSET, "はい");
            str += cSCF.mkBtn("back", p_id + clsSCF.CNT_ID_OFFSET, "いいえ");

            //終了
            str += cSCF.mkTail(clsSCF.TYP_DLG);
            p_dlg = str;
        }

        //
        // プロパティ
        //
        public string estr
        {
            get { return p_estr; }
            set { p_estr = value; }
        }

        /// <summary>
        /// IDプロパティ
        /// </summary>
        public int id
        {
            get { return p_id; }
            set { p_id = value; }
        }

        /// <summary>
        /// 前の品目IDプロパティ
        /// </summary>
        public int id_pre { 
            get { return p_id_pre; } 
            set { p_id_pre = value; } 
        }

        /// <summary>
        /// 次の品目IDプロパティ
        /// </summary>
        public int id_nxt
        {
            get { return p_id_nxt; }
            set { p_id_nxt = value; }
        }
        /// <summary>
        /// 品目名プロパティ
        /// </summary>
        public string goods
        {
            get { return p_goods; }
            set { p_goods = value; }
        }

        /// <summary>
        /// 価格プロパティ
        /// </summary>
        public int price
        {
            get { return p_price; }
            set { p_price = value; }
        }

        /// <summary>
        /// 数量プロパティ
        /// </summary>
        public int num
        {
            get { return p_num; }
            set { p_num = value; }
        }

        /// <summary>
        /// 単位プロパティ
        /// </summary>
        public string unit
        {
            get { return p_unit; }
            set { p_unit = value; }
        }

        /// <summary>
        /// メモプロパティ
        /// </summary>
        public string memo
        {
            get { return p_memo; }
            set { p_memo = value; }
        }

        /// <summary>
        /// 購入日時プロパティ
        /// </summary>
        public DateTime? buyDate
        {
            get { return p_buyDate; }
            set { p_buyDate = value; }
        }

        /// <summary>
        /// Read-only. It reflects the last mkContent call, or init's placeholder.
        /// </summary>
        public string content
        {
            get { return p_content; }
        }

        public string dialog
        {
            get { return p_dlg; }
        }

    }
}

/*
 * Connects a DataView of shopping-list rows to a SideShow simple-content-format gadget. The
 * constructor loads and registers the icons, builds one Item per row linked to its neighbours,
 * computes the title, and subscribes to the gadget's events. Pages are published by AddInit, which
 * clears and republishes everything. ContentMissing renders a single item's pages on demand.
 * Confirming a dialog with Enter flips that item's purchase state and calls AddInit. p_title must
 * be current before AddOne, because every item page embeds it.
 */
using System;
using System.Windows.Forms;
using Microsoft.SideShow;
using Microsoft.SideShow.SimpleContentFormat;
using System.Data;
using System.Drawing;

namespace shpgmemo
{
    class clsSS
    {
        /// <summary>
        /// These two content ids are the ones under which AddIcon registers the icons and mkMenu
        /// refers to them.
        /// </summary>
        const int IMG_ID_YES = 2;
        const int IMG_ID_NO = 3;

        static readonly Guid app_id = new Guid("{B18D5ECC-E610-422e-9993-D4217E0606E7}");

        string p_estr; //エラー処理用
        string p_menu; //（SCF作成）メインメニュー
        Item[] p_items; //購入予定品目
        string p_title; //（SCF作成）タイトル部
        /// <summary>
        /// Read once in the constructor and never refreshed.
        /// </summary>
        int p_ss_num; //SideShowデバイス数

        // 購入予定品目リスト（DataView型）
        DataView p_dv;

        // Gadgetの購入Yes/Noボタン
        Bitmap img_yes;
        Bitmap img_no;

        //シンプルコンテンツフォーマット定義 
        ScfSideShowGadget gadget;

        //SCF作成部品クラス
        clsSCF cSCF;
       

        public clsSS(DataView dv)
        {
            p_estr = "";
            p_dv = dv;
            // mkItems writes one Item per row index into this array.
            p_items = new Item[dv.Count];

            //シンプルコンテンツフォーマットの用意       
            gadget = new ScfSideShowGadget(app_id);
            p_ss_num = gadget.GetDeviceCount();

            //SCF作成部品クラスのインスタンス生成
            cSCF = new clsSCF();

            // 購入ボタンアイコン
            img_yes = new Bitmap(GetType(), "ssbuy_yes.gif");
            // Bitmap(Type, string) loads the image as an embedded resource scoped to this type's
            // namespace.
            img_no = new Bitmap(GetType(), "ssbuy_no.gif");

            //gadgetへAddContentによる Iconの登録
            AddIcon();

            //品目データの作成
            mkItems();

            //表示ページ文字列の作成
            mkTitle();

            //gadget閲覧時イベントを設定
            gadget.ContentNavigate += new EventHandler<ContentNavigateEventArgs>(gadget_ContentNavigate);
            gadget.ContentMissing += new EventHandler<ContentMissingEventArgs>(gadget_ContentMissing);
        }

        //ガジェット上の表示用ページID(CID)を純粋なID(NID)に変換
        private int CIDtoNID(int content_id)
        {
            int nid;

            // The dialog offset is tested first, so any id at or above it is treated as a dialog
            // page. Ids below CNT_ID_OFFSET, such as the menu, are returned unchanged.
            if (content_id >= clsSCF.DLG_ID_OFFSET)
            {
                nid = content_id - clsSCF.DLG_ID_OFFSET;
            }
            else
            {
                if (content_id >= clsSCF.CNT_ID_OFFSET)
                {
                    nid = content_id - clsSCF.CNT_ID_OFFSET;
                }
                else
                {
                    nid = content_id;
                }
            }

            return nid;
        }

        //NIDに対応するindexを求める
        private int searchItem(int id) 
        {
            int i;
            // A linear scan by item id. When nothing matches, the loop ends and p_items.Length is
            // returned, which callers compare against.
            for (i = 0; i < p_items.Length; i++)
            {
                if (p_items[i].id == id)
                {
                    break;
                }
            }
            return i;
        }


        //SideShowによるページ不在時
        void gadget_ContentMissing(object sender, ContentMissingEventArgs e)
        {
            // Menu or other non-item ids find no item and are ignored.
            int idx = searchItem(CIDtoNID(e.ContentId));
            // 品目に無いページ（メニュー等）は登録しない
            if (idx < p_items.Length)
            {
                AddOne(idx);
            }
        }

        //SideShowによるページ表示操作時
        void gadget_ContentNavigate(object sender, ContentNavigateEventArgs e)
        {
            if (e.Button == Microsoft.SideShow.DeviceButton.Enter)
            {
                // Enter from a dialog page is the "yes" answer. "No" is the back button, so it
                // never reaches this branch.
                if (e.PreviousPage >= clsSCF.DLG_ID_OFFSET)
                {
                    int id = CIDtoNID(e.PreviousPage);
                    int searched_index = searchItem(id);
                    DateTime? dt = p_items[searched_index].buyDate;
                    if (dt == null)
                    {
                        p_items[searched_index].buyDate = DateTime.Now;
                    }
                    else
                    {
                        p_items[searched_index].buyDate = null;
                    }
                    // A full republish is needed, because the title totals, the menu icons and the
                    // dialog wording all depend on purchase state.
                    AddInit();
                }
            }
        }
                     
        /// <summary>
        /// DataViewから購入予定品目クラスを作成
        /// </summary>
        public void mkItems()
        {
            Item item;
            int id;
            // -1 before the first row. It is never assigned, since row 0 skips linking.
            int id_before = -1;

            p_items.Initialize();

            for(int i = 0; i < p_dv.Count; i++)
            {
                DataRowView dr = p_dv[i];

                //基本項目
                id = CommCls.ToInt(dr["NID"]);
                item = new Item(id);

                item.goods = dr["CGOODS"].ToString();
                item.price = CommCls.ToInt(dr["NPRICE"]);
                item.num = CommCls.ToInt(dr["NNUM"]);
                item.unit = dr["CUNIT"].ToString();
                // CRLF line breaks are reduced to LF.
                item.memo = dr["CMEMO"].ToString().Replace("\r\n","\n");
                item.buyDate = CommCls.ToDateTime(dr["DBUY"]);

                //前後関係
                if (i != 0)
                {
                    // Rows with ids 10, 20, 30 give item 20 a previous id of 10, and item 10 a
                    // next id of 20. The first item's previous id and the last item's next id keep
                    // their own ids.
                    item.id_pre = id_before;
                    p_items[i - 1].id_nxt = id;
                }
                id_before = id;

                p_items[i] = item;
            }
        }

        // SideShowガジェットへAddContent
        private void AddIcon()
        {
            // Icons live in the gadget's content store, so RemoveAllContent drops them. That is
            // why AddInit calls AddIcon again.
            gadget.AddContent(IMG_ID_YES, ImageContentTransforms.None, img_yes);
            gadget.AddContent(IMG_ID_NO, ImageContentTransforms.None, img_no);
        }
        
        /// <summary>
        /// メインメニュー作成
        /// </summary>
        public string mkMenu()
        {
            string str = "";
            str = cSCF.mkHead("SideShowで買い物メモ", clsSCF.TYP_MENU);
        
            for (int i = 0; i < p_items.Length; i++)
            {
                Item item = p_items[i];

                int img_id = IMG_ID_NO;
                if (item.buyDate != null)
                {
                    img_id = IMG_ID_YES;
                }
                // Each menu entry targets the item's detail-page id and shows the bought or
                // not-bought icon.
                str += cSCF.mkItem(item.id + clsSCF.CNT_ID_OFFSET, item.goods, img_id);
            }

            str += cSCF.mkTail(clsSCF.TYP_MENU);
            p_menu = str;
            return str;
        }
        
        /// <summary>
        /// SCFのタイトルを取得
        /// </summary>
        private string mkTitle()
        {
            //価格すべての合計と購入済み合計
            int all_price = 0;
            // Prices are summed once per item, not multiplied by quantity. Prices 100 and 250 with
            // only the second bought give buy_price 250 and all_price 350.
            int buy_price = 0;

            foreach (Item item in p_items)
            {
                all_price += item.price;
                if (item.buyDate != null)
                {
                    buy_price += item.price;
                }
            }

            p_title = "済計:" + buy_price.ToString("C") + " / 予算計:" + all_price.ToString("C");
            return p_title;
        }

        /// <summary>
        /// 指定した品目の表示ページとダイアログをガジェットに登録
        /// </summary>
        public void AddOne(int index)
        {
            // Takes an array index, not an item id.
            Item item = p_items[index];
            item.mkContent(p_title);
            item.mkDialog();

            // シンプルコンテンツ フォーマット (SCF) を表示可能ページとしてガジェットに登録
            // ページはContentIdとコンテンツの文字列で指定する
            gadget.AddContent(item.content);
            gadget.AddContent(item.dialog);
        }

        /// <summary>
        /// 全更新
        /// </summary>
        public void AddInit()
        {
            // Order matters: clearing first removes stale pages, and mkTitle runs before AddOne so
            // the pages embed the new totals.
            ClearAll();
            mkTitle();
            AddIcon();
            gadget.AddGlanceContent("購入予定品目数：" + p_items.Length.ToString());
            gadget.AddContent(mkMenu());

            for (int i = 0; i < p_items.Length; i++)
            {
                AddOne(i);
            }
        }

        public void ClearAll()
        {
            gadget.RemoveAllContent();
        }

        // 購入ボタンの有効化判定
        public Boolean ckBuy()
        {
            Boolean ret = false;
            // Stops at the first bought item. An empty list returns false.
            foreach (Item item in p_items)
            {
                if (item.buyDate != null)
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// エラー変数プロパティ
        /// </summary>
        public string estr
        {
            get { return p_estr; }
            set { p_estr = value; }
        }

        /// <summary>
        /// Itemsプロパティ
        /// </summary>
        public Item[] items
        {
            // Returns the live array, so changes to its Items affect what the next mkMenu or
            // AddInit renders.
            get { return p_items; }
        }

        public int deviceNum
        {
            get { return p_ss_num; }
        }

    }
}

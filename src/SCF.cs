/*
 * Builds markup strings: a body that wraps a dialog, menu or content element, plus btn and item
 * elements. mkHead and mkTail each call typeName, which sets the element name in p_sname, so a
 * matching head and tail need the same type. Element ids are derived from the instance id through
 * fixed offsets.
 */
using System;

namespace shpgmemo
{
    class clsSCF
    {
        public const int MENU_ID = 1;
        public const int CNT_ID_OFFSET = 16;
        public const int DLG_ID_OFFSET = 4194304;

        public const int TYP_CONT = 0;
        public const int TYP_DLG = 1;
        public const int TYP_MENU = 2;

        private int p_id;
        private string p_sname;

        public clsSCF()
        {
            p_id = MENU_ID;
        }

        public clsSCF(int id)
        {
            p_id = id;
        }

        /// <summary>
        /// XMLキーワードを置換ユティリティー
        /// </summary>
        /// <param name="src">置換対象</param>
        /// <returns>置換後</returns>
        public static string replaceXML(string src)
        {
            // '&' is replaced first so that the entities added by the later replacements are not
            // escaped again. Newlines become a br element.
            src = src.Replace("&", "&amp;");
            src = src.Replace("<", "&lt;");
            src = src.Replace(">", "&gt;");
            src = src.Replace("'", "&apos;");
            src = src.Replace("\"", "&quot;");
            src = src.Replace("\n", "<br/>");
            return src;
        }

        private int typeName(int type)
        {
            string typeName;
            int retID;

            // With id 5, content gives 5+16=21 and dialog gives 5+4194304=4194309. A menu always
            // gets MENU_ID, 1, whatever the instance id is.
            switch (type)
            {
                case TYP_DLG:
                    typeName = "dialog";
                    retID = p_id + DLG_ID_OFFSET;      // ダイアログ指定
                    break;
                case TYP_MENU:
                    typeName = "menu";
                    retID = MENU_ID;        // メニュー指定では登録しなおす場合も有り
                    break;
                default:
                    typeName = "content";
                    retID = p_id + CNT_ID_OFFSET;      // コンテンツ指定
                    break;
            }
            p_sname = typeName;
            return retID;
        }

        public string mkHead(string title, int type)
        {
            string retStr = "";
            int addID = typeName(type);

            retStr = "<body>";

            retStr = retStr + "<" + p_sname + " id=\"" + addID.ToString()
                + "\" title=\"" + replaceXML(title) + "\">";

            return retStr;
        }

        public string mkTail(int type)
        {
            typeName(type);

            return "</" + p_sname + "></body>";

        }

        public string mkBtn(string key, int target, string txt)
        {
            string retStr;
            retStr = "<btn key=\"" + key + "\" target=\"" + target.ToString()+ "\"";
            // Null or empty text gives a self-closing btn tag.
            if (string.IsNullOrEmpty(txt))
            {
                retStr = retStr + "/>";
            }
            else
            {
                retStr = retStr + ">" + txt + "</btn>";
            }
            return retStr;
        }

        public string mkItem(int target, string txt, int imgid)
        {
            string retStr;
            retStr = "<item target=\"" + target.ToString() + "\"";
            // The imgid attribute is written only for positive ids.
            if (imgid > 0)
            {
                retStr = retStr + " imgid=\"" + imgid.ToString() + "\"";
            }
            retStr = retStr + ">" + replaceXML(txt) + "</item>";
            return retStr;
        }

        #region プロパティ定義
        public int id
        {
            get
            {
                return p_id;
            }
            set
            {
                p_id = value;
            }
        }
        #endregion

    }
}

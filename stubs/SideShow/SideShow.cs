// スタンドイン: Windows SideShow (Microsoft.SideShow.dll) の代わりです。
// SideShow のデバイスとプラットフォームはここでは手に入らないため、clsSS が呼ぶ部分だけを持ち、
// エミュレートしたデバイス１台を演じます。登録されたページ・画像・概要テキストを保持し、
// Press で表示中のページのボタンを押すと、その行き先へ移動してイベントを発生させます。
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SideShow
{
    /// <summary>
    /// デバイスのボタン
    /// </summary>
    public enum DeviceButton { Enter, Left, Right, Back }

    /// <summary>
    /// 画像コンテンツの変換指定
    /// </summary>
    public enum ImageContentTransforms { None }

    /// <summary>
    /// デバイスが持っていないページを要求した時のイベント引数
    /// </summary>
    public class ContentMissingEventArgs : EventArgs
    {
        public ContentMissingEventArgs(int contentId)
        {
            ContentId = contentId;
        }

        public int ContentId { get; private set; }
    }
}

namespace Microsoft.SideShow.SimpleContentFormat
{
    /// <summary>
    /// デバイスでページを移動した時のイベント引数
    /// </summary>
    public class ContentNavigateEventArgs : EventArgs
    {
        public ContentNavigateEventArgs(DeviceButton button, int previousPage)
        {
            Button = button;
            PreviousPage = previousPage;
        }

        public DeviceButton Button { get; private set; }

        public int PreviousPage { get; private set; }
    }

    /// <summary>
    /// シンプルコンテンツフォーマットのガジェット（エミュレートしたデバイス１台）
    /// </summary>
    public class ScfSideShowGadget
    {
        private Dictionary<int, string> p_pages = new Dictionary<int, string>();
        private Dictionary<int, Image> p_images = new Dictionary<int, Image>();
        private string p_glance = "";

        public event EventHandler<ContentNavigateEventArgs> ContentNavigate;
        public event EventHandler<ContentMissingEventArgs> ContentMissing;

        /// <summary>
        /// The gadget id is ignored in this stub, unlike the real SideShow gadget, which uses it to
        /// identify its registration.
        /// </summary>
        public ScfSideShowGadget(Guid id)
        {
        }

        public int GetDeviceCount()
        {
            return 1;
        }

        public void AddContent(int contentId, ImageContentTransforms transforms, Image image)
        {
            p_images[contentId] = image;
        }

        /// <summary>
        /// ページを &lt;body&gt; 内の要素の id で登録する
        /// </summary>
        public void AddContent(string content)
        {
            p_pages[(int)XElement.Parse(content).Elements().First().Attribute("id")] = content;
        }

        public void AddGlanceContent(string text)
        {
            p_glance = text;
        }

        public void RemoveAllContent()
        {
            p_pages.Clear();
            p_images.Clear();
            p_glance = "";
        }

        /// <summary>
        /// 表示中のページでボタンを押す（メニューの Enter は item 番目の項目へ）
        /// </summary>
        /// <returns>移動先のページID</returns>
        public int Press(int page, DeviceButton button, int item = 0)
        {
            XElement scf = XElement.Parse(p_pages[page]).Elements().First();
            string key = button.ToString().ToLower();
            XElement target = (scf.Name == "menu" && button == DeviceButton.Enter)
                ? scf.Elements("item").ElementAt(item)
                : scf.Elements("btn").First(b => (string)b.Attribute("key") == key);
            int next = (int)target.Attribute("target");

            if (!p_pages.ContainsKey(next) && ContentMissing != null)
            {
                ContentMissing(this, new ContentMissingEventArgs(next));
            }
            if (ContentNavigate != null)
            {
                ContentNavigate(this, new ContentNavigateEventArgs(button, page));
            }
            return next;
        }

        public string GlanceContent
        {
            get { return p_glance; }
        }

        public IDictionary<int, string> Pages
        {
            get { return p_pages; }
        }

        public IDictionary<int, Image> Images
        {
            get { return p_images; }
        }
    }
}

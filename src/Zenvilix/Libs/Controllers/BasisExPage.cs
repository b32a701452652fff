/*
 * Declares page base types that each carry an IsSendLog flag defaulting to false, which by the
 * interface's own description marks whether exceptions raised in the page need sending; the
 * interface declares the same property.
 */
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zenvilix.Libs.Controllers
{
    public class BasisExPage : PageBase
    {
        public bool IsSendLog { get; set; } = false;
    }

    public interface IBasisExPage
    {
        /// <summary>ページ内で発生したエクセプションを送信する必要があるかどうかのフラグ</summary>
        bool IsSendLog { get; set; }
    }

    public class BasicTabbedPage : PageBase
    {
        public bool IsSendLog { get; set; } = false;
    }

    public class BasicTabChildPage : PageBase
    {
        public bool IsSendLog { get; set; } = false;
    }

    public class BasicMasterDetailPage : PageBase
    {
        public bool IsSendLog { get; set; } = false;
    }
}

/*
 * Defines a scroll-position holder and an edit-mode model whose background color follows the edit
 * flag: white when editing, light gray otherwise.
 */
using CyvoBex.Models;
using Xamarin.Forms;

namespace CyvoBex.Pages
{
    #region << サブ画面用 >>
    /// <summary>
    /// スクロール位置
    /// </summary>
    public class ScrollPosition
    {
        public double posX { get; set; }
        public double posY { get; set; }

        public ScrollPosition() { }

        public ScrollPosition(double x, double y)
        {
            this.posX = x;
            this.posY = y;
        }
    }

    /// <summary>
    /// 画面の編集モード
    /// </summary>
    public class ScreenMode : ModelBase
    {
        private bool _EnableEdit;

        /// <summary>
        /// 編集モード
        /// </summary>
        public bool EnableEdit
        {
            get => _EnableEdit;
            set
            {
                // Notifications fire on every set, even when the value is unchanged.
                _EnableEdit = value;
                RaisePropertyChanged(nameof(EnableEdit));
                // BgColor is computed from EnableEdit, so bound views repaint only if its change
                // is raised here too.
                RaisePropertyChanged(nameof(BgColor));
            }
        }

        /// <summary>
        /// 画面背景色
        /// </summary>
        public Color BgColor => EnableEdit
            ? Color.FromHex("#ffffff")
            : Color.FromHex("f2f2f2");
    }
    #endregion << サブ画面用 >>
}

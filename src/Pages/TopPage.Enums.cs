/*
 * Declares three enumerations nested in the partial TopPage class, for notification menu entries,
 * system kinds and top menu choices.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SkiaSharp;
using SkiaSharp.Views.Forms;
using Plugin.PushNotification;

using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages {
	public partial class TopPage : PageBase {
		#region 子要素
		#region 列挙型
		/// <summary>通知メニュー種別</summary>
		public enum NotificationMenuType {
			/// <summary>
			/// Starting at 0 gives news, documents and returnMachine the values 1, 2 and 3 in
			/// order.
			/// </summary>
			favoritesRecentDtc = 0,
			news,
			documents,
			returnMachine,
		}
		/// <summary>システム種別</summary>
		public enum SystemTypes {
			SW2 = 0,
			CyvoBex = 1,
		}
		/// <summary>トップメニュー種別</summary>
		public enum TopMenuType {
			searchMachine,
			seeNotifications,
		}
		#endregion
		#endregion
	}
}

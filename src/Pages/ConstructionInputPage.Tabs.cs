/*
 * Defines a private enum of four tab values, numbered 1 to 4, for this page.
 */
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages
{
	/// <summary>
	/// 施工入力画面です
	/// </summary>
	public partial class ConstructionInputPage : PageBase
	{
		#region Enum, Struct

		/// <summary>
		/// タブ
		/// </summary>
		private enum Tabs
		{
			/// <summary>
			/// Numbering starts at 1, so default(Tabs), which is 0, matches no named member.
			/// </summary>
			tab1 = 1,
			tab2 = 2,
			tab3 = 3,
			tab4 = 4,
		}

		#endregion Enum, Struct
    }
}

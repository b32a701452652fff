/*
 * Adds to the partial search box class a nested enum with three options for where a search range
 * starts.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CyvoBex.Models;
using SkiaSharp.Views.Forms;
using SkiaSharp;

using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages.UC
{
	public partial class AdvMachineSearchBox : UCBase
	{
		/// <summary>
		/// The members use the default values 0, 1 and 2, in the order they are declared.
		/// </summary>
		public enum SearchRangeOption
		{
			FromMyLocation,
			FromSelectPlace,
			FromSelectMachine
		}
	}
}

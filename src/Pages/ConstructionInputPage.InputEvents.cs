/*
 * Handles input events and save checks for the construction input page, working on the shared
 * ConstructionDetail model and page-level state. WarningCheck builds the save confirmation text,
 * adding a bullet for each required value still empty or set to "-1". The decimal entry handlers
 * work as a pair: TextChanged rolls back edits that break the digit limits and stores the cursor
 * in iDecimalCursorPosition, and Unfocused trims whatever remains. Each Open…Combobox handler
 * flips its cbx…Checked flag before showing the dropdown, and the close callback flips it back.
 * Unit buttons store their Tag number, or -1 when the selected button is tapped again.
 */
namespace CyvoBex.Pages
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Timers;
	using System.Text.RegularExpressions;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using Zenvilix.Libs.Controllers;
	using CyvoBex.Commons;
	using CyvoBex.Pages.UC;
	using CyvoBex.Models;
	using CyvoBex.Resources;
	using System.Text.RegularExpressions;

	public partial class ConstructionInputPage : PageBase
	{
		/// <summary>
		/// Builds the text for the save dialog. Each failed check appends a newline, a bullet and a
		/// label. If anything was appended, the warning message is placed in front of the list;
		/// otherwise the plain save message is returned. For example, an empty left leveling
		/// thickness and AGC type give the warning followed by two bullet lines.
		/// </summary>
		private String WarningCheck()
		{
			StringBuilder builder = new StringBuilder("");
			if (ConstructionDetail.PavementDistanceUse && string.IsNullOrEmpty(ConstructionDetail.PavementDistance))
			{
				builder.Append(Environment.NewLine + "•" + AppResources.Construction_PavementDistance);
			}
			if (string.IsNullOrEmpty(ConstructionDetail.PavementThicknessLevelingL))
			{
				builder.Append(Environment.NewLine + "•" + AppResources.Construction_PavementThicknessLeveling + "　" + AppResources.Construction_Left);
			}
			if (string.IsNullOrEmpty(ConstructionDetail.PavementThicknessLevelingR))
			{
				builder.Append(Environment.NewLine + "•" + AppResources.Construction_PavementThicknessLeveling + "　" + AppResources.Construction_Right);
			}
			// Dropdown-backed values use "-1" for "nothing chosen", so "-1" counts as missing just
			// like an empty string.
			if (string.IsNullOrEmpty(ConstructionDetail.TampaAutoFunction) || ConstructionDetail.TampaAutoFunction.Equals("-1"))
			{
				builder.Append(Environment.NewLine + "•" + AppResources.Construction_TampaAutoFunction);
			}
			if (string.IsNullOrEmpty(ConstructionDetail.ScrewHeight) || ConstructionDetail.ScrewHeight.Equals("-1"))
			{
				builder.Append(Environment.NewLine + "•" + AppResources.Construction_ScrewHeight);
			}
			// AGC type is only required when AGC is not marked unused, which matches the guard in
			// OpenAgcTypeCombobox.
			if (!IsAgcNonused) {
				if (string.IsNullOrEmpty(ConstructionDetail.AgcType) || ConstructionDetail.AgcType.Equals("-1")) {
					builder.Append(Environment.NewLine + "•" + AppResources.Construction_AgcType);
				}
			}
			if (ConstructionDetail.ExtensionScrewUse && string.IsNullOrEmpty(ConstructionDetail.ExtensionScrew))
			{
				builder.Append(Environment.NewLine + "•" + AppResources.Construction_ExtensionScrew);
			}

			if (ConstructionDetail.ReportPhotoList != null)
			{
				foreach (var item in ConstructionDetail.ReportPhotoList)
				{
					// A required photo counts as present if it has either captured bytes or a
					// stored photo path.
					if (item.IsRequired && item.ImageByte == null && string.IsNullOrEmpty(item.SekoPhotoPath))
					{
						builder.Append(Environment.NewLine + "•" + item.Title);
					}
				}
			}

			var result = "";
			if (builder.Length > 0)
				result = AppResources.Construction_Save_Warning_Message + builder;
			else
				result = AppResources.Construction_Save_Message;

			return result;
		}

		/// <summary>
		/// 現場調査日
		/// </summary>
		private void SelectResearchDate(object sender, EventArgs e)
		{
			CalendarView.CalendarType type = CalendarView.CalendarType.DATE;
			// The picker opens on the saved date, or on the current time when none is set. The
			// model is only updated if the user picks a date in the callback.
			DateTime? current = ConstructionDetail.ResearchDate != null ? ConstructionDetail.ResearchDate : DateTime.Now;
			CalendarView.CalendarCallback callback = delegate (CalendarView instance, DateTime result) {
				ConstructionDetail.ResearchDate = result;
			};
			CalendarView.Show(type, current, callback);
		}

		/// <summary>
		/// 桁数固定型数値入力フィールドのフォーカスアウト時のイベントハンドラ
		/// (整数-4桁又は7桁＋小数-桁 小数は0の場合は「0」をサポート)
		/// </summary>
		public void DecimalEntry_Unfocused(object sender, EventArgs e)
		{
			var dcField = sender as REntry;
			string value = dcField.Text;

			if (!string.IsNullOrEmpty(value))
			{
				decimal decValueParsed;
				// Only parseable text is rewritten; a lone "." or "," is cleared instead. Fields
				// whose MaxLength is the crown limit allow 4 integer digits and 1 decimal digit,
				// and other fields allow 7 and 3.
				if (decimal.TryParse(value, out decValueParsed))
				{
					// 整数部を元に対象の桁数部分を取得
					var iLength = 7;
					// 小数部の入力桁数
					var iDecimalLength = 3;
					// -僥-千釐単位少数記入
					if (dcField.MaxLength == MAX_LENGTH_DECIMAL_ENTRY_CROWN)
					{
						iLength = 4;
						iDecimalLength = 1;
					}
					var intValuePart = (ulong)decValueParsed;
					string intValueString = "";
					// Excess integer digits are cut from the left by keeping the last iLength
					// digits. ulong.Parse then drops any leading zeros this exposes. With the
					// 7-digit limit, 12345678 becomes "2345678".
					if (intValuePart.ToString().Length <= iLength)
					{
						intValueString = ((ulong)decValueParsed).ToString();
					}
					else
					{
						intValueString = intValuePart.ToString().Substring(intValuePart.ToString().Length - iLength, iLength);
						intValueString = ulong.Parse(intValueString).ToString();
					}

					// 小数部を元に対象の桁数部分を取得
					var decValuePart = decValueParsed - (ulong)decValueParsed;
					// The fraction is formatted as "0.xxx". Taking text from index 1 keeps the
					// separator and drops the leading zero. Digits are truncated, not rounded:
					// 0.98765 with a limit of 3 becomes ".987", and with the crown limit 12.34
					// becomes "12.3".
					string decValueString = decValuePart.ToString();
					if (decValueString.Equals("0"))
					{
						decValueString = "";
					}
					else
					{
						if (decValueString.Length > iDecimalLength + 2)
						{
							decValueString = decValueString.Substring(1, iDecimalLength + 1);
						}
						else
						{
							decValueString = decValueString.Substring(1, decValueString.Length - 1);
						}

					}

					// A whole number gets no separator, so "5" stays "5".
					if (decValueString.Length > 0)
						dcField.Text = intValueString + decValueString;
					else
						dcField.Text = intValueString;
				}
				else if (value.Equals(".") || value.Equals(","))
					dcField.Text = "";
			}
		}

		/// <summary>
		/// 桁数固定型数値入力フィールドのテキスト変更時のイベントハンドラ
		/// </summary>
		public void DecimalEntry_TextChanged(object sender, TextChangedEventArgs e)
		{
			REntry dcField = sender as REntry;
			string value = e.NewTextValue;

			// 整数部を元に対象の桁数部分を取得
			var iLength = 7;
			// 小数部の入力桁数
			var iDecimalLength = 3;
			// -僥-千釐単位少数記入
			if (dcField.MaxLength == MAX_LENGTH_DECIMAL_ENTRY_CROWN)
			{
				iLength = 4;
				iDecimalLength = 1;
			}

			// Setting Text on a rollback fires this handler again. On that second call the saved
			// cursor position is reapplied to the entry and then reset to -1, so the restored text
			// keeps the user's cursor.
			if (iDecimalCursorPosition != -1)
			{
				dcField.CursorPosition = iDecimalCursorPosition;
				dcField.DecimalCursorIndex = iDecimalCursorPosition;
				iDecimalCursorPosition = -1;
			}

			if (!string.IsNullOrEmpty(value))
			{
				decimal decValueParsed;
				// Text is accepted only if it parses and contains nothing but digits, commas and
				// periods. This rejects signs, spaces and letters even when decimal.TryParse would
				// accept them.
				if (decimal.TryParse(value, out decValueParsed) && !Regex.IsMatch(value, @"[^0-9,.]"))
				{
					var intValuePart = (ulong)decValueParsed;
					var decValuePart = decValueParsed - (ulong)decValueParsed;

					// The fraction's text is "0." plus its digits, which is why the limit is
					// iDecimalLength + 2. With the default limits, "1.2345" gives "0.2345", which
					// is 6 characters and more than 5, so the old text is restored.
					if (intValuePart.ToString().Length > iLength || decValuePart.ToString().Length > iDecimalLength + 2)
					{
						iDecimalCursorPosition = dcField.CursorPosition;
						dcField.DecimalCursorIndex = iDecimalCursorPosition;

						dcField.Text = e.OldTextValue;
					}
				}
				else if(!value.Equals(".") && !value.Equals(","))
				{
					// A lone "." or "," fails to parse but is still let through, so the user can
					// start typing a fraction with the separator.
					iDecimalCursorPosition = dcField.CursorPosition;
					dcField.DecimalCursorIndex = iDecimalCursorPosition;

					dcField.Text = e.OldTextValue;
				}
			}
		}

		/// <summary>
		/// 作業密度単位によって、入力チェックを再設定する
		/// </summary>
		public void WorkVolumeUnitClicked(object sender, EventArgs e)
		{
			RButton rButton = sender as RButton;
			// The button Tag carries the unit number. Tapping the unit that is already selected
			// clears it to -1. The page property and ConstructionDetail are always set to the same
			// value.
			int iClickedTagNo = Convert.ToInt16( rButton.Tag );

			if(WorkVolumeUnit == iClickedTagNo)
			{
				WorkVolumeUnit = -1;
				ConstructionDetail.WorkVolumeUnit = -1;
			}
			else
			{
				WorkVolumeUnit = iClickedTagNo;
				ConstructionDetail.WorkVolumeUnit = iClickedTagNo;
			}
		}

		/// <summary>
		/// 舗装材料をリセットする
		/// </summary>
		private void ResetMaterialTypeCombobox()
		{
			// Clears both the selected value and every item's IsSelected flag, so the dropdown
			// shows no checked entry the next time it opens.
			MaterialTypeSelected = null;
			if (DataMaterialType != null && DataMaterialType.Count > 0)
			{
				foreach (ComboboxModel item in DataMaterialType)
				{
					item.IsSelected = false;
				}
			}
		}

		/// <summary>
		/// 舗工種をリセットする
		/// </summary>
		private void ResetWorkTypeCombobox()
		{
			WorkTypeSelected = null;
			if (DataWorkType != null && DataWorkType.Count > 0)
			{
				foreach (ComboboxModel item in DataWorkType)
				{
					item.IsSelected = false;
				}
			}
		}

		/// <summary>
		/// 申告国コンボボックスを表示する
		/// </summary>
		private void OpenReportCountryCombobox(object sender, EventArgs e)
		{
			// The flag is flipped when the dropdown opens and flipped back in its close callback.
			// Each Show must be paired with that callback for the flag to match the dropdown's
			// state.
			this.cbxReportCountryChecked = !this.cbxReportCountryChecked;
			this.ReportCountryComboboxView.Show(this.ReportCountrySelectArea, screenHeight, ScrollPositionX, ScrollPositionY, delegate ()
			   {
				   this.cbxReportCountryChecked = !this.cbxReportCountryChecked;
			   });
		}
		/// <summary>
		///舗装材料コンボボックスを表示する
		/// </summary>
		private void OpenMaterialTypeCombobox(object sender, EventArgs e)
		{
			// Material type can only be chosen after a report country has been selected; otherwise
			// the tap does nothing.
			if(IsReportCountrySelected)
			{
				this.cbxMaterialTypeChecked = !this.cbxMaterialTypeChecked;
				this.MaterialTypeComboboxView.Show(this.MaterialTypeSelectArea, screenHeight, ScrollPositionX, ScrollPositionY, delegate ()
				   {
					   this.cbxMaterialTypeChecked = !this.cbxMaterialTypeChecked;
				   });
			}
		}
		/// <summary>
		///舗工種コンボボックスを表示する
		/// </summary>
		private void OpenWorkTypeCombobox(object sender, EventArgs e)
		{
			// Same report-country requirement as the material type dropdown.
			if(IsReportCountrySelected)
			{
				this.cbxWorkTypeChecked = !this.cbxWorkTypeChecked;
				this.WorkTypeComboboxView.Show(this.WorkTypeSelectArea, screenHeight, ScrollPositionX, ScrollPositionY, delegate ()
				   {
					   this.cbxWorkTypeChecked = !this.cbxWorkTypeChecked;
				   });
			}
		}

		/// <summary>
		/// マニュアルスケールを単位変更する
		/// </summary>
		public void ManualThicknessScaleUnitClicked(object sender, EventArgs e)
		{
			RButton rButton = sender as RButton;
			// Uses the same tap-again-to-clear rule as WorkVolumeUnitClicked: the value is -1 or
			// the tapped Tag, and it is written to both the page and the model.
			int iClickedTagNo = Convert.ToInt16(rButton.Tag);

			if (ManualThicknessScaleUnit == iClickedTagNo)
			{
				ManualThicknessScaleUnit = -1;
				ConstructionDetail.ManualThicknessScaleUnit = -1;
			}
			else
			{
				ManualThicknessScaleUnit = iClickedTagNo;
				ConstructionDetail.ManualThicknessScaleUnit = iClickedTagNo;
			}
		}



		/// <summary>
		/// TAMPA自動機能コンボボックスを表示する
		/// </summary>
		private void OpenTampaAutoFunctionCombobox(object sender, System.EventArgs e)
		{
			// With no choices loaded, the dropdown is not shown and the flag is left unchanged.
			if (DataTampaAutoFunction.Count > 0)
			{
				this.cbxTampaAutoFunctionChecked = !this.cbxTampaAutoFunctionChecked;

				this.TampaAutoFunctionComboboxView.Show(this.TampaAutoFunctionSelectArea, screenHeight, ScrollPositionX, ScrollPositionY, delegate ()
				{
					this.cbxTampaAutoFunctionChecked = !this.cbxTampaAutoFunctionChecked;
				});
			}
		}

		/// <summary>
		/// スクリューの高さコンボボックスを表示する
		/// </summary>
		private void OpenScrewHeightCombobox(object sender, EventArgs e)
		{
			if (DataScrewHeight.Count > 0)
			{
				this.cbxScrewHeightChecked = !this.cbxScrewHeightChecked;

				this.ScrewHeightComboboxView.Show(this.ScrewHeightSelectArea, screenHeight, ScrollPositionX, ScrollPositionY, delegate ()
				{
					this.cbxScrewHeightChecked = !this.cbxScrewHeightChecked;
				});
			}
		}

		/// <summary>
		/// スクリューの流量制御コンボボックスを表示する
		/// </summary>
		private void OpenScrewFlowControlUseCombobox(object sender, System.EventArgs e)
		{
			if (DataScrewFlowControlUse.Count > 0)
			{
				this.cbxScrewFlowControlUseChecked = !this.cbxScrewFlowControlUseChecked;

				this.ScrewFlowControlUseComboboxView.Show(this.ScrewFlowControlUseSelectArea, screenHeight, ScrollPositionX, ScrollPositionY, delegate ()
				{
					this.cbxScrewFlowControlUseChecked = !this.cbxScrewFlowControlUseChecked;
				});
			}
		}


		/// <summary>
		/// AGCのコンボボックスを表示する
		/// </summary>
		private void OpenAgcUseCombobox(object sender, System.EventArgs e)
		{
			if (DataAgcUse.Count > 0)
			{
				this.cbxAgcUseChecked = !this.cbxAgcUseChecked;

				this.AgcUseComboboxView.Show(this.AgcUseSelectArea, screenHeight, ScrollPositionX, ScrollPositionY, delegate ()
				{
					this.cbxAgcUseChecked = !this.cbxAgcUseChecked;
				});
			}
		}


		/// <summary>
		/// AGC種コンボボックスを表示する
		/// </summary>
		private void OpenAgcTypeCombobox(object sender, System.EventArgs e)
		{
			// AGC type stays closed while AGC is marked unused, even if choices exist.
			if (DataAgcType.Count > 0 && !IsAgcNonused)
			{
				this.cbxAgcTypeChecked = !this.cbxAgcTypeChecked;

				this.AgcTypeComboboxView.Show(this.AgcTypeSelectArea, screenHeight, ScrollPositionX, ScrollPositionY, delegate ()
				{
					this.cbxAgcTypeChecked = !this.cbxAgcTypeChecked;
				});
			}
		}

		/// <summary>
		/// 伸縮スクリューコンボボックスを表示する
		/// </summary>
		private void OpenExtensionScrewCombobox(object sender, EventArgs args)
		{
			ExtensionScrewComboboxView.IsClippedToBounds = true;

			// The extension screw dropdown opens only when extension screw use is switched on and
			// choices exist.
			if (ExtensionScrewComboboxView != null && DataExtensionScrew.Count > 0 && ConstructionDetail.ExtensionScrewUse)
			{
				this.cbxExtensionScrewChecked = !this.cbxExtensionScrewChecked;

				this.ExtensionScrewComboboxView.Show(this.ExtensionScrewSelectArea, screenHeight, ScrollPositionX, ScrollPositionY, delegate ()
				{
					this.cbxExtensionScrewChecked = !this.cbxExtensionScrewChecked;
				});
			}
		}

		/// <summary>
		///舗装不具合の選択状態を反転する
		/// </summary>
		private void PavementTrouble_Tapped(object sender, EventArgs args)
		{
			// The label's Tag holds the ChoiceId. An ID with no matching entry changes nothing,
			// but A3 visibility is still recomputed.
			string sChoiceId = (sender as RLabel).Tag.ToString();
			PavementTrouble ptTapped = ConstructionDetail.PavementTroubleList.FirstOrDefault(o => o.ChoiceId.Equals(sChoiceId));
			if (ptTapped != null)
				ptTapped.Checked = !ptTapped.Checked;
			A3TroubleShootVisibleCheck();
		}

		/// <summary>
		/// A3登録改善処置書を表示状態判定
		/// </summary>
		private void A3TroubleShootVisibleCheck()
		{
			// The A3 link starts hidden and becomes visible if any checked trouble's ChoiceId also
			// appears in A3TroubleShootList. Unchecking every trouble therefore hides it again.
			IsVisibleA3TroubleShoot = false;
			var ptCheckedList = (ConstructionDetail.PavementTroubleList.Where(o => o.Checked));
			if (ptCheckedList != null && ptCheckedList.Any())
			{
				foreach (var pTChecked in ptCheckedList)
				{
					if (ConstructionDetail.A3TroubleShootList.Exists(o => o.ChoiceId == pTChecked.ChoiceId))
					{
						IsVisibleA3TroubleShoot = true;
					}
				}
			}
		}

		/// <summary>
		///A3改善処置書を開く
		/// </summary>
		private async void A3TroubleShoot_Tapped(object sender, EventArgs e)
		{
			Log.WriteAction(Log.ActionName.Method, "A3TroubleShoot View clicked");
			RLabel btn = sender as RLabel;
			if (btn == null)
				return;

			// The busy flag ignores repeated taps while the Android storage permission request is
			// pending. It is cleared on both the denied and granted paths.
			if (busy)
				return;

			busy = true;

			// Androidの場合, ストレージ権限を確認する
			if (Device.RuntimePlatform == Device.Android && !await Utility.RequestPermissionStorageAsync())
			{
				busy = false;
				return;
			}

			busy = false;

			// The tapped label's Tag holds the PDF address. The PDF is opened before the logging
			// step.
			var pdfUrl = btn.Tag.ToString();
			PDFUtils.OpenPDFUrl(pdfUrl);
            // Any failure while building or sending the log event is swallowed, so it cannot
            // affect the PDF that is already open.
            try
            {
				// 改善対策書表示ログ記録
				string key = "";
				// The last match of a file name ending in ".pdf" is used as the key. For example,
				// "…/AB_12_x.pdf" gives "AB_12_x.pdf", which splits into AB, 12 and x and is
				// logged as "AB_12". Names with no underscore are not logged.
				MatchCollection results = Regex.Matches(pdfUrl, @"([^/]+)\.pdf");
				foreach (Match match in results)
				{
					key = match.Value;
				}

				if (!string.IsNullOrEmpty(key))
				{
					var array = key.Replace(".pdf", "").Split('_');
					if(array.Length > 1)
                    {
						CyvoBex.Commons.Firebase.LogEvent("pdf_download", new System.Collections.Generic.Dictionary<string, string>
						{
							{"user_id", string.IsNullOrEmpty(GlobalData.UserID) ? "" : GlobalData.UserID },
							{"manufacturer_sn",ConstructionDetail.ManufacturerSerialNumber },
							{"model_dtc_code",$"{array[0]}_{array[1]}" }
						});
					}
				}
			}
			catch
            {
            }
		}

		/// <summary>
		///お客様評価・改善提案のテキスト変更時のイベントハンドラ
		/// </summary>
		public void CustomerEvaluation_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The explanation hint is shown only while the text is empty, so it disappears as soon
			// as the user types.
			if (string.IsNullOrEmpty(e.NewTextValue))
			{
				IsVisibleCustomerEvaluationExplanation = true;
			}
			else
			{
				IsVisibleCustomerEvaluationExplanation = false;
			}
		}

		/// <summary>
		/// 画面下部のメインメニュー押下
		/// </summary>
		private void TabMenuClicked(object sender, EventArgs e)
		{
			RButton btn = sender as RButton;

			Tabs tabIndex;
			// The button Tag is parsed as a Tabs value, either by name or by number. Tags that
			// cannot be parsed leave the current tab unchanged.
			if (btn != null && Enum.TryParse(btn.Tag.ToString(), out tabIndex))
			{
				CurrentTabIndex = tabIndex;
			}
		}
	}
}

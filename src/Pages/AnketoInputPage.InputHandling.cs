/*
 * Validates and edits the header fields and nested question answers of a survey input page, and
 * wires up its date picker, position combobox, clear buttons and hour-meter input.
 * ValidateQuestion checks the header fields in a fixed order, then walks parent questions, their
 * answered choices, the child questions under those choices and the grandchildren, stopping at the
 * first gap that ValidInputPattern reports. generateData builds the position combobox before
 * rendering the questions, and OpenPositionCombobox relies on that combobox existing. The hour
 * meter can be typed in and normalised on completion, or fetched from a service for the selected
 * date.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Services.Sw2;
using Zenvilix.Libs.Controllers;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPermissions = Plugin.Permissions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    public partial class AnketoInputPage : PageBase
    {
        /// <summary>
        ///  freeinputのcaptionの取得
        ///  空なら質問名を返す
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        private string GetFreeInputCaption(QuestionModel question)
        {
            // Falls back to the question text, so a null or empty FreeInputCaption yields
            // question.Question as the caption.
            if (!String.IsNullOrEmpty(question.FreeInputCaption))
                return question.FreeInputCaption;
            else
                return question.Question;
        }

        /// <summary>
        /// 必須質問の入力チェック
        /// 
        /// 未回答であれば質問番号と質問内容を返す
        /// </summary>
        /// <param name="question"></param>
        /// <param name="choiceId"></param>
        /// <returns></returns>
        private KeyValuePair<int?, string> ValidInputPattern(QuestionModel question, int? choiceId = null)
        {
            // A null Key means no error, and callers test only the Key, so optional questions can
            // never fail here.
            if (!question.MustAnswerFlg)
                return new KeyValuePair<int?, string>(null, null);
            // Patterns 0 and 11 are exempt from the required check even when MustAnswerFlg is set.
            if (question.QuestionPattern == 0 || question.QuestionPattern == 11)
                return new KeyValuePair<int?, string>(null, null);

            // 選択・記述・画像のいずれも未回答
            if (question.AnswerChoiceList.Count == 0
                && String.IsNullOrEmpty(question.AnswerFreeInput)
                && String.IsNullOrEmpty(question.AnswerImageUrl))
            {
                // Any one of a choice, free text or image counts as answered; the error comes only
                // when all three are empty.
                return new KeyValuePair<int?, string>(question.QuestionNo, question.Question);
            }

            // 記述式の未入力
            if (question.FreeInputFlg && String.IsNullOrEmpty(question.AnswerFreeInput))
            {
                // A free input pinned to a choice is required only when the checked choiceId
                // matches it. With FreeInputChoiceId 5, a call with choiceId null passes and a
                // call with 5 fails, while an unpinned free input fails for any choiceId.
                if (!question.FreeInputChoiceId.HasValue || question.FreeInputChoiceId == choiceId)
                {
                    return new KeyValuePair<int?, string>(question.QuestionNo, this.GetFreeInputCaption(question));
                }
            }

            return new KeyValuePair<int?, string>(null, null);
        }

        /// <summary>
        /// 必須質問で未回答がないかをチェックする
        /// 
        /// 未回答質問があれば、どの質問で未回答かをstringで返し、
        /// 必須質問が全て回答されていればKey・Valueともにnullを返す
        /// </summary>
        /// <returns>未回答質問内容</returns>
        private KeyValuePair<int?, string> ValidateQuestion()
        {
            // Header errors carry a null Key and a resource label as the Value, so a caller must
            // look at the Value as well as the Key to tell them apart from success.
            if (string.IsNullOrEmpty(this.CompanyName))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Anketo_input_companyName);
            }
            if (string.IsNullOrEmpty(this.AnswerUser))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Anketo_input_answerUser);
            }
            // A position model with an empty InfoId counts as unselected, which is the state the
            // Position clear button leaves.
            if (this.SelectedPosition == null || String.IsNullOrEmpty(this.SelectedPosition.InfoId))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Anketo_input_position);
            }
            if (String.IsNullOrEmpty(this.SelectedDate))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Anketo_input_date);
            }
            // Also rejects the null that entryHourmeter_Completed stores for unparseable input.
            if (String.IsNullOrEmpty(this.inputHourmeter))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Sw2_Hours);
            }
            // 親質問チェック
            foreach (QuestionModel parentQuestion in this.ParentQuestionList)
            {
                // 選択式・記述式はどちらか記述されていることを確認
                KeyValuePair<int?, string> validError = this.ValidInputPattern(parentQuestion);
                // The first error wins, and no later question is examined.
                if (validError.Key != null) return validError;

                // フリーエリア(テキスト + 画像)入力チェック
                validError = this.ValidatePattern3(parentQuestion);
                if (validError.Key != null) return validError;

                // 子質問チェック
                foreach (ChoiceModel question in parentQuestion.AnswerChoiceList)
                {
                    // 選択肢の記述式チェック
                    validError = this.ValidInputPattern(parentQuestion, question.ChoiceId);
                    if (validError.Key != null) return validError;

                    // Only children whose ParentChoiceId matches an answered choice are visited.
                    // Unlike the grandchildren below, every child under that choice is checked.
                    foreach (QuestionModel childQuestion in parentQuestion.ChildList.Where(e => e.ParentChoiceId == question.ChoiceId).ToList())
                    {
                        if (childQuestion != null)
                        {
                            // Uses the parent's choice id, so a child free input pinned to that id
                            // is caught here, and one pinned to its own choices is caught in the
                            // loop below.
                            validError = this.ValidInputPattern(childQuestion, question.ChoiceId);
                            if (validError.Key != null) return validError;

                            foreach (ChoiceModel childChoice in childQuestion.AnswerChoiceList)
                            {
                                validError = this.ValidInputPattern(childQuestion, childChoice.ChoiceId);
                                if (validError.Key != null) return validError;

                                // Only the first grandchild under the choice (its ParentChoiceId) is
                                // checked; further grandchildren under it are not validated.
                                QuestionModel grandChildQuestion = childQuestion.ChildList.FirstOrDefault(e => e.ParentChoiceId == childChoice.ChoiceId);
                                if (grandChildQuestion != null)
                                {
                                    validError = this.ValidInputPattern(grandChildQuestion, childChoice.ChoiceId);
                                    if (validError.Key != null) return validError;
                                }
                            }
                        }
                    }
                }
            }

            // Both parts are null only after every header field and every visited question has
            // passed.
            return new KeyValuePair<int?, string>(null, null);
        }

        /// <summary>
        /// Switches Thai devices to the other app locale while the calendar is open. The flag is
        /// captured by both callbacks, so the locale is switched back whichever of them runs.
        /// </summary>
        private void SelectDate(object sender, EventArgs e)
        {
            //タイ語の場合、一時的にGNavのロケールへ変更
            bool isSetCyvobexLocated = false;
            if (GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.th)
            {
                isSetCyvobexLocated = true;
                PlatformCulture.SetAppLocateByCyvoBex();
            }
            //カレンダー表示
            CalendarView.Show(
                CalendarView.CalendarType.DATE,
                String.IsNullOrEmpty(this.SelectedDate) ? DateTime.Now :
                    DateTime.ParseExact(this.SelectedDate, Dtc_Date_Format, CultureInfo.InvariantCulture),
                (instance, result) =>
                {
                    // Written in Dtc_Date_Format, so the ParseExact calls here and in
                    // RButton_Clicked can read it back with the invariant culture.
                    this.SelectedDate = Utility.FormatDateTime(result, Dtc_Date_Format);
                    //元に戻しておく
                    if (isSetCyvobexLocated)
                    {
                        PlatformCulture.SetAppLocateBySw2();
                    }
                },
                null,
                null,
                () =>
                {
                    //元に戻しておく
                    if (isSetCyvobexLocated)
                    {
                        // This last callback also restores the locale, so the switch is undone on
                        // this path as well as after a date is picked.
                        PlatformCulture.SetAppLocateBySw2();
                    }
                });
        }

        /// <summary>
        /// 画面の要素を生成
        /// </summary>
        /// <param name="questionModels"> 質問データ </param>
        private void generateData(List<QuestionModel> questionModels)
        {
            // Creates positonCbx before the question views exist. OpenPositionCombobox
            // dereferences it, so this has to run first.
            this.PositionListCreate();
            foreach (var question in questionModels)
            {
                // Appends one view per question to rootStackLayout, in list order.
                Utility.AddSurveyQuestionInView(question, this.rootStackLayout, this.screenMode, this.scrollPos);
            }
        }

        private void OpenPositionCombobox(object sender, EventArgs e)
        {
            // Toggled when the box opens and toggled back in its close callback, while a selection
            // forces it to false.
            IsChecked = !IsChecked;
            positonCbx.Show(PositionSelectArea, screenHeight, scrollPos.posX, scrollPos.posY, () =>
            {
                IsChecked = !IsChecked;
            });
        }

        private void PositionListCreate()
        {
            positonCbx = new ModelComboboxSearchBox()
            {
                EnableMultipleSelect = false,
                ModelOptions = PositionData
            };
            positonCbx.modelSelectedEvent += (object sender, List<object> selectedItem) =>
            {
                // The box is single-select. An empty selection gives null, which ValidateQuestion
                // reports as a missing position.
                SelectedPosition = (ComboboxModel)selectedItem.FirstOrDefault();
                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                {
                    IsChecked = false;
                });
            };
        }

        private void btnClearClicked(object sender, EventArgs e)
        {
            // The button Tag is converted to a number and matched against ClearButtonTag. A value
            // with no matching case changes nothing.
            switch (Convert.ToInt16((sender as RButton).Tag))
            {
                case (int)ClearButtonTag.CompanyName:
                    this.CompanyName = string.Empty;
                    break;

                case (int)ClearButtonTag.AnswerUser:
                    this.AnswerUser = string.Empty;
                    break;

                case (int)ClearButtonTag.Position:
                    // Uses an empty model instead of null and unflags every option, so the
                    // combobox shows no selection when it is next opened.
                    SelectedPosition = new ComboboxModel();
                    if (PositionData.Count > 0)
                    {
                        foreach (ComboboxModel comboboxModel in PositionData)
                        {
                            comboboxModel.IsSelected = false;
                        }
                    }
                    break;

                case (int)ClearButtonTag.Date:
                    this.SelectedDate = string.Empty;
                    break;

                case (int)ClearButtonTag.PositionOther:
                    this.positionOther = string.Empty;
                    break;

                case (int)ClearButtonTag.InputHourmeter:
                    this.inputHourmeter = string.Empty;
                    break;
            }
        }

        private void RButton_Clicked(object sd, EventArgs e)
        {
            // Fetches the hour meter for the selected date, or for now when no date is set.
            DateTime targetDate = string.IsNullOrEmpty(SelectedDate) ? DateTime.Now : DateTime.ParseExact(SelectedDate, Dtc_Date_Format, CultureInfo.InvariantCulture);
            if (this.cyvoBexInfoGetterService != null)
            {
                // Any earlier request is cancelled before the field is replaced by a new service.
                this.cyvoBexInfoGetterService.Cancel();
            }
            this.cyvoBexInfoGetterService = new CyvoBexInfoGetterService();
            this.cyvoBexInfoGetterService.GetResult((sender, errorCode, returnObject) =>
            {
                // On an error code or a null result, the current input is left as it is.
                if (errorCode == ErrorCode.OK && returnObject != null)
                {
                    CyvobexInfoModel result = returnObject as CyvobexInfoModel;
                    // Stored unformatted; unlike typed input, this value is not rounded to one
                    // decimal.
                    inputHourmeter = result.hourMeter.ToString();
                }
            }, cyvoBexInfoGetterService.BuildParameters(machine.machineId, targetDate, (int)GlobalData.DeviceLanguage));
        }

        private void entryHourmeter_Completed(object sender, EventArgs e)
        {
            // Empty input stays empty and is left for ValidateQuestion to report.
            if (string.IsNullOrEmpty(inputHourmeter)) return;
            string hourMeterValue;
            double cal;          
            // TryParse and ToString both use the current culture. With a period as the separator,
            // "123.456" becomes "123.5" and "12.0" becomes "12".
            if (System.Double.TryParse(inputHourmeter, out cal))
            {
                hourMeterValue = cal.ToString("0.#");
                inputHourmeter = hourMeterValue;
            }
            else
            {
                // Text that won't parse, such as "abc", is cleared to null rather than kept.
                inputHourmeter = null;
            }
        }
    }
}

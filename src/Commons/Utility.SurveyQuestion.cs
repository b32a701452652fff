/*
 * Builds the view for one survey question and appends it to a stack layout. The question's
 * QuestionPattern picks the control. A free-input question with no FreeInputChoiceId may have that
 * control swapped for an OtherFreeInput. The result is added with its visibility taken from
 * initShowChildItem. Pattern 11 is the exception: its subtitle goes into the stack straight from
 * the switch, so initShowChildItem never touches it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;
using CyvoBex.Pages.UC;
using CyvoBex.Models;
using Zenvilix.Libs.Converters;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Newtonsoft.Json;
using CyvoBex.Resources;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;
using Plugin.PushNotification;
using Plugin.Permissions;
using SkiaSharp;
using System.Threading;

namespace CyvoBex.Commons
{
    public partial class Utility
    {
        public static void AddSurveyQuestionInView(QuestionModel question, StackLayout stack, CyvoBex.Pages.ScreenMode editMode, CyvoBex.Pages.ScrollPosition scrollPos = null, bool initShowChildItem = true)
        {
            if (stack == null || question == null)
            {
                return;
            }
            View view = null;
            switch (question.QuestionPattern)
            {
                case 0:

                    // Pattern 0 depends on ParentFlg. A parent question gets Pattern1Parent, which
                    // also receives the edit mode, and a sub-parent gets Pattern1SubParent without
                    // it.
                    if (question.ParentFlg)
                    {
                        view = new CyvoBex.Pages.UC.Anketo.Pattern1Parent(question, editMode);
                    }
                    else
                    {
                        view = new CyvoBex.Pages.UC.Anketo.Pattern1SubParent(question);
                    }
                    break;
                case 1: //ComboBox
                    view = new CyvoBex.Pages.UC.Anketo.PatternComboBox(question, scrollPos, editMode);
                    break;
                // Patterns 1 and 2 share PatternComboBox, and the trailing true is what sets the
                // multi-choice form apart.
                case 2:// multi comboBox
                    view = new CyvoBex.Pages.UC.Anketo.PatternComboBox(question, scrollPos, editMode, true);
                    break;
                case 3:
                    view = new CyvoBex.Pages.UC.Anketo.Pattern1Child(question);
                    break;
                case 4:
                    view = new CyvoBex.Pages.UC.Anketo.PatternRank(question, editMode);
                    break;
                case 5:
                    view = new CyvoBex.Pages.UC.Anketo.PatternCalendar(question, editMode);
                    break;
                case 6: //date
                    view = new CyvoBex.Pages.UC.Anketo.PatternTime(question, scrollPos, editMode);
                    break;
                case 7://time
                    view = new CyvoBex.Pages.UC.Anketo.PatternTime(question, scrollPos, editMode);
                    break;
                case 8:
                    view = new CyvoBex.Pages.UC.Anketo.NumberPattern(question, editMode);
                    break;
                case 9:
                    view = new CyvoBex.Pages.UC.Anketo.PatternFreeInput(question, editMode);
                    break;
                case 10:
                    view = new CyvoBex.Pages.UC.Anketo.PatternCamera(question, editMode);

                    break;
                case 11: //Strong String
                    // The subtitle is told whether it is the stack's first child: the flag is true
                    // only when the stack is empty.
                    if (stack.Children.Count == 0)
                    {
                        stack.Children.Add(new CyvoBex.Pages.UC.Anketo.PatternSubTitle(question, editMode, true));
                    }
                    else
                    {
                        stack.Children.Add(new CyvoBex.Pages.UC.Anketo.PatternSubTitle(question, editMode, false));
                    }
                    break;
                // Any pattern not listed, negatives included, falls back to Pattern1Parent.
                default:
                    view = new CyvoBex.Pages.UC.Anketo.Pattern1Parent(question, editMode);
                    break;
            }
            // Free input applies only when FreeInputFlg is set and no FreeInputChoiceId is given.
            // A non-parent question, or a pattern 1 or 2 combo box even when it is a parent, is
            // then replaced by OtherFreeInput, while a pattern 0 parent keeps its view. A
            // qualifying pattern 11 question gets an OtherFreeInput after its subtitle, since its
            // view was still null.
            if (!question.FreeInputChoiceId.HasValue && question.FreeInputFlg)
            {
                if (!question.ParentFlg || question.QuestionPattern == 1 || question.QuestionPattern == 2)
                {
                    view = new CyvoBex.Pages.UC.Anketo.OtherFreeInput(question, editMode);
                }
            }
            if (view != null)
            {
                view.IsVisible = initShowChildItem;
                stack.Children.Add(view);
            }
        }
    }
}

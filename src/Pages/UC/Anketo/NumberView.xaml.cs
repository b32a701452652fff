/*
 * Provides a modal numeric keypad that builds a signed decimal number as text and hands it to a
 * caller-supplied callback. Show creates a new instance, keeps it in the static msg field, stores
 * the callback and queues the modal display on the main thread. Each key press edits Result, which
 * raises a property change so the bound view updates. Save closes the modal, tidies the text and
 * passes it to the callback.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Timers;

using Zenvilix.Libs.Controllers;
using CyvoBex.Models;
using CyvoBex.Commons;
using Newtonsoft.Json;

using System.Net.Http;



namespace CyvoBex.Pages.UC.Anketo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumberView : UCBase
    {
        public delegate void NumberSelectedCallback(NumberView instance, string resultList);

        private String _Result;
        private NumberSelectedCallback _Callback;
        
        /// <summary>
        /// Holds the most recently shown keypad; each call to Show replaces it.
        /// </summary>
        public static NumberView msg;

        public NumberView()
        {
      
            InitializeComponent();
            this.BindingContext = this;
            // Starting empty rather than null lets NumberClicked call Length and Contains without
            // a null check.
            this.Result = "";
        }

        public string ScreenWidth
        {
            get
            {
                return "300";
            }
        }

        private string _ScreenHeight = "400";
        public string ScreenHeight
        {
            get
            {
                return _ScreenHeight;
            }
            set
            {
                _ScreenHeight = value;
            }
        }

        public string Result
        {
            get
            {
                return _Result;
            }
            set
            {
                _Result = value;
                OnPropertyChanged("Result");
            }
        }

        public NumberSelectedCallback Callback
        {
            get { return _Callback; }
            set { _Callback = value; }
        }

        public static void Show(NumberSelectedCallback Callback = null)
        {
            MainPage.Shared.SetEnableInteraction(false);
            msg = new NumberView() { };           
            msg.ShowModal(Callback);
            MainPage.Shared.SetEnableInteraction(true);
        }


        public void ShowModal(NumberSelectedCallback Callback = null)
        {
            this.Callback = Callback;
            Device.BeginInvokeOnMainThread(delegate
            {     
                MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut, false, null, null);
            });
        }




        void Close(object sender, EventArgs e)
        {
            // Closes without calling the callback, so the caller gets no result.
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
            
        }

        void ClearButtonClicked(object sender, EventArgs e)
        {
            Result = "";
        }

        void NumberClicked(object sender, EventArgs e)
        {
            var vSender = sender as RButton;
            if(vSender != null)
            {
                var vTag = vSender.Tag.ToString();
                if (string.IsNullOrEmpty(vTag)) return;
                // The 10-character cap is checked before any key, so a full entry also ignores the
                // minus toggle.
                if (this.Result.Length >= 10) return;
                // Minus toggles a leading sign, e.g. "12" becomes "-12" and back to "12"; the sign
                // is only ever added at the front, so Replace removes just that one.
                if (vTag.Equals("minus"))
                {
                    if (Result.Contains("-")) {
                        Result = Result.Replace("-", "");
                        return;
                    }
                    Result = "-" + Result;
                    return;
                }
                else if (vTag.Equals(".")) {
                    if (Result.Contains(".")) {
                        return;
                    }
                    if (string.IsNullOrEmpty(Result)) {
                        Result = "0.";
                        return;
                    }
                    if (Result.Equals("-")) {
                        Result = "-0.";
                        return;
                    }
                }
                Result += vTag;
            }
            
        }






        

        void SaveClicked(object sender, EventArgs e)
        {
            // The modal closes even when the callback is skipped for an empty or "-" result.
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);

            if (!string.IsNullOrEmpty(this.Result) && !this.Result.Equals("-") && this.Callback != null)
            {

                // A trailing point gets a zero, e.g. "5." becomes "5.0"; with no point IndexOf
                // gives -1, which cannot match because Result is non-empty here.
                if (this.Result.IndexOf('.') == this.Result.Length - 1) this.Result += "0";
                // Negative zero is reported as "0", e.g. "-0." becomes "-0.0" on the line above
                // and then "0".
                if (this.Result.Equals("-0.0") || this.Result.Equals("-0")) {
                    this.Result = "0";
                }
                this.Callback(this, this.Result);
            }
        }
    }
}

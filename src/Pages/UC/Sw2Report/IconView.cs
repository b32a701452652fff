/*
 * Shows a row of workflow status icons for a report result model placed in the bindable ImageData
 * property. Any change to ImageData goes through the change handler, which rebuilds the icons for
 * a non-null value or removes them for null. A rebuild first removes earlier icons, then builds a
 * list of file names: an optional base icon chosen by status, then one icon per step, with one
 * slot possibly replaced to mark the logged-in organization's step. Each name becomes an Image in
 * row 0, with the column matching its list position, and imageAddedList records these images so
 * that RemoveImage takes out only them.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using CyvoBex.Models;

namespace CyvoBex.Pages.UC.Sw2Report
{
    public class IconView : Grid
    {
        /// <summary>
        /// The default is null, and every change, including one back to null, runs
        /// HandleImageDataChanged.
        /// </summary>
        public static readonly BindableProperty ImageDataProperty =
        BindableProperty.Create(nameof(ImageData),
            typeof(Object),
            typeof(IconView),
            null, propertyChanged: HandleImageDataChanged);

        public Object ImageData
        {
            get { return (Object)GetValue(ImageDataProperty); }
            set { SetValue(ImageDataProperty, value); }
        }

        /// <summary>
        /// A non-null value rebuilds the icons and null clears them.
        /// </summary>
        private static void HandleImageDataChanged(BindableObject bindable, Object oldValue, Object newValue)
        {
            IconView view = bindable as IconView;
            if (newValue != null)
            {
                view.AddImage();
            }
            else
            {
                view.RemoveImage();
            }
        }

        /// <summary>
        /// Holds the images this view added to Children; it is null while none are shown, because
        /// RemoveImage drops it and AddImage recreates it.
        /// </summary>
        private List<Image> imageAddedList;
        public void AddImage()
        {
            // Clearing first keeps repeated calls, including direct calls to this public method,
            // from stacking a second row of icons.
            this.RemoveImage();
            if(this.ImageData != null)
            {
                // An object of any other type adds nothing, so the grid stays empty.
                Sw2ReportResultModel data = this.ImageData as Sw2ReportResultModel;
                if(data != null)
                {
                    //add base by status
                    List<string> imageList = new List<string>();

                    //workflow status
                    int? currentSteps = data.previousStep;
                    // Any status not listed here adds no base icon. The step icons then begin at
                    // column 0.
                    switch (data.status)
                    {
                        case "01":
                        case "02":
                            imageList.Add("wk_01.png");
                            break;
                        case "03":
                        case "06":
                        case "10":
                            imageList.Add("wk_03_06_10.png");
                            break;
                        case "04":
                        case "98":
                        case "99":
                            // The file name comes from the status itself, so "98" gives
                            // "wk_98.png".
                            imageList.Add(String.Format("wk_{0}.png", data.status));
                            break;
                        case "00":
                            imageList.Add(String.Format("wk_{0}.png", data.status));
                            break;
                    }

                    if(data.reportStatusList != null && data.reportStatusList.Count > 0)
                    {
                        int step;
                        // For status "00", currentSteps stays at the model's previousStep.
                        if (data.status != "00")
                        {
                            //recheck previous step, in case return
                            for (step = 0; step < data.reportStatusList.Count; step++)
                            {
                                // The first entry whose previousStep equals the model's
                                // previousStep supplies the current step. For example, model
                                // previousStep 2 and entry {previousStep 2, step 3} make
                                // currentSteps 3; with no match it keeps previousStep.
                                if (data.reportStatusList[step].previousStep == currentSteps)
                                {
                                    currentSteps = data.reportStatusList[step].step;
                                    // For status "02", an entry flagged rf 1 swaps the base icon
                                    // for its alternate.
                                    if (data.reportStatusList[step].rf == 1 && data.status == "02" && imageList.Count > 0)
                                    {
                                        imageList[0] = "wk_01_r.png";
                                    }
                                    break;
                                }
                            }
                        }

                        // Statuses "99", "00" and "98" show only their base icon.
                        if (data.status != "99" && data.status != "00" && data.status != "98")
                        {
                            // This is 1 when a base icon was added and 0 otherwise, so step icon s
                            // sits at imageList[baseCount + s].
                            int baseCount = imageList.Count;
                            //test all steps after + 1
                            for (int s = 0; s < data.maxStepNumber; s++)
                            {
                                // The loop indexes reportStatusList up to maxStepNumber, so that
                                // number must not exceed the list count. Steps at or before the
                                // current one get wk_500 when authority and organization match the
                                // login, wk_200 when only the organization matches and authority
                                // is empty, and wk_400 otherwise. Later steps get wk_300. A null
                                // currentSteps makes the lifted comparison false, so every step
                                // gets wk_300.
                                if (data.reportStatusList[s].step <= currentSteps)
                                {
                                    if (data.reportStatusList[s].wfAuthority == data.loginWfAuthority &&
                                       data.reportStatusList[s].responsibleOrgId == data.responsibleOrgID)
                                    {
                                        imageList.Add("wk_500.png");
                                    }
                                    else if(data.reportStatusList[s].responsibleOrgId == data.responsibleOrgID &&
                                            String.IsNullOrEmpty(data.reportStatusList[s].wfAuthority))
                                    {
                                        imageList.Add("wk_200.png");
                                    }
                                    else
                                    {
                                        imageList.Add("wk_400.png");
                                    }
                                }
                                else
                                {
                                    imageList.Add("wk_300.png");
                                }
                            }
                            //test my org logined
                            String color = "";
                            int targetPosition = -1;
                            // The scan does not stop early, so when several entries match, the
                            // last one decides both color and position. The color is wk_200 for a
                            // step already reached and wk_100 for one still ahead.
                            for (int t = 0; t < data.reportStatusList.Count; t++)
                            {
                                if(data.reportStatusList[t].responsibleOrgId == data.responsibleOrgID)
                                {
                                    if (String.IsNullOrEmpty(data.reportStatusList[t].wfAuthority) ||
                                       data.reportStatusList[t].wfAuthority == data.loginWfAuthority)
                                    {
                                        color = data.reportStatusList[t].step <= currentSteps ? "wk_200.png" : "wk_100.png";
                                        targetPosition = t;
                                    }
                                                
                                }
                            }
                            if(targetPosition >= 0 && baseCount + targetPosition < imageList.Count)
                            {
                                // The baseCount offset skips the base icon, if any. This assumes
                                // list index t lines up with step icon t. Example: with a base icon
                                // and t = 2 the icon goes in slot 3. An entry beyond the shown step
                                // icons is not highlighted.
                                imageList[baseCount + targetPosition] = color;
                            }
                        }
                    }
                    if (imageList.Count > 0)
                    {
                        if (imageAddedList == null)
                        {
                            imageAddedList = new List<Image>();
                        }

                        // The icon height comes from the "Size11" application resource, which must
                        // exist and parse as a double.
                        double height = double.Parse(Application.Current.Resources["Size11"].ToString());
                        for(int i = 0; i < imageList.Count; i++)
                        {
                            Image img = new Image()
                            {
                                Source = imageList[i],
                                HeightRequest = height,
                                Aspect = Aspect.AspectFit
                            };
                            this.imageAddedList.Add(img);
                            // Icons fill row 0 left to right, so the column index equals the list
                            // position.
                            this.Children.Add(img, i, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only tracked images are removed and any other children stay; the list is then dropped so
        /// the next AddImage starts fresh.
        /// </summary>
        public void RemoveImage()
        {
            if (this.imageAddedList != null)
            {
                foreach (Image img in this.imageAddedList)
                {
                    this.Children.Remove(img);
                }
                this.imageAddedList.Clear();
                this.imageAddedList = null;
            }
        }

        /// <summary>
        /// The grid starts at the top left with no margin or padding, and the icons sit 0.5 apart.
        /// </summary>
        public IconView()
        {
            this.Margin = 0;
            this.Padding = 0;
            this.ColumnSpacing = 0.5;
            this.HorizontalOptions = LayoutOptions.Start;
            this.VerticalOptions = LayoutOptions.Start;
        }
    }
}

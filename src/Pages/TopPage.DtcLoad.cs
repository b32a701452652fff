/*
 * Loads the top page's DTC machine data through the service and, in its completion callback,
 * copies the service's lists and counts into the page's bound properties. On OK or Sw2AppUseError
 * results it rebuilds the notice, news, document and return-machine collections and the badge
 * totals, then may open a pending Sw2 report input requested by a push notification.
 * SystemSelectorShowFlg is re-announced at the end of every callback, whatever the error code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Zenvilix.Libs.Controllers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Common;
using CyvoBex.Models;
using ZXing;
using CyvoBex.Services;
using CyvoBex.Localizable;
using System.Collections.ObjectModel;
using FFImageLoading.Forms;

namespace CyvoBex.Pages
{
    public partial class TopPage : PageBase
    {
        async Task loadDtcData()
        {
            bool loadMore = false;
            await svc.execGetDTCMachine1(null, loadMore, new Service.ServiceController.Completed((sender, errorCode, Data) =>
            {
                Console.WriteLine("Start TopPage.xaml.cs execGetDTCMachine1");

                // Sw2AppUseError is handled like OK, so the page data is still refreshed when the
                // service reports it.
                if (errorCode == ErrorCode.OK || errorCode == ErrorCode.Sw2AppUseError)
                {
                    var list = (List<Machine>)Data;
                    DtcCount = svc.DtcCount;
                    if (loadMore)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (list != null && list.Count > 0)
                            {
                                foreach (Machine machine in list)
                                {
                                    Notices.Add(machine);
                                    ListViewController.ReloadData();
                                }
                            }
                        });
                    }
                    else
                    {
                        // Sorts the service's news by NewsDate so the newest items come first.
                        News = svc.lstNewsList.OrderByDescending(o => o.NewsDate).ToList();
                        // Replaces the bound collections with new ones built from copies of the
                        // service's lists, rather than updating the existing collections in place.
                        Notices = new ObservableCollection<object>(list);
                        DocumentData = new ObservableCollection<object>(svc.lstDocument);
                        returnMachineCount = svc.returnMachineCount;
                        ReturnMachineNoties = new ObservableCollection<object>(svc.lstReturnMachineNotices);

                        // set notification numbers
                        DTCBadgeCnt = svc.dtcBadgeCount;
                        ReturnBadgeCnt = svc.returnMachineBadgeCount;
                        // The total is the sum of both badges, so 3 DTC plus 2 return-machine
                        // badges gives 5.
                        TotalBadgeCnt = svc.dtcBadgeCount + svc.returnMachineBadgeCount;

                    }

                    // Process for Open Sw2ReportInput by PushNoti
                    if (!string.IsNullOrEmpty(GlobalData.Sw2Token))
                    {
                        if (GlobalData.openSw2ReportInputByPushNoti)
                        {
                            App.OpenSw2ReportInputByPushNoti(GlobalData.sw2DocumentNo, GlobalData.sw2ReportType);
                            // Clearing the flag means a push-notification request opens the report
                            // input only once, not again on every later reload.
                            GlobalData.openSw2ReportInputByPushNoti = false;
                        }
                    }
                }

                OnPropertyChanged("SystemSelectorShowFlg");

                Console.WriteLine("End TopPage.xaml.cs execGetDTCMachine1");
            }));
        }
    }
}

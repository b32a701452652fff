/*
 * Adds three public boolean flags to the partial MapView control, as plain auto-properties any
 * caller can read or set.
 */
using System;
using Zenvilix.Libs;
using Zenvilix.Libs.Business;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.IO.Compass;
using CyvoBex.Classes.Business;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using Zenvilix.Libs.IO.GPS;
using Zenvilix.Libs.IO.Sockets;
using Zenvilix.Libs.IO.Socket;
using Zenvilix.Libs.IO.GPS.GPSEventArgs;
using Zenvilix.CyvoBex.Business.EntityClasses;
using CyvoBex.Classes.Plugins;
using Zenvilix.Libs.Services;
using System.Linq.Expressions;
using LinqKit;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using CyvoBex.Pages.Bucket;
using CyvoBex.Classes.Plugins.LocalConnectionPlugin;
using CyvoBex.Pages.Dlg;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MapView : UCBase
    {
        /// <summary>
        /// Starts false because no initializer is given; the setter only stores the value, so
        /// nothing here reacts when it changes.
        /// </summary>
        public bool ShowDetailButton { get; set; }
        /// <summary>
        /// Independent of the other two flags and also false until set.
        /// </summary>
        public bool ShowReportButton { get; set; }
        /// <summary>
        /// Holds only its own value, with no checks or side effects.
        /// </summary>
        public bool ShowDTCButton { get; set; }
    }
}

#pragma warning disable 1591

namespace CyvoBex.Pages {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Pages/ReturnMachineAreaRegisterPage.xaml")]
    public partial class ReturnMachineAreaRegisterPage : global::Zenvilix.Libs.Controllers.PageBase {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::CyvoBex.Pages.UC.BottomBar bottomBar;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::CyvoBex.Pages.UC.TopBar topBar;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Zenvilix.Libs.Controllers.RButton btnDelete;
        
        /// <summary>
        /// Four text boxes whose placeholders are blanked in OnInit for an existing area and
        /// restored when the area detail arrives.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Zenvilix.Libs.Controllers.REntry txtCusName;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Zenvilix.Libs.Controllers.REntry txtRadius;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Zenvilix.Libs.Controllers.RButton btnSimpleMap;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Zenvilix.Libs.Controllers.REntry txtLatSelected;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Zenvilix.Libs.Controllers.REntry txtLongSelected;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Zenvilix.Libs.Controllers.REntry txtAreaName;
        
        /// <summary>
        /// Shows WarningCurrentlyInProgressFlg; the code-behind sets it false in OnInit for an
        /// existing area and later copies the flag in.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Zenvilix.Libs.Controllers.RCheckbox cbxDTC;
        
        /// <summary>
        /// Shows PeriodicServiceNoticeFlg.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Zenvilix.Libs.Controllers.RCheckbox cbxNotOcc;
        
        /// <summary>
        /// Shows PeriodicServiceNowDueFlg.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Zenvilix.Libs.Controllers.RCheckbox cbxNowDueOcc;
        
        /// <summary>
        /// Shows HourMeterFlg; when that flag is set, ValidateData also requires a non-empty
        /// HourMeter other than "0".
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Zenvilix.Libs.Controllers.RCheckbox cbxHourMeter;
        
        /// <summary>
        /// Its Text is cleared in OnInit and later set from CustomerArea.HourMeter in the detail
        /// callback.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Zenvilix.Libs.Controllers.REntry txtHourMeter;
    }
}

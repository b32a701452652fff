/*
 * A view that binds to itself so its markup can read inputData and marginContent. The constructor
 * stores the given model and turns an integer into a bottom-only margin. A click on the inner
 * button is passed to btnClickedEvent with the original sender.
 */
namespace CyvoBex.Pages.UC.Sw2Report {
	public partial class TitleLayout : global::CyvoBex.Pages.UC.UCBase {
		
		private global::CyvoBex.Models.Sw2ReportInputModel _inputData;
		public event System.EventHandler btnClickedEvent;
		public global::CyvoBex.Models.Sw2ReportInputModel inputData {
			get {
				return _inputData;
			}
			set {
				_inputData = value;
				OnPropertyChanged("inputData");
			}
		}
		
		private global::Xamarin.Forms.Thickness _marginContent;
		public global::Xamarin.Forms.Thickness marginContent {
			get {
				return _marginContent;
			}
			set {
				_marginContent = value;
				OnPropertyChanged("marginContent");
			}
		}
		
		public TitleLayout (global::CyvoBex.Models.Sw2ReportInputModel _inputModel, int marginBottom) {
			// The view is its own binding source. The setters raise OnPropertyChanged, so values
			// assigned after InitializeComponent still reach the bindings.
			this.BindingContext = this;
			InitializeComponent ();
			this.inputData = _inputModel;
			// For example, marginBottom 12 gives Thickness(0,0,0,12).
			this.marginContent = new global::Xamarin.Forms.Thickness(0, 0, 0, marginBottom);
		}
		
		private void RButton_Clicked (object sender, global::System.EventArgs e) {
			// With no subscriber, the click is ignored.
			if(btnClickedEvent != null) {
                btnClickedEvent(sender, e);
            }
		}
	}
}

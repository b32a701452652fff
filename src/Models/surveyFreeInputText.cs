namespace CyvoBex.Models
{
	/// <summary>
	/// Survey free input text
	/// </summary>
	public class surveyFreeInputText : ModelBase
    {
		/// <summary>
		/// A single free-text answer, wrapped so it can be bound like the other models.
		/// </summary>
		private string _freeInputText;
		/// <summary>
		/// Free input text
		/// </summary>
		public string freeInputText
		{
			get { return _freeInputText; }
			set
			{
				_freeInputText = value;
				RaisePropertyChanged("freeInputText");
			}
		}
	}
}

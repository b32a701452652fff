using System.Collections.Generic;

namespace CyvoBex.Models
{
	/// <summary>
	/// Model type list model
	/// </summary>
	public class surveyModelTypeListModel : ModelBase
	{
		private string _modelType;
		private List<ComboboxModel> _scmModelList;

		/// <summary>
		/// Model Type
		/// </summary>
		public string modelType
		{
			get { return _modelType; }
			set
			{
				_modelType = value;
				RaisePropertyChanged("modelType");
			}
		}

		/// <summary>
		/// ScmModel list
		/// </summary>
		public List<ComboboxModel> scmModelList
		{
			get
			{
				// The list is created lazily the same way as choiceList: reading never returns
				// null, and changes to the list's contents raise no notice.
				if (_scmModelList == null)
				{
					_scmModelList = new List<ComboboxModel>();
				}
				return _scmModelList;
			}
			set
			{
				_scmModelList = value;
				RaisePropertyChanged("scmModelList");
			}
		}
	}
}

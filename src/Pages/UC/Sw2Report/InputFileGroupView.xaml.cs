/*
 * Shows a titled, collapsible group of file attachments, with a count of the files that have a
 * local path or are downloading. The constructor binds the view to itself and subscribes to each
 * file's change event, so the count is recomputed when a file changes. Attachment rows are built
 * only the first time the group is expanded, and later toggles just show or hide them. Callers can
 * pass resume notifications down to the rows and ask whether the required files are satisfied.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CyvoBex.Pages.UC.Sw2Report {
    
    
    public partial class InputFileGroupView : global::CyvoBex.Pages.UC.UCBase {
        
        private string _groupTitle;
        
        private int _fileNumber;
        
        private bool _isOpened;
        
        public string groupTitle {
            get => _groupTitle;
            set {
                _groupTitle = value;
                OnPropertyChanged("groupTitle");
            }
        }
        
        public int fileNumber {
            get => _fileNumber;
            set {
                _fileNumber = value;
                OnPropertyChanged("fileNumber");
            }
        }
        
        public bool isOpened {
            get => _isOpened;
            set {
                _isOpened = value;
                OnPropertyChanged("isOpened");
                // Keeps the toggle button's label in step with the state, showing one symbol when
                // opened and another when closed.
                btnDisplay.Text = value ? "ー" : "＋";
            }
        }
        
        public global::System.Collections.Generic.List<CyvoBex.Models.FileAttachmentModel> ListFiles {
            get;
            set;
        }

        public InputFileGroupView(string groupTitle,global::System.Collections.Generic.List<CyvoBex.Models.FileAttachmentModel> refListFile)
        {
            this.groupTitle = groupTitle;
            ListFiles = refListFile;
            // Binding to itself lets the XAML bind directly to groupTitle, fileNumber and
            // isOpened.
            this.BindingContext = this;

            InitializeComponent();

            foreach (CyvoBex.Models.FileAttachmentModel file in ListFiles)
                file.FileChangedEvent += UpdateFileNumber;
            // Sets the initial count, since no change event has fired yet.
            UpdateFileNumber(null, null);
        }

        //Get layout of inputAttachment
        public StackLayout GetStackViewFile()
        {
            return stackFile;
        }

        public void onResume()
        {
            if (stackFile.Children != null || stackFile.Children.Count >= 0)
            {
                foreach (View item in stackFile.Children)
                {
                    if (item is InputFileAttachmentLayout)
                    {
                        InputFileAttachmentLayout file = item as InputFileAttachmentLayout;
                        // Only attachment rows receive the resume notification; other children are
                        // skipped.
                        file.onResume();
                    }
                }
            }
        }

        void btnDisplayClicked(object sender, EventArgs e)
        {

            btnDisplay.IsEnabled = false;
            this.isOpened = !this.isOpened;
            // Rows are created once, on the first open; with 3 files, row 0 gets a top margin of
            // 10 and row 2 is marked as the last item.
            if (stackFile.Children == null || stackFile.Children.Count == 0)
            {
                int count = ListFiles.Count;
                for (int i = 0; i <= count - 1; i++)
                {
                    InputFileAttachmentLayout layout = new InputFileAttachmentLayout(ListFiles[i]);

                    Thickness thick = layout.Margin;
                    if (i == 0)
                        thick.Top = 10;

                    if (i == count - 1)
                        layout.isLastItem = true;

                    layout.Margin = thick;
                    stackFile.Children.Add(layout);
                }
            }
            stackFile.IsVisible = this.isOpened;
            btnDisplay.IsEnabled = true;
        }

        public bool CheckItemRequired()
        {
            // A missing or empty list has nothing required, so it passes.
            if (ListFiles == null || ListFiles.Count == 0)
                return true;

            foreach (CyvoBex.Models.FileAttachmentModel file in ListFiles)
            {
                // A required, editable file with no local path passes only when it has a server
                // path and is downloading; otherwise the whole check fails at once.
                if (file.isRequired && file.isEnableEditFile && string.IsNullOrEmpty(file.filePath))
                {
                    if (string.IsNullOrEmpty(file.filePathServer) || !file.IsDownloading)
                        return false;
                }
            }
            return true;
        }

        void UpdateFileNumber(object sender, EventArgs e)
        {
            int count = 0;
            foreach (CyvoBex.Models.FileAttachmentModel model in ListFiles)
            {
                // Of three files, one with a local path, one downloading and one with neither, the
                // count is 2.
                if (!String.IsNullOrEmpty(model.filePath) || model.IsDownloading)
                    count++;
            }
            fileNumber = count;
        }
    }
}

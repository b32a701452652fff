using System;

namespace CyvoBex.Models
{
    /// <summary>
    /// A document of the top page's document list (topInfo's documentList): its date, name and the
    /// URL of its PDF, which the user may open when the account allows PDF downloads.
    /// </summary>
    public class Document : ModelBase
    {
        public DateTime? DocumentDate { get; set; }
        public string DocumentName { get; set; }
        public string DocumentUrl { get; set; }

        /// <summary>The PDF button shows when the user's account allows PDFs (userStatus pdfFlg).</summary>
        public bool PdfFlg
        {
            get { return GlobalData.PDFFlag; }
        }
    }
}

namespace CyvoBex.Models
{
    /// <summary>
    /// One PDF link of the A3 trouble shooting (constructionDetail's pdfList): the pavement trouble it
    /// belongs to (ChoiceId, the PavementTrouble's ChoiceId), its name and the PDF's address.
    /// </summary>
    public class A3TroubleShoot
    {
        public string ChoiceId { get; set; }
        public string TroubleName { get; set; }
        public string PdfLink { get; set; }
    }
}

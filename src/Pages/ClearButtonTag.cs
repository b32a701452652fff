namespace CyvoBex.Pages
{
    /// <summary>
    /// The Tag of AnketoInputPage's clear buttons (AnketoInputPage.xaml): which header field btnClearClicked empties.
    /// </summary>
    public enum ClearButtonTag
    {
        CompanyName = 1,
        AnswerUser = 2,
        Position = 3,
        Date = 4,
        PositionOther = 5,
        InputHourmeter = 6
    }
}

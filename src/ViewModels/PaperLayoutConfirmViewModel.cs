/*
 * Carries four paper layout numbers for a confirmation view: characters per line, lines per page,
 * binding margin and top margin. They are stored as given and cannot change after construction.
 */
namespace BraillePrinterApp.ViewModels
{
    public class PaperLayoutConfirmViewModel
    {
        public int CharPerLine { get; }
        public int LinePerPage { get; }
        public int BindingMargin { get; }
        public int TopMargin { get; }

        public PaperLayoutConfirmViewModel(
            int charPerLine,
            int linePerPage,
            int bindingMargin,
            int topMargin)
        {
            CharPerLine = charPerLine;
            LinePerPage = linePerPage;
            BindingMargin = bindingMargin;
            TopMargin = topMargin;
        }
    }
}

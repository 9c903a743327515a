/*
 * Carries an error message text, set once at construction and read-only afterwards.
 */
namespace BraillePrinterApp.ViewModels
{
    public class ErrorMessageViewModel
    {
        public string Message { get; }

        public ErrorMessageViewModel(string message)
        {
            Message = message;
        }
    }
}

/*
 * Carries a success message text, fixed at construction and read-only afterwards.
 */
namespace BraillePrinterApp.ViewModels
{
    public class SuccessMessageViewModel
    {
        public string Message { get; }

        public SuccessMessageViewModel(string message)
        {
            Message = message;
        }
    }
}

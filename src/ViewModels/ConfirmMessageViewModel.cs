/*
 * Holds the message and title for a confirmation dialog, both fixed at construction.
 */
namespace BraillePrinterApp.ViewModels
{
    public class ConfirmMessageViewModel
    {
        public string Message { get; }
        public string Title { get; }

        public ConfirmMessageViewModel(string message, string title)
        {
            Message = message;
            Title = title;
        }
    }
}

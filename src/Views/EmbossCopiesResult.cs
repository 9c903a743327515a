/*
 * Carries an optional start and end page plus a copy count.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace BraillePrinterApp.Views;

public class EmbossCopiesResult
{
    public int? StartPage { get; set; }
    public int? EndPage { get; set; }
    public int NumberOfCopies { get; set; }
}

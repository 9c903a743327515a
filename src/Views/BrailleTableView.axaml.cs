/*
 * Avalonia window code-behind that loads its XAML layout and binds it to a view model.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using BraillePrinterApp.ViewModels;

namespace BraillePrinterApp.Views;

public partial class BrailleTableView : Window
{
    public BrailleTableView()
    {
        InitializeComponent();
        // Each window instance creates its own view model, so no state is shared.
        DataContext = new BrailleTableViewModel();
    }
}

/*
 * Shows a language picker bound to a view model built from the shared settings, and on OK closes,
 * handing that view model back as the dialog result.
 */
using Avalonia.Controls;
using BraillePrinterApp.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp.Views;

public partial class LanguageSelectionWindow : Window
{
  public LanguageSelectionWindow()
      : this(App.Services.GetRequiredService<SettingsViewModel>())
  {
  }

  public LanguageSelectionWindow(SettingsViewModel appSettings)
  {
    InitializeComponent();

    DataContext = new LanguageSelectionViewModel(appSettings);
  }

  private void OnOkClicked(object sender, Avalonia.Interactivity.RoutedEventArgs e)
  {
    if (DataContext is not LanguageSelectionViewModel vm)
      return;

    // The view model becomes the result of an awaited ShowDialog call.
    Close(vm);
  }
}

using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using BraillePrinterApp.Services.Locale;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.Views;

namespace BraillePrinterApp.Tests;

public class ScreenTests
{
    private static readonly List<Window> Opened = [];

    static ScreenTests()
    {
        Window.WindowOpenedEvent.AddClassHandler<Window>((window, _) => Opened.Add(window));
    }

    /// <summary>
    /// The main window as the program shows it, in the given interface language.
    /// </summary>
    internal static MainWindow OpenMainWindow(string language = "English")
    {
        LocalizedStrings.SetCulture(language);
        var window = new MainWindow();
        window.Show();
        return window;
    }

    internal static MenuItem MenuEntry(Control window, string key) =>
        window.GetLogicalDescendants().OfType<MenuItem>().First(m => Equals(m.Header, LocalizedStrings.Get(key)));

    /// <summary>
    /// Clicks the entry and gives back the window it opened.
    /// </summary>
    internal static async Task<T> Click<T>(Control window, string key) where T : Window
    {
        Opened.Clear();
        MenuEntry(window, key).RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        await TestApp.WaitFor(() => Opened.OfType<T>().Any());
        return Opened.OfType<T>().Last();
    }

    [AvaloniaTheory]
    [InlineData("English", "File", "Settings")]
    [InlineData("Arabic", "ملف", "الإعدادات")]
    public void MainWindowShowsItsMenuInTheChosenLanguage(string language, string file, string settings)
    {
        var window = OpenMainWindow(language);
        var headers = window.FindControl<Menu>("MainMenu")!.Items.OfType<MenuItem>().Select(m => m.Header).ToList();

        Assert.Equal(file, headers[0]);
        Assert.Contains(settings, headers);
        window.Hide();
    }

    [AvaloniaTheory]
    [InlineData("Text", typeof(TextToBrailleWindow))]
    [InlineData("Braille", typeof(BrailleToTextWindow))]
    public async Task NewFileOpensTheEditorOfTheChosenType(string type, Type editor)
    {
        var window = OpenMainWindow();
        var dialog = await Click<LanguageSelectionWindow>(window, "NewFile");
        ((LanguageSelectionViewModel)dialog.DataContext!).SelectedType = type;
        dialog.GetLogicalDescendants().OfType<Button>().First(b => Equals(b.Content, LocalizedStrings.Get("OkButton")))
            .RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

        await TestApp.WaitFor(() => Opened.Any(editor.IsInstanceOfType));
        Opened.Last().Close();
        window.Hide();
    }

    [AvaloniaFact]
    public async Task EveryDialogOfTheMainMenusOpensAndCloses()
    {
        var window = OpenMainWindow();
        foreach (var key in new[] { "BrailleOutput", "ViewTables", "EmbosserSetup", "Fonts", "ApplicationLanguage", "About", "AbbreviationsGuide", "UserGuide" })
        {
            var dialog = await Click<Window>(window, key);
            Assert.Same(window, dialog.Owner);
            dialog.Close();
            Assert.False(dialog.IsVisible);
        }
        window.Hide();
    }
}

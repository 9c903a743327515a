using Avalonia.Controls;
using Avalonia.Dialogs.Internal;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using BraillePrinterApp.Services.Locale;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.Views;

namespace BraillePrinterApp.Tests;

public class ScreenTests
{
    internal static readonly List<Window> Opened = [];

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

    /// <summary>
    /// The menu or toolbar entry whose caption is the key's text.
    /// </summary>
    internal static MenuItem MenuEntry(Control window, string key) => MenuEntries(window, key).First();

    /// <summary>
    /// The menu and toolbar entries that read the key's text, menu entries first.
    /// </summary>
    internal static IEnumerable<MenuItem> MenuEntries(Control window, string key) =>
        window.GetLogicalDescendants().OfType<MenuItem>().Where(m => (m.Header is Panel toolbarCaption
            ? toolbarCaption.Children.OfType<TextBlock>().LastOrDefault()?.Text : m.Header) as string == LocalizedStrings.Get(key));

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

    /// <summary>
    /// Presses the shortcut as a user does on the keyboard.
    /// </summary>
    internal static void Press(Window window, KeyGesture gesture) =>
        window.KeyPressQwerty(Enum.Parse<PhysicalKey>(gesture.Key.ToString()), (RawInputModifiers)gesture.KeyModifiers);

    internal static void ClickButton(Window window, string key) =>
        window.GetLogicalDescendants().OfType<Button>().First(b => Equals(b.Content, LocalizedStrings.Get(key)))
            .RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

    /// <summary>
    /// Answers the file picker the program has opened with the file, as a user types its path.
    /// </summary>
    internal static async Task Pick(string file)
    {
        await TestApp.WaitFor(() => Opened.Any(w => w.DataContext is ManagedFileChooserViewModel));
        var picker = (ManagedFileChooserViewModel)Opened.Last(w => w.DataContext is ManagedFileChooserViewModel).DataContext!;
        picker.Location = picker.FileName = file;
        if (File.Exists(file))
            picker.EnterPressed();
        else
            picker.Ok();
    }

    /// <summary>
    /// Clicks the dialog's button and gives back the window that the click opened.
    /// </summary>
    internal static async Task<T> ClickButtonAndWait<T>(Window dialog, string key) where T : Window
    {
        Opened.Clear();
        ClickButton(dialog, key);
        await TestApp.WaitFor(() => Opened.OfType<T>().Any());
        return Opened.OfType<T>().Last();
    }

    /// <summary>
    /// Opens an editor as a user does: File > New File, the document's language and type, OK.
    /// </summary>
    internal static async Task<T> OpenEditor<T>(string language, string type) where T : Window
    {
        var dialog = await Click<LanguageSelectionWindow>(OpenMainWindow(), "NewFile");
        var choice = (LanguageSelectionViewModel)dialog.DataContext!;
        choice.SelectedLanguage = language;
        choice.SelectedType = type;
        return await ClickButtonAndWait<T>(dialog, "OkButton");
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
        var window = await OpenEditor<Window>("English", type);

        Assert.IsType(editor, window);
        window.Close();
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

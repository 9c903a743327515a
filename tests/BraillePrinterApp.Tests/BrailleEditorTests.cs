/*
 * Drives the braille-to-text editor in a headless Avalonia window the way a user would: six-key
 * chord typing, find and replace, saving and exporting BRF and text, print preview and the menu
 * dialogs. Each test opens the editor through ScreenTests in English with the Braille type. It
 * then works through key events, menu clicks and file picks, and checks the braille pane directly.
 * The text pane translates later, so the tests wait for it with TestApp.WaitFor.
 */
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using AvaloniaEdit;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services.Locale;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.Views;

namespace BraillePrinterApp.Tests;

public class BrailleEditorTests
{
    private static Task<BrailleToTextWindow> OpenBrailleEditor() => ScreenTests.OpenEditor<BrailleToTextWindow>("English", "Braille");

    /// <summary>
    /// The null-forgiving operator means a wrong pane name fails later as a null dereference, not
    /// as an assertion.
    /// </summary>
    private static TextEditor Pane(Window window, string name) => window.FindControl<TextEditor>(name)!;

    /// <summary>
    /// A held key's auto-repeat: one more key-down, which the editor must take as handled.
    /// </summary>
    internal static void Repeat(TextEditor editor, Key key)
    {
        // Raised straight on the text area rather than through the window's key press, so only a
        // key-down arrives, as with a repeat. Handled must be true, showing the editor consumed
        // it.
        var repeat = new KeyEventArgs { RoutedEvent = InputElement.KeyDownEvent, Key = key };
        editor.TextArea.RaiseEvent(repeat);
        Assert.True(repeat.Handled);
    }

    /// <summary>
    /// Presses the keys together and releases them, as a brailler's chord.
    /// </summary>
    internal static void Chord(Window window, params PhysicalKey[] keys)
    {
        // Every key goes down before any comes up, so the editor sees them all held at once.
        foreach (var key in keys)
            window.KeyPressQwerty(key, RawInputModifiers.None);
        foreach (var key in keys)
            window.KeyReleaseQwerty(key, RawInputModifiers.None);
    }

    [AvaloniaFact]
    public async Task SixKeyChordsSpaceBackspaceAndEnterTypeBrailleAndTheTextPaneTranslatesIt()
    {
        var window = await OpenBrailleEditor();
        var braille = Pane(window, "BrailleOutputTextBlock");
        var vm = (BrailleToTextViewModel)window.DataContext!;
        // Key events reach the braille pane only while its text area has focus.
        braille.TextArea.Focus();

        // The editor's own line break reaches the document before any chord is typed.
        Chord(window, PhysicalKey.Enter);
        Assert.Equal(Environment.NewLine, vm.BrailleInput);
        // Backspace takes that line break away, so the chords below start on an empty document.
        Chord(window, PhysicalKey.Backspace);

        // Dot 1 is held, with its auto-repeat, while dot 2 is typed.
        window.KeyPressQwerty(PhysicalKey.F, RawInputModifiers.None);
        Repeat(braille, Key.F);
        Chord(window, PhysicalKey.D);
        window.KeyReleaseQwerty(PhysicalKey.F, RawInputModifiers.None);
        // D went down and up while F stayed held, yet one cell holds both dots. ⠃ is dots 1 and 2,
        // so the cell was written only after the last key of the chord was released.
        Assert.Equal("⠃", braille.Text);
        Chord(window, PhysicalKey.F);
        Chord(window, PhysicalKey.Space);
        Chord(window, PhysicalKey.F, PhysicalKey.J, PhysicalKey.L);
        // Removes the cell typed by the F J L chord, so that cell never shows in the final text.
        Chord(window, PhysicalKey.Backspace);
        Chord(window, PhysicalKey.Enter);
        Chord(window, PhysicalKey.F, PhysicalKey.J);
        Chord(window, PhysicalKey.D, PhysicalKey.S, PhysicalKey.J, PhysicalKey.K);

        // F is dot 1, D dot 2 and J dot 4, while S and K give dots 3 and 5. The chords spell ⠃⠁, a
        // space, a line break, then ⠉ (dots 1 and 4) and ⠞ (dots 2, 3, 4 and 5).
        Assert.Equal("⠃⠁ " + Environment.NewLine + "⠉⠞", braille.Text);
        // The text pane is compared with a bare \n whatever Environment.NewLine is, and shows ⠃⠁
        // as "ba" and ⠉⠞ as "ct".
        await TestApp.WaitFor(() => Pane(window, "TextOutputTextBlock").Text == "ba \nct");
        window.Close();
    }

    [AvaloniaFact]
    public async Task FindHighlightsEachMatchInTurnAndReplaceAllReplacesEveryMatch()
    {
        var window = await OpenBrailleEditor();
        var braille = Pane(window, "BrailleOutputTextBlock");
        var vm = (BrailleToTextViewModel)window.DataContext!;
        vm.BrailleInput = "⠃⠁ ⠙⠁ ⠓⠁";

        var find = await ScreenTests.Click<BrailleFindWindow>(window, "Find");
        find.FindControl<TextBox>("SearchTextBox")!.Focus();
        // Typing the F chord into the search box makes ⠁ the search text.
        Chord(find, PhysicalKey.F);
        var highlighted = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            // The last search runs in a text shortened to end before the last match.
            if (i == 3)
                vm.BrailleInput = "⠃⠁";
            ScreenTests.ClickButton(find, "FindNext");
            // Exactly one highlighter after every click: finding the next match replaces the
            // earlier highlight instead of adding another.
            Assert.Single(braille.TextArea.TextView.LineTransformers.OfType<SearchResultHighlighter>());
            highlighted.Add(braille.CaretOffset);
        }
        // ⠁ sits at offsets 1, 4 and 7 of ⠃⠁ ⠙⠁ ⠓⠁. The fourth click, on the shortened ⠃⠁, lands
        // on offset 1, the only match left.
        Assert.Equal(new[] { 1, 4, 7, 1 }, highlighted);
        find.Close();
        // Puts back the full text, which the find loop shortened.
        vm.BrailleInput = "⠃⠁ ⠙⠁ ⠓⠁";

        var replace = await ScreenTests.Click<BrailleReplaceWindow>(window, "Replace");
        replace.FindControl<TextBox>("SearchTextBox")!.Focus();
        Chord(replace, PhysicalKey.F);
        replace.FindControl<TextBox>("ReplaceTextBox")!.Focus();
        Chord(replace, PhysicalKey.D, PhysicalKey.J);
        ScreenTests.ClickButton(replace, "ReplaceAll");

        // The D J chord is ⠊ (dots 2 and 4), so every ⠁ becomes ⠊ and the text pane then reads "bi
        // di hi".
        Assert.Equal("⠃⠊ ⠙⠊ ⠓⠊", braille.Text);
        await TestApp.WaitFor(() => Pane(window, "TextOutputTextBlock").Text == "bi di hi");
        replace.Close();
        window.Close();
    }

    [AvaloniaFact]
    public async Task SaveBrfAndExportWriteAsciiPagesSaveAsTextWritesTheTextAndTheBrfOpensAgain()
    {
        var window = await OpenBrailleEditor();
        var lines = Enumerable.Range(0, 30).Select(i => i % 2 == 0 ? "⠃⠁ ⠙⠁" : "⠓⠁").ToList();
        ((BrailleToTextViewModel)window.DataContext!).BrailleInput = string.Join("\n", lines);
        var folder = Directory.CreateTempSubdirectory().FullName;

        foreach (var (entry, name) in new[] { ("SaveBrf", "saved.brf"), ("ExportAsBrf", "exported.brf") })
        {
            // Cleared on each pass, so the Single below finds just this pass's success message.
            ScreenTests.Opened.Clear();
            ScreenTests.MenuEntry(window, entry).RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            await ScreenTests.Pick(Path.Combine(folder, name));
            await TestApp.WaitFor(() => ScreenTests.Opened.OfType<SuccessMessage>().Any());
            ScreenTests.Opened.OfType<SuccessMessage>().Single().Close();
            var pages = File.ReadAllText(Path.Combine(folder, name)).Split('\f');
            // The first page takes 28 of the 30 lines and the second gets the last 2, with a form
            // feed between them. The BRF holds the upper-case ASCII form of the cells: ⠃⠁ ⠙⠁ is
            // written as "BA DA".
            Assert.Equal(2, pages.Length);
            Assert.Equal(Enumerable.Range(0, 28).Select(i => i % 2 == 0 ? "BA DA" : "HA"), pages[0].Split('\n'));
            Assert.Equal("BA DA\nHA", pages[1]);
        }

        // The saved text file is compared with the text pane, so the pane must finish translating
        // before SaveAsTxt runs.
        await TestApp.WaitFor(() => Pane(window, "TextOutputTextBlock").Text.StartsWith("ba da\nha"));
        ScreenTests.Opened.Clear();
        // Saved through the shortcut that the toolbar's save entry shows.
        var shown = ScreenTests.MenuEntries(window, "SaveAsTxt").Last().InputGesture!;
        // The gesture is pressed rather than the entry clicked, so the shortcut that is shown must
        // also be bound.
        ScreenTests.Press(window, shown);
        await ScreenTests.Pick(Path.Combine(folder, "saved.txt"));
        await TestApp.WaitFor(() => File.Exists(Path.Combine(folder, "saved.txt")));
        Assert.Equal(Pane(window, "TextOutputTextBlock").Text, File.ReadAllText(Path.Combine(folder, "saved.txt")));
        window.Close();

        var main = ScreenTests.OpenMainWindow();
        ScreenTests.Opened.Clear();
        ScreenTests.MenuEntry(main, "OpenFile").RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        await ScreenTests.Pick(Path.Combine(folder, "saved.brf"));
        await TestApp.WaitFor(() => ScreenTests.Opened.OfType<OpenFileSetupWindow>().Any());
        var setup = ScreenTests.Opened.OfType<OpenFileSetupWindow>().Single();
        var opened = await ScreenTests.ClickButtonAndWait<BrailleToTextWindow>(setup, "OkButton");
        // Reopened, the two-page BRF gives back the 30 original lines, with no form feed left
        // between the 28th and the 29th.
        Assert.Equal(lines, Pane(opened, "BrailleOutputTextBlock").Text.Split('\n'));
        // The title is the localized editor name, " - ", and the file name without its extension.
        Assert.Equal(LocalizedStrings.Get("BrailleToText") + " - saved", opened.Title);
        opened.Close();
        main.Hide();
    }

    [AvaloniaFact]
    public async Task PreviewShowsThePagesAtTheProfileLayoutWithHeaderFooterAndPageNumbers()
    {
        var window = await OpenBrailleEditor();
        var vm = (BrailleToTextViewModel)window.DataContext!;
        vm.BrailleInput = "⠁⠃ ⠉⠙ ⠑⠋ ⠛⠓ ⠊⠚\n⠅⠇";
        vm.PageNumberingViewModel.TempLocation = "Bottom";
        vm.PageNumberingViewModel.ApplyChanges();

        var preview = await ScreenTests.Click<PreviewBrailleToText>(window, "PreviewPrint");
        var page = preview.FindControl<TextBlock>("BrailleOutputTextBlock")!;
        // The last line of the page is the number ⠼⠁, right-aligned in 40 cells.
        Assert.Equal("⠼⠁".PadLeft(40), page.Text!.Split('\n').Last());
        Assert.Equal("SimBraille", page.FontFamily.FamilyNames.PrimaryFamilyName);

        vm.HeaderViewModel.BrailleHeaderOutput = "⠓⠑⠁⠙";
        vm.FooterViewModel.BrailleFooterOutput = "⠋⠕⠕⠞";
        vm.PageNumberingViewModel.TempLocation = "Top";
        vm.PageNumberingViewModel.ApplyChanges();
        vm.SelectedEmbosserProfile = new EmbosserProfile
        {
            SelectedProfilePaperLayout = new ProfilePaperLayout { CharsPerLine = 12, LinesPerPage = 5 }
        };
        try
        {
            // Each 5-line page of 12 cells has the number right-aligned on top (10 spaces, then
            // ⠼⠁) and the header and footer centred (4 spaces before their 4 cells). Two body
            // lines sit between them. "⠁⠃ ⠉⠙ ⠑⠋ ⠛⠓" fills 11 cells, so ⠊⠚ wraps, and page two pads
            // its one body line with an empty one. A line of 60 box-drawing characters separates
            // the pages.
            Assert.Equal("          ⠼⠁\n    ⠓⠑⠁⠙\n⠁⠃ ⠉⠙ ⠑⠋ ⠛⠓\n⠊⠚\n    ⠋⠕⠕⠞\n" + new string('─', 60)
                + "\n          ⠼⠃\n    ⠓⠑⠁⠙\n⠅⠇\n\n    ⠋⠕⠕⠞", page.Text);
        }
        finally
        {
            // Puts back bottom numbering and an empty header, footer and profile whether or not
            // the assertion passed.
            vm.SelectedEmbosserProfile = null;
            vm.HeaderViewModel.BrailleHeaderOutput = vm.FooterViewModel.BrailleFooterOutput = null!;
            vm.PageNumberingViewModel.TempLocation = "Bottom";
            vm.PageNumberingViewModel.ApplyChanges();
        }
        preview.Close();
        window.Close();
    }

    [AvaloniaFact]
    public async Task EveryDialogOfTheEditorMenusOpensAndCloses()
    {
        var window = await OpenBrailleEditor();
        ((BrailleToTextViewModel)window.DataContext!).BrailleInput = "⠁";
        foreach (var key in new[] { "NewFile", "PreviewPrint", "BrailleOutput", "PageNumbering", "Header", "Footer", "ViewTables",
                     "EmbosserSetup", "Fonts", "ApplicationLanguage", "About", "AbbreviationsGuide", "UserGuide" })
        {
            var dialog = await ScreenTests.Click<Window>(window, key);
            // Each dialog must be owned by the editor window that opened it.
            Assert.Same(window, dialog.Owner);
            dialog.Close();
        }
        ScreenTests.MenuEntry(window, "Close").RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        // The Close entry leaves the editor window no longer visible.
        Assert.False(window.IsVisible);
    }
}

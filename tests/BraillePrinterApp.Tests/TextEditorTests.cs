/*
 * Drives the text-to-braille editor through its real window on the headless platform. Each test
 * opens the editor through ScreenTests.OpenEditor, acts on its controls or menu entries as a user
 * does, and then uses TestApp.WaitFor, because the braille pane and the view model update after
 * the input. Several tests go through the file picker, which ScreenTests.Pick answers by typing a
 * path.
 */
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using AvaloniaEdit;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using BraillePrinterApp.Services;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.Views;

namespace BraillePrinterApp.Tests;

public class TextEditorTests
{
    /// <summary>
    /// Gives back the window, its view model, the editor the user types in and the braille pane,
    /// each found by its name in the window.
    /// </summary>
    private static async Task<(TextToBrailleWindow Window, TextToBrailleWindowViewModel Vm, TextEditor Input, TextBlock Braille)> OpenTextEditor(string language = "English")
    {
        var window = await ScreenTests.OpenEditor<TextToBrailleWindow>(language, "Text");
        return (window, (TextToBrailleWindowViewModel)window.DataContext!,
            window.FindControl<TextEditor>("InputEditor")!, window.FindControl<TextBlock>("BrailleOutputTextBlock")!);
    }

    [AvaloniaFact]
    public async Task TypedTextShowsAsBrailleLaidOutInPages()
    {
        var (window, vm, input, braille) = await OpenTextEditor();

        // Inserting into the document acts as typing, and the braille arrives later, so the check
        // waits for the translated first lines.
        input.Document.Insert(0, "Hello world\nthe end");
        await TestApp.WaitFor(() => braille.Text!.StartsWith("⠠⠓⠑⠇⠇⠕ ⠺⠕⠗⠇⠙\n⠞⠓⠑ ⠑⠝⠙"));
        // Two lines of text still fill one whole page of 28 lines, and the last line ends in the
        // page number ⠼⠁, which is the number sign followed by the cell for 1.
        Assert.EndsWith("⠼⠁", braille.Text);
        Assert.Equal(28, braille.Text!.Split('\n').Length);
        Assert.Equal("Line 2 Column 8", window.FindControl<TextBlock>("StatusText")!.Text);
        window.Close();
    }

    [AvaloniaFact]
    public async Task ExportAsBrfWritesAsciiPages()
    {
        var (window, vm, input, _) = await OpenTextEditor();
        // Thirty lines of "abc" overflow one 28-line page, so the export needs a second page.
        input.Document.Insert(0, string.Join("\n", Enumerable.Repeat("abc", 30)));
        // Waits until enough braille has arrived before exporting.
        await TestApp.WaitFor(() => vm.BrailleOutput.Length > 100);

        var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "out.brf");
        // Clicking the entry opens a file picker that Pick answers, and the success message shows
        // once the file is written.
        ScreenTests.MenuEntry(window, "ExportAsBrf").RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        await ScreenTests.Pick(file);
        await TestApp.WaitFor(() => ScreenTests.Opened.OfType<SuccessMessage>().Any());

        // Pages in the BRF file are separated by form feeds, so two parts means exactly one page
        // break.
        var pages = File.ReadAllText(file).Split('\f');
        Assert.Equal(2, pages.Length);
        Assert.Equal(28, pages[0].Split('\n').Length);
        // BRF writes cells as ASCII, so the braille for a, b and c reads back as "ABC".
        Assert.Equal("ABC", pages[1].Split('\n')[0]);
        window.Close();
    }

    [AvaloniaFact]
    public async Task ChangeCaseCyclesLowerTitleUpper()
    {
        var (window, _, input, _) = await OpenTextEditor();
        input.Text = "hello world";
        var seen = new List<string>();
        // Each click moves the text one step along the cycle. All-lowercase text goes to title
        // case first, and it comes back to lowercase after three clicks.
        for (int i = 0; i < 3; i++)
        {
            ScreenTests.MenuEntry(window, "ChangeCase").RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            seen.Add(input.Text);
        }
        Assert.Equal(new[] { "Hello World", "HELLO WORLD", "hello world" }, seen);

        // The shortcut that the entry shows changes the case too, and no other entry shares it.
        var shown = ScreenTests.MenuEntry(window, "ChangeCase").InputGesture!;
        // A gesture shared with another entry could reach that entry instead, so the key press
        // below would not test Change Case alone.
        Assert.NotEqual(ScreenTests.MenuEntry(window, "CheckForUpdates").InputGesture, shown);
        // The text is lowercase again after the three clicks, so one press must give title case.
        ScreenTests.Press(window, shown);
        Assert.Equal("Hello World", input.Text);
        window.Close();
    }

    [AvaloniaFact]
    public async Task ReplaceAllReplacesEveryMatch()
    {
        var (window, vm, input, _) = await OpenTextEditor();
        // Cat is spelled three ways here, and every spelling must become fox, so Replace All
        // ignores case.
        input.Text = "cat Cat cAt dog";
        var dialog = await ScreenTests.Click<TextReplaceWindow>(window, "Replace");
        dialog.FindControl<TextBox>("SearchTextBox")!.Text = "cat";
        dialog.FindControl<TextBox>("ReplaceTextBox")!.Text = "fox";
        ScreenTests.ClickButton(dialog, "ReplaceAll");

        Assert.Equal("fox fox fox dog", input.Text);
        // The view model must follow the editor too, not just the text on screen.
        Assert.Equal("fox fox fox dog", vm.InputText);
        dialog.Close();
        window.Close();
    }

    [AvaloniaFact]
    public async Task GradeAndFontsChangeThePanesAndAreKept()
    {
        var (window, vm, input, braille) = await OpenTextEditor();
        input.Text = "the child";
        // Grade 1 gives one cell per letter.
        await TestApp.WaitFor(() => vm.BrailleOutput == "⠞⠓⠑ ⠉⠓⠊⠇⠙");

        var settings = await ScreenTests.Click<SettingsWindow>(window, "BrailleOutput");
        ((SettingsViewModel)settings.DataContext!).AppSettings.BrailleGradeMode = "Grade2";
        ScreenTests.ClickButton(settings, "SaveSetting");
        // After Grade2 is saved, the same words become contractions: ⠮ for "the" and ⠡ for
        // "child".
        await TestApp.WaitFor(() => vm.BrailleOutput == "⠮ ⠡");

        var fonts = await ScreenTests.Click<TextFontWindow>(window, "Fonts");
        ((SettingsViewModel)fonts.DataContext!).SelectedFontSize = 28;
        ScreenTests.ClickButton(fonts, "SaveButton");
        // The new font size applies to the input editor at once.
        Assert.Equal(28, input.FontSize);

        var saved = SettingsService.Load();
        // Both choices reached the settings file and not just the open window.
        Assert.Equal((2, 28), (saved.Grade, saved.TextFontSize));
        // The grade is set back to Grade1 and applied, so later tests translate in grade 1.
        vm.AppSettingsViewModel.AppSettings.BrailleGradeMode = "Grade1";
        vm.AppSettingsViewModel.ApplyChanges();
        window.Close();
    }

    [AvaloniaTheory]
    [InlineData("letter.txt")]
    [InlineData("letter.docx")]
    public async Task OpenedTextFileShowsItsNameAndSavesAsText(string name)
    {
        // Each run uses its own folder, so the opened file and the saved copy never meet files
        // from another run.
        var folder = Directory.CreateTempSubdirectory().FullName;
        var file = Path.Combine(folder, name);
        // The .docx case builds a one-paragraph Word document with the same words, so both formats
        // must read as "dear friend".
        if (name.EndsWith(".txt"))
            File.WriteAllText(file, "dear friend");
        else
            using (var word = WordprocessingDocument.Create(file, WordprocessingDocumentType.Document))
                word.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text("dear friend")))));
        // Opening from the main window goes through the picker and then a setup window where the
        // document's language is chosen.
        ScreenTests.MenuEntry(ScreenTests.OpenMainWindow(), "OpenFile").RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        await ScreenTests.Pick(file);
        await TestApp.WaitFor(() => ScreenTests.Opened.OfType<OpenFileSetupWindow>().Any());
        var setup = ScreenTests.Opened.OfType<OpenFileSetupWindow>().Single();
        ((OpenFileSetupViewModel)setup.DataContext!).SelectedLanguage = "English";
        var window = await ScreenTests.ClickButtonAndWait<TextToBrailleWindow>(setup, "OkButton");
        var vm = (TextToBrailleWindowViewModel)window.DataContext!;

        // The title carries the file name without its extension.
        Assert.EndsWith("letter", window.Title);
        await TestApp.WaitFor(() => vm.BrailleOutput == "⠙⠑⠁⠗ ⠋⠗⠊⠑⠝⠙");

        // Changing the text makes the saved copy differ from the opened file, so the check below
        // sees this save.
        vm.InputText = "dear friends";
        // The toolbar's save entry shows the shortcut its menu entry registers.
        Assert.Single(ScreenTests.MenuEntries(window, "SaveAsTxt").Select(m => m.InputGesture).Distinct());
        ScreenTests.MenuEntry(window, "SaveAsTxt").RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        await ScreenTests.Pick(Path.Combine(folder, "copy.txt"));
        // The copy must hold exactly the edited text, with nothing added.
        await TestApp.WaitFor(() => File.Exists(Path.Combine(folder, "copy.txt")) && File.ReadAllText(Path.Combine(folder, "copy.txt")) == "dear friends");
        window.Close();
    }

    [AvaloniaFact]
    public async Task EditMenuUndoesRedoesCutsAndPastes()
    {
        var (window, vm, input, _) = await OpenTextEditor();
        input.Text = "one two";
        // This local helper clicks the menu entry whose caption is the key's text.
        void Menu(string key) => ScreenTests.MenuEntry(window, key).RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));

        // Clear empties the view model's text, and Undo and Redo then move through the editor's
        // history.
        Menu("Clear");
        Assert.Equal("", vm.InputText);
        Menu("Undo");
        Assert.Equal("one two", input.Text);
        Menu("Redo");
        Assert.Equal("", input.Text);
        // Undo brings back "one two", so Select All and Cut have text to move to the clipboard.
        // Paste then restores it, and the check waits for that.
        Menu("Undo");
        Menu("SelectAll");
        Menu("Cut");
        Assert.Equal("", input.Text);
        Menu("Paste");
        await TestApp.WaitFor(() => input.Text == "one two");
        window.Close();
    }

    [AvaloniaFact]
    public async Task FindHighlightsEachMatchInTurn()
    {
        var (window, _, input, _) = await OpenTextEditor();
        input.Text = "ab ab ab";
        var find = await ScreenTests.Click<TextFindWindow>(window, "Find");
        find.FindControl<TextBox>("SearchTextBox")!.Text = "ab";

        var carets = new List<int>();
        // Four clicks on three matches at offsets 0, 3 and 6: the fourth click wraps around to 0.
        for (int i = 0; i < 4; i++)
        {
            ScreenTests.ClickButton(find, "FindNext");
            carets.Add(input.CaretOffset);
        }
        Assert.Equal(new[] { 0, 3, 6, 0 }, carets);
        // Repeated searches reuse one highlighter instead of adding one per click.
        Assert.Single(input.TextArea.TextView.LineTransformers.OfType<SearchResultHighlighter>());
        find.Close();
        window.Close();
    }

    [AvaloniaFact]
    public async Task EditBrailleWritesTheEditedBrailleAndItsTranslationBack()
    {
        var (window, vm, input, _) = await OpenTextEditor();
        input.Text = "ab";
        await TestApp.WaitFor(() => vm.BrailleOutput == "⠁⠃");
        // Turns on editing of the braille output before Edit Braille is clicked.
        vm.IsEditBrailleOutputEnabled = true;

        var dialog = await ScreenTests.Click<EditBrailleWindow>(window, "EditBraille");
        var edit = (EditBrailleViewModel)dialog.DataContext!;
        Assert.Equal(40, edit.CharPerLine);
        // The dialog starts from the cells for a, b and c.
        edit.BrailleOutputEdit = "⠁⠃⠉";
        var braille = dialog.FindControl<TextEditor>("BrailleOutputEditBlock")!;
        braille.TextArea.Focus();

        // A chord replaces the selected cell, and a held dot key's auto-repeat types nothing.
        braille.Select(1, 1);
        // F goes down and stays down while its auto-repeat and the S chord arrive. The selected ⠃
        // at offset 1 becomes ⠅, as the final braille shows.
        dialog.KeyPressQwerty(PhysicalKey.F, RawInputModifiers.None);
        BrailleEditorTests.Repeat(braille, Key.F);
        BrailleEditorTests.Chord(dialog, PhysicalKey.S);
        dialog.KeyReleaseQwerty(PhysicalKey.F, RawInputModifiers.None);
        // Cells that arrive together are all typed.
        braille.CaretOffset = 3;
        // Two cells arrive in a single text-input event.
        braille.TextArea.RaiseEvent(new TextInputEventArgs { RoutedEvent = InputElement.TextInputEvent, Text = "⠙⠑" });
        ScreenTests.ClickButton(dialog, "Preview");

        // Preview sends the edited braille back, so the view model gets both the cells ⠁⠅⠉⠙⠑ and
        // their translation "akcde".
        await TestApp.WaitFor(() => vm.InputText == "akcde");
        Assert.Equal("⠁⠅⠉⠙⠑", vm.BrailleOutput);
        window.Close();
    }

    [AvaloniaTheory]
    [InlineData("QuranSearchNoTashkel", "الرحمن", "بسم الله الرحمن الرحيم")]
    [InlineData("QuranSearchTashkel", "الصَّمَدُ", "اللَّهُ الصَّمَدُ")]
    public async Task QuranSearchInsertsTheVerseAtTheCaret(string menu, string search, string verse)
    {
        var (window, vm, input, _) = await OpenTextEditor("Arabic");
        input.Text = "قال: ";
        // Offset 5 is the end of the five characters "قال: ", so the verse must follow right after
        // them.
        input.CaretOffset = 5;
        var dialog = await ScreenTests.Click<Window>(window, menu);
        var quran = (QuranSearchViewModel)dialog.DataContext!;
        quran.SearchText = search;
        // The search runs, the verse is chosen, and Insert puts it at the editor's caret.
        quran.SearchCommand.Execute(null);
        quran.InsertAyaCommand.Execute(verse);
        ScreenTests.ClickButton(dialog, "Insert");

        Assert.Equal("قال: " + verse, input.Text);
        // The editor's text reaches the view model later, hence the wait.
        await TestApp.WaitFor(() => vm.InputText == input.Text);
        dialog.Close();
        window.Close();
    }
}

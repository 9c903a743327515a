using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using AvaloniaEdit;
using BraillePrinterApp.Services;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.Views;

namespace BraillePrinterApp.Tests;

public class TextEditorTests
{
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

        input.Document.Insert(0, "Hello world\nthe end");
        await TestApp.WaitFor(() => braille.Text!.StartsWith("⠠⠓⠑⠇⠇⠕ ⠺⠕⠗⠇⠙\n⠞⠓⠑ ⠑⠝⠙"));
        Assert.EndsWith("⠼⠁", braille.Text);
        Assert.Equal(28, braille.Text!.Split('\n').Length);
        Assert.Equal("Line 2 Column 8", window.FindControl<TextBlock>("StatusText")!.Text);
        window.Close();
    }

    [AvaloniaFact]
    public async Task ExportAsBrfWritesAsciiPages()
    {
        var (window, vm, input, _) = await OpenTextEditor();
        input.Document.Insert(0, string.Join("\n", Enumerable.Repeat("abc", 30)));
        await TestApp.WaitFor(() => vm.BrailleOutput.Length > 100);

        TestStorage.NextFile = Path.Combine(Directory.CreateTempSubdirectory().FullName, "out.brf");
        (await ScreenTests.Click<SuccessMessage>(window, "ExportAsBrf")).Close();

        var pages = File.ReadAllText(TestStorage.NextFile).Split('\f');
        Assert.Equal(2, pages.Length);
        Assert.Equal(28, pages[0].Split('\n').Length);
        Assert.Equal("ABC", pages[1].Split('\n')[0]);
        window.Close();
    }

    [AvaloniaFact]
    public async Task ChangeCaseCyclesLowerTitleUpper()
    {
        var (window, _, input, _) = await OpenTextEditor();
        input.Text = "hello world";
        var seen = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            ScreenTests.MenuEntry(window, "ChangeCase").RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            seen.Add(input.Text);
        }
        Assert.Equal(new[] { "Hello World", "HELLO WORLD", "hello world" }, seen);
        window.Close();
    }

    [AvaloniaFact]
    public async Task ReplaceAllReplacesEveryMatch()
    {
        var (window, vm, input, _) = await OpenTextEditor();
        input.Text = "cat Cat cAt dog";
        var dialog = await ScreenTests.Click<TextReplaceWindow>(window, "Replace");
        dialog.FindControl<TextBox>("SearchTextBox")!.Text = "cat";
        dialog.FindControl<TextBox>("ReplaceTextBox")!.Text = "fox";
        ScreenTests.ClickButton(dialog, "ReplaceAll");

        Assert.Equal("fox fox fox dog", input.Text);
        Assert.Equal("fox fox fox dog", vm.InputText);
        dialog.Close();
        window.Close();
    }
}

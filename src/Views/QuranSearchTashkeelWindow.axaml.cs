/*
 * Window bound to a QuranSearchViewModel that runs its search on Enter and inserts its
 * EditorContent into an optional text editor at that editor's caret. The shorter constructors get
 * the view model from App.Services and chain to the full constructor, which sets DataContext.
 * Escape or the close button closes the window.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using AvaloniaEdit;
using Microsoft.Extensions.DependencyInjection;
using BraillePrinterApp.ViewModels;

namespace BraillePrinterApp.Views;

public partial class QuranSearchTashkeelWindow : Window
{
    private readonly QuranSearchViewModel _viewModel;
    /// <summary>
    /// When null, the insert button does nothing.
    /// </summary>
    private readonly TextEditor? _inputEditor;

    public QuranSearchTashkeelWindow() : this(null) { }

    /// <summary>
    /// GetRequiredService throws if the view model is not registered.
    /// </summary>
    public QuranSearchTashkeelWindow(TextEditor? inputEditor = null)
        : this(App.Services.GetRequiredService<QuranSearchViewModel>(), inputEditor)
    {
    }

    public QuranSearchTashkeelWindow(QuranSearchViewModel viewModel, TextEditor? inputEditor)
    {
        InitializeComponent();
        _viewModel = viewModel;
        // Set DataContext to the ViewModel so that XAML bindings can access the ViewModel
        DataContext = _viewModel;
        _inputEditor = inputEditor;
    }

    private void OnSearchTextBoxKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter && _viewModel is not null && _viewModel.SearchCommand is not null)
        {
            _viewModel.SearchCommand.Execute(null);
        }
    }

    private void OnInsertButtonClick(object? sender, RoutedEventArgs e)
    {
        if (_inputEditor != null)
        {
            // Insert modified text at current caret position
            var contentToInsert = _viewModel.EditorContent ?? string.Empty;
            var caretOffset = _inputEditor.CaretOffset;
            var currentText = _inputEditor.Text ?? string.Empty;
            
            // Insert content at caret position
            _inputEditor.Text = currentText.Insert(caretOffset, contentToInsert);
            // Setting Text replaces the whole document, so the caret is restored just past the
            // insert: caret 5 plus 3 inserted characters gives 8.
            _inputEditor.CaretOffset = caretOffset + contentToInsert.Length;
        }
    }

    private void OnCloseButtonClick(object? sender, RoutedEventArgs e)
    {
        // Close the dialog
        Close();
    }

    private void OnWindowKeyDown(object? sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            // Close the dialog on Escape key
            Close();
            // Marks the key as handled so later handlers skip it.
            e.Handled = true;
        }
    }
}

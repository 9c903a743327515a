/*
 * A search dialog bound to a view model that runs its search command on Enter and can insert the
 * view model's result text into a caller-supplied editor at the caret; Escape or the close button
 * dismisses it.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Microsoft.Extensions.DependencyInjection;
using BraillePrinterApp.ViewModels;
using AvaloniaEdit;

namespace BraillePrinterApp.Views
{
    public partial class QuranSearchWindow : Window
    {
        private readonly QuranSearchViewModel _viewModel;
        private readonly TextEditor _inputEditor;

        /// <summary>
        /// Resolves the view model from the app's service container, so that container must be
        /// built before this window is created.
        /// </summary>
        public QuranSearchWindow(TextEditor inputEditor = null)
            : this(App.Services.GetRequiredService<QuranSearchViewModel>(), inputEditor)
        {
        }

        public QuranSearchWindow(QuranSearchViewModel viewModel, TextEditor inputEditor)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = _viewModel;
            _inputEditor = inputEditor;
        }

        /// <summary>
        /// Handles Enter key press in the search text box.
        /// </summary>
        private void OnSearchTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                _viewModel.SearchCommand.Execute(null);
            }
        }

        /// <summary>
        /// Does nothing without an editor; otherwise inserts the content at the caret and moves the
        /// caret past it, e.g. caret 5 plus 3 characters ends at 8.
        /// </summary>
        private void OnInsertButtonClick(object sender, RoutedEventArgs e)
        {
            if (_inputEditor != null)
            {
                var text = _viewModel.EditorContent ?? string.Empty;
                var caretIndex = _inputEditor.CaretOffset;
                var currentText = _inputEditor.Text ?? string.Empty;
                _inputEditor.Text = currentText.Insert(caretIndex, text);
                _inputEditor.CaretOffset = caretIndex + text.Length;
            }
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void OnWindowKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                // Marks Escape handled so it does not route further.
                e.Handled = true;
            }
        }
    }
}

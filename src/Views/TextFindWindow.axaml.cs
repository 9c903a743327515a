/*
 * Searches the text of the AvaloniaEdit editor passed to the constructor and highlights one match
 * at a time. Each Find Next click searches onward from the end of the last match, wrapping to the
 * start when nothing follows. It moves the caret to the match and scrolls there. The highlight is
 * a line transformer, which is removed on cancel or close.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using AvaloniaEdit;
using AvaloniaEdit.Editing;
using AvaloniaEdit.Rendering;
using BraillePrinterApp.ViewModels;
using System;

namespace BraillePrinterApp.Views
{
    public partial class TextFindWindow : Window
    {
        /// <summary>
        /// Remembers the previous query so that a change of text or case setting restarts the
        /// search from offset zero.
        /// </summary>
        private string? _lastSearchText;
        private bool _lastMatchCase;
        /// <summary>
        /// Offset just past the last match, where the next search starts.
        /// </summary>
        private int _currentIndex = 0;

        private readonly TextEditor _editor;

        public TextFindWindow() { InitializeComponent(); }

        public TextFindWindow(TextEditor editor, SettingsViewModel appSettings)
        {
            InitializeComponent();
            DataContext = new SearchReplaceViewModel(appSettings);
            _editor = editor;
            Closing += OnClosing;
        }

        private void OnFindNextClicked(object? sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(SearchTextBox.Text))
                return;

            string searchText = SearchTextBox.Text!;
            bool matchCase = MatchCaseCheckBox.IsChecked ?? false;

            if (_lastSearchText != searchText || _lastMatchCase != matchCase)
            {
                _lastSearchText = searchText;
                _lastMatchCase = matchCase;
                _currentIndex = 0;
            }
            FindNextOccurrence(searchText, matchCase);
        }

        private void OnCancelClicked(object? sender, RoutedEventArgs e)
        {
            _editor.TextArea.TextView.LineTransformers.Clear();
            Close();
        }

        /// <summary>
        /// Clears the highlight however the window closes, not only through Cancel.
        /// </summary>
        private void OnClosing(object? sender, WindowClosingEventArgs e)
        {
            _editor.TextArea.TextView.LineTransformers.Clear();
        }

        private void FindNextOccurrence(string searchText, bool matchCase)
        {
            string text = _editor.Text ?? "";
            var comparison = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

            // Removes the previous highlight so only one match shows at a time.
            _editor.TextArea.TextView.LineTransformers.Clear();

            // The clamp keeps the start within bounds if the text has shrunk, because IndexOf
            // throws when the start exceeds the length.
            int startIndex = Math.Min(_currentIndex, text.Length);
            int index = text.IndexOf(searchText, startIndex, comparison);
            if (index == -1)
            {
                // Wraps to the top. If there is still no match, the highlight stays cleared and
                // the offset is unchanged.
                index = text.IndexOf(searchText, 0, comparison);
                if (index == -1)
                {
                    return;
                }
            }

            _editor.TextArea.TextView.LineTransformers.Add(new SearchResultHighlighter(index, searchText.Length));
            _editor.TextArea.Caret.Offset = index;
            _editor.TextArea.Caret.BringCaretToView();

            var line = _editor.Document.GetLineByOffset(index);
            _editor.ScrollTo(line.LineNumber, 0);

            // For "abab" and "ab", matches land at 0 and then 2. The third search starts at 4,
            // finds nothing, and wraps to 0.
            _currentIndex = index + searchText.Length;

            // Redraws so the new transformer is applied.
            _editor.TextArea.TextView.InvalidateVisual();
        }
    }
}

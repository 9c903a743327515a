/*
 * Replaces every match of the typed search text in an AvaloniaEdit editor passed in by the caller,
 * using settings that feed the dialog's SearchReplaceViewModel. The replace handler edits a copy
 * of the editor text and writes it back in one assignment.
 */
using System;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using AvaloniaEdit;
using BraillePrinterApp.ViewModels;

namespace BraillePrinterApp.Views
{
    public partial class TextReplaceWindow : Window
    {

        private readonly TextEditor _editor;

        public TextReplaceWindow(TextEditor editor, SettingsViewModel appSettings)
        {
            InitializeComponent();

            DataContext = new SearchReplaceViewModel(appSettings);

            _editor = editor;
        }

        private void OnCancelClicked(object? sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnReplaceClicked(object sender, RoutedEventArgs e)
        {
            // Nothing is replaced when either box is empty, so the replacement cannot be an empty
            // string.
            if (string.IsNullOrEmpty(SearchTextBox?.Text) ||
                string.IsNullOrEmpty(ReplaceTextBox?.Text))
                return;

            string search = SearchTextBox.Text;
            string replace = ReplaceTextBox.Text;

            string source = _editor.Text ?? "";
            // A checkbox that is unchecked or indeterminate gives case-insensitive matching.
            var comparison = MatchCaseCheckBox.IsChecked == true
                ? StringComparison.Ordinal
                : StringComparison.OrdinalIgnoreCase;

            int index = 0;
            int count = 0;

            while ((index = source.IndexOf(search, index, comparison)) >= 0)
            {
                source = source.Remove(index, search.Length).Insert(index, replace);
                count++;
                // Skipping past the inserted text keeps the loop from matching inside the
                // replacement: replacing "a" with "aa" in "a" gives "aa", then the search resumes
                // at 2 and stops.
                index += replace.Length;
            }

            _editor.Text = source;

            // The caret is reset and focus returned only when something changed.
            if (count > 0)
            {
                _editor.CaretOffset = 0;
                _editor.Focus();

            }

            Console.WriteLine($"Replaced {count} occurrence(s) of '{search}' with '{replace}'.");
        }
    }
}

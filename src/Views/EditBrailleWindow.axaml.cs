/*
 * Turns a six-key chord keyboard into Braille input for an AvaloniaEdit editor. F, D, S, J, K and
 * L stand for dots 1 to 6, and they may be pressed together in any order. When the last held key
 * is released, the Unicode Braille pattern for the whole chord is inserted at the caret, and the
 * editor text is copied into the view model's BrailleOutputEdit. Only Tab, Space, Backspace and
 * Enter get through besides the dot keys. Caret moves, pointer presses and text changes each post
 * a deferred read of the caret's line into BrailleToTranslate.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using System;
using System.Collections.Generic;
using BraillePrinterApp.ViewModels;
using BraillePrinterApp.Models;
using Avalonia.Threading;
using AvaloniaEdit;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp.Views
{
    public partial class EditBrailleWindow : Window
    {
        private readonly EditBrailleViewModel _viewModel;
        /// <summary>
        /// Resolves the view model from App.Services; GetRequiredService throws if no
        /// EditBrailleViewModel is registered.
        /// </summary>
        public EditBrailleWindow()
            : this(App.Services.GetRequiredService<EditBrailleViewModel>()) { }
        /// <summary>
        /// Maps each home-row key to its dot number. Both the chord detection in KeyDown and KeyUp
        /// and the bit computation depend on it.
        /// </summary>
        private readonly Dictionary<Key, int> keyToDot = new()
            {{ Key.F, 1 }, { Key.D, 2 }, { Key.S, 3 }, { Key.J, 4 }, { Key.K, 5 }, { Key.L, 6 }, };
        /// <summary>
        /// currentlyPressed holds the dot keys still down. chordKeys keeps every dot key pressed
        /// since the last emitted character, so releasing one key early does not drop it from the
        /// chord.
        /// </summary>
        private readonly HashSet<Key> currentlyPressed = new();
        private readonly HashSet<Key> chordKeys = new();

        public EditBrailleWindow(EditBrailleViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = _viewModel;

            // Registering for both tunnel and bubble lets the handler run even when the editor
            // marks the press handled. It may run twice per press, but each run only reads the
            // caret line.
            BrailleOutputEditBlock.AddHandler(InputElement.PointerPressedEvent, BrailleOutputEditBlock_PointerPressed, RoutingStrategies.Tunnel | RoutingStrategies.Bubble);
            BrailleOutputEditBlock.TextArea.Caret.PositionChanged += Caret_PositionChanged;

            // Matches KeyDown, which leaves Tab unhandled.
            BrailleOutputEditBlock.TextArea.TextView.Options.AcceptsTab = false;

        }

        private void BrailleOutputEditBlock_KeyDown(object sender, KeyEventArgs e)
        {
            // pass Tab through
            if (e.Key == Key.Tab)
            {
                e.Handled = false;
                return;
            }

            // Enter is allowed, but no branch below handles it, so it returns with the event left
            // unhandled.
            HashSet<Key> allowedKeys = new()
            {
                Key.F, Key.D, Key.S, Key.J, Key.K, Key.L,
                Key.Space, Key.Back, Key.Enter
            };

            if (!allowedKeys.Contains(e.Key))
            {
                e.Handled = true; // suppress all other Keys
                return;
            }

            // Braille dot key mapping
            if (keyToDot.ContainsKey(e.Key))
            {
                // A held key's auto-repeat KeyDown is handled too; adding a key already in the
                // sets changes nothing.
                currentlyPressed.Add(e.Key);
                chordKeys.Add(e.Key);
                e.Handled = true;
                return;
            }

            // Backspace
            if (e.Key == Key.Back)
            {
                HandleBackspace();
                e.Handled = true;
                return;
            }

            // Space
            if (e.Key == Key.Space)
            {
                InsertBrailleCharAtCaret(' ');
                e.Handled = true;
                return;
            }
        }

        private void BrailleOutputEditBlock_KeyUp(object sender, KeyEventArgs e)
        {
            if (keyToDot.ContainsKey(e.Key))
            {
                e.Handled = true;
                currentlyPressed.Remove(e.Key);

                // Wenn keine Tasten mehr gedrückt sind, bilde das Zeichen aus chordKeys
                if (currentlyPressed.Count == 0 && chordKeys.Count > 0)
                {
                    // Each held key sets bit (dot - 1), added to U+2800. Example: F, J and K are
                    // dots 1, 4 and 5, so 1 | 8 | 16 = 25 = 0x19 and the character is U+2819.
                    int dotValue = CalculateBrailleDotValue(chordKeys);
                    char brailleChar = (char)(0x2800 + dotValue);
                    InsertBrailleCharAtCaret(brailleChar);
                    // Clearing only after insertion starts the next chord empty. Releasing a key
                    // while others are still held emits nothing.
                    chordKeys.Clear();
                }
            }
        }

        /// <summary>
        /// ORs one bit per dot key and ignores other keys. An empty set gives 0, and six dots give
        /// at most 63, so the result stays in 0..63.
        /// </summary>
        private int CalculateBrailleDotValue(IEnumerable<Key> pressedKeys)
        {
            int value = 0;
            foreach (var key in pressedKeys)
            {
                if (keyToDot.TryGetValue(key, out int dot))
                {
                    value |= (1 << (dot - 1));
                }
            }
            return value;
        }

        /// <summary>
        /// Insertion and line wrapping are left to the helper. The whole text is then pushed to the
        /// view model, and Space also takes this path.
        /// </summary>
        private void InsertBrailleCharAtCaret(char c)
        {
            if (BrailleOutputEditBlock != null)
            {
                BraillePrinterApp.Helpers.BrailleEditorHelper.InsertBrailleCharWithWrap(BrailleOutputEditBlock, c);
                _viewModel.BrailleOutputEdit = BrailleOutputEditBlock.Text;
            }
        }

        private void HandleBackspace()
        {
            // The character before the caret is removed; at the start nothing is removed.
            if (BrailleOutputEditBlock.CaretOffset > 0)
            {
                BrailleOutputEditBlock.Document.Remove(BrailleOutputEditBlock.CaretOffset - 1, 1);
                _viewModel.BrailleOutputEdit = BrailleOutputEditBlock.Text;
            }
        }

        private void BrailleOutputEditBlock_PointerPressed(object? sender, PointerEventArgs e)
        {
            // Posting at Input priority lets the editor finish handling the press first, so the
            // offset read is the caret's new position.
            Dispatcher.UIThread.Post(() =>
            {
                try
                {
                    var doc = BrailleOutputEditBlock.Document;
                    if (doc == null) return;

                    int offset = BrailleOutputEditBlock.CaretOffset;
                    // An offset equal to TextLength is kept, because it is the caret at the end of
                    // the document.
                    if (offset < 0 || offset > doc.TextLength)
                        return;

                    var currentLine = doc.GetLineByOffset(offset);
                    string lineText = doc.GetText(currentLine.Offset, currentLine.Length);

                    // Empty lines leave BrailleToTranslate unchanged.
                    if (!string.IsNullOrEmpty(lineText) && DataContext is EditBrailleViewModel vm)
                        vm.BrailleToTranslate = lineText;
                }
                catch (Exception ex)
                {
                    // Exceptions are written to the console and swallowed, so a failed read never
                    // reaches the UI thread's caller.
                    Console.WriteLine("Error in delayed PointerPressed: " + ex.Message);
                }
            }, DispatcherPriority.Input);
        }

        /// <summary>
        /// Same deferred line read as for pointer presses, triggered by any caret move, including
        /// the ones caused by insertions.
        /// </summary>
        private void Caret_PositionChanged(object sender, EventArgs e)
        {
            Dispatcher.UIThread.Post(() =>
            {
                try
                {
                    var doc = BrailleOutputEditBlock.Document;
                    if (doc == null) return;

                    int offset = BrailleOutputEditBlock.CaretOffset;
                    if (offset < 0 || offset > doc.TextLength)
                        return;

                    var currentLine = doc.GetLineByOffset(offset);
                    string lineText = doc.GetText(currentLine.Offset, currentLine.Length);

                    if (!string.IsNullOrEmpty(lineText) && DataContext is EditBrailleViewModel vm)
                        vm.BrailleToTranslate = lineText;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error in delayed Caret_PositionChanged: " + ex.Message);
                }
            }, DispatcherPriority.Input);
        }

        /// <summary>
        /// An offset past the end is clamped to the last index. The scan then widens to the nearest
        /// whitespace on each side. Example: in "ab cd", offset 4 yields "cd", and offset 2 (the
        /// space) yields "ab".
        /// </summary>
        private string GetWordAtOffset(string text, int offset)
        {
            if (string.IsNullOrWhiteSpace(text))
                return string.Empty;

            // Bounds check
            if (offset >= text.Length)
                offset = text.Length - 1;

            // Find the boundaries of the current word.
            int start = offset;
            while (start > 0 && !char.IsWhiteSpace(text[start - 1]))
                start--;

            int end = offset;
            while (end < text.Length && !char.IsWhiteSpace(text[end]))
                end++;

            return text.Substring(start, end - start);
        }

        /// <summary>
        /// The document and view model are checked before posting. Unlike the other two handlers,
        /// this one also skips lines made only of whitespace.
        /// </summary>
        private void BrailleOutputEditBlock_TextChanged(object sender, EventArgs e)
        {
            if (BrailleOutputEditBlock?.Document is null) return;
            if (DataContext is not EditBrailleViewModel vm) return;

            Dispatcher.UIThread.Post(() =>
            {
                var doc = BrailleOutputEditBlock.Document;

                int offset = BrailleOutputEditBlock.CaretOffset;
                if (offset < 0 || offset > doc.TextLength)
                    return;

                var currentLine = doc.GetLineByOffset(offset);
                if (currentLine == null) return;

                // GetText on the line segment excludes the line delimiter.
                string lineText = doc.GetText(currentLine);
                if (!string.IsNullOrWhiteSpace(lineText))
                {
                    vm.BrailleToTranslate = lineText;
                }
            }, DispatcherPriority.Input);
        }

        private string ConvertBrailleToPlain(string brailleWord)
        {
            Console.WriteLine("Converting braille word: " + brailleWord);
            return brailleWord;
        }

        private void OnPreviewClicked(object? sender, RoutedEventArgs e)
        {
            // The value returned by OnPreviewClick becomes the window's dialog result for whoever
            // opened it.
            Close(_viewModel.OnPreviewClick());
        }

        

        private void OnCancelClicked(object? sender, RoutedEventArgs e)
        {
            // Closing without a result gives the caller the default result.
            Close();
        }
    }
}

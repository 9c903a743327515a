using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using AvaloniaEdit;
using System;
using System.Text;

namespace BraillePrinterApp.Helpers
{
    /// <summary>
    /// Attached behaviour for an AvaloniaEdit TextEditor: two-way text binding plus column-limited
    /// input, with optional hard wrapping that moves words to the next line.
    /// </summary>
    public static class BrailleEditorHelper
    {
        // Attached properties
        public static readonly AttachedProperty<string> BoundTextProperty =
            AvaloniaProperty.RegisterAttached<TextEditor, string>(
                "BoundText", typeof(BrailleEditorHelper), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// No default value is given, so this is 0 and wrapping stays off until a positive column
        /// count is set.
        /// </summary>
        public static readonly AttachedProperty<int> MaxColumnsPerLineProperty =
            AvaloniaProperty.RegisterAttached<TextEditor, int>(
                "MaxColumnsPerLine", typeof(BrailleEditorHelper), defaultBindingMode: BindingMode.TwoWay);

        public static readonly AttachedProperty<bool> EnableHardWrappingProperty =
            AvaloniaProperty.RegisterAttached<TextEditor, bool>(
                "EnableHardWrapping", typeof(BrailleEditorHelper), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

        private static readonly AttachedProperty<EventHandler<TextInputEventArgs>?> TextEnteringHandlerProperty =
            AvaloniaProperty.RegisterAttached<TextEditor, EventHandler<TextInputEventArgs>?>(
                "TextEnteringHandler", typeof(BrailleEditorHelper));

        private static readonly AttachedProperty<bool> IsProcessingTextChangeProperty =
            AvaloniaProperty.RegisterAttached<TextEditor, bool>(
                "IsProcessingTextChange", typeof(BrailleEditorHelper), defaultValue: false);

        static BrailleEditorHelper()
        {
            BoundTextProperty.Changed.AddClassHandler<TextEditor>((editor, e) =>
            {
                // The flag is set while this helper writes Text itself, so the editor's own
                // TextChanged echo does not push the value back into BoundText.
                if (GetIsProcessingTextChange(editor))
                    return;

                // The handler is removed and re-added on every change, so it is attached exactly
                // once however many times BoundText changes.
                editor.TextChanged -= EditorOnTextChanged;

                if (e.NewValue is string value && editor.Text != value)
                {
                    SetIsProcessingTextChange(editor, true);
                    editor.Text = value;
                    // Text arriving from the binding is wrapped too, so loaded content obeys the
                    // limit before the user types.
                    ApplyInitialWrapping(editor);
                    SetIsProcessingTextChange(editor, false);
                }

                editor.TextChanged += EditorOnTextChanged;
            });

            // A bound value equal to the default raises no change above, so the handler is also
            // attached when an editor that uses the property is loaded.
            Control.LoadedEvent.AddClassHandler<TextEditor>((editor, _) =>
            {
                if (editor.IsSet(BoundTextProperty))
                {
                    editor.TextChanged -= EditorOnTextChanged;
                    editor.TextChanged += EditorOnTextChanged;
                }
            });

            MaxColumnsPerLineProperty.Changed.AddClassHandler<TextEditor>((editor, e) =>
            {
                // Either property change rebuilds the handler from scratch; a limit of zero or
                // less leaves the editor with no input handler at all.
                DetachAllHandlers(editor);
                if (GetMaxColumnsPerLine(editor) > 0)
                {
                    AttachTextEnteringHandlers(editor);
                    ApplyInitialWrapping(editor);
                }
            });

            EnableHardWrappingProperty.Changed.AddClassHandler<TextEditor>((editor, e) =>
            {
                DetachAllHandlers(editor);
                if (GetMaxColumnsPerLine(editor) > 0)
                {
                    AttachTextEnteringHandlers(editor);
                    ApplyInitialWrapping(editor);
                }
            });
        }

        public static string GetBoundText(TextEditor editor) =>
            editor.GetValue(BoundTextProperty);

        public static void SetBoundText(TextEditor editor, string value) =>
            editor.SetValue(BoundTextProperty, value);

        public static int GetMaxColumnsPerLine(TextEditor editor) =>
            editor.GetValue(MaxColumnsPerLineProperty);

        public static void SetMaxColumnsPerLine(TextEditor editor, int value) =>
            editor.SetValue(MaxColumnsPerLineProperty, value);

        public static bool GetEnableHardWrapping(TextEditor editor) =>
            editor.GetValue(EnableHardWrappingProperty);

        public static void SetEnableHardWrapping(TextEditor editor, bool value) =>
            editor.SetValue(EnableHardWrappingProperty, value);

        private static bool GetIsProcessingTextChange(TextEditor editor) =>
            editor.GetValue(IsProcessingTextChangeProperty);

        private static void SetIsProcessingTextChange(TextEditor editor, bool value) =>
            editor.SetValue(IsProcessingTextChangeProperty, value);

        private static void EditorOnTextChanged(object? sender, EventArgs e)
        {
            if (sender is TextEditor editor && !GetIsProcessingTextChange(editor))
            {
                SetIsProcessingTextChange(editor, true);
                // LocalValue priority keeps the write from going through a binding priority that
                // could be overridden by a style.
                editor.SetValue(BoundTextProperty, editor.Text, BindingPriority.LocalValue);
                SetIsProcessingTextChange(editor, false);
            }
        }

        private static void AttachTextEnteringHandlers(TextEditor editor)
        {
            DetachAllHandlers(editor);

            // The handler reads limit and hardWrap on each keystroke, so later property changes
            // take effect without reattaching.
            EventHandler<TextInputEventArgs> handler = (_, e) =>
            {
                if (e.Text == null || string.IsNullOrEmpty(e.Text))
                    return;

                int limit = GetMaxColumnsPerLine(editor);
                bool hardWrap = GetEnableHardWrapping(editor);

                if (limit <= 0)
                    return;

                // Handle each character individually for proper word wrapping
                string inputText = e.Text;
                for (int i = 0; i < inputText.Length; i++)
                {
                    char c = inputText[i];
                    // Every character of the input is processed in turn, so text that arrives
                    // several characters at once is inserted whole.
                    if (HandleCharacterInput(editor, c, limit, hardWrap))
                    {
                        // Marking the event handled stops AvaloniaEdit from inserting the text a
                        // second time, since it was already inserted here.
                        e.Handled = true;
                    }
                }
            };

            // The delegate is stored on the editor so DetachAllHandlers can unsubscribe this exact
            // instance later.
            editor.SetValue(TextEnteringHandlerProperty, handler);
            editor.TextArea.TextEntering += handler;
        }

        private static void DetachAllHandlers(TextEditor editor)
        {
            var handler = editor.GetValue(TextEnteringHandlerProperty);
            if (handler != null)
            {
                editor.TextArea.TextEntering -= handler;
                editor.SetValue(TextEnteringHandlerProperty, null);
            }
        }

        /// <summary>
        /// Returns true when the character was consumed here (inserted or blocked); false only when
        /// there is no document.
        /// </summary>
        private static bool HandleCharacterInput(TextEditor? editor, char c, int limit, bool hardWrap)
        {
            if (editor?.Document == null)
                return false;

            // A selection is replaced by the typed character, as the editor itself does.
            if (!editor.TextArea.Selection.IsEmpty)
                editor.TextArea.Selection.ReplaceSelectionWithText(string.Empty);

            int caretOffset = editor.CaretOffset;
            var currentLine = editor.Document.GetLineByOffset(caretOffset);

            // Handle Newline
            if (c == '\n' || c == '\r')
            {
                // Both CR and LF become the platform newline, so a typed CR or LF each yields one
                // full line break.
                editor.Document.Insert(caretOffset, Environment.NewLine);
                editor.CaretOffset = caretOffset + Environment.NewLine.Length;
                return true;
            }

            // Always insert the character first, then handle wrapping
            // This prevents the line from growing beyond the limit
            if (!hardWrap && currentLine.Length >= limit && c != ' ')
            {
                // For soft wrapping: if we're at limit and not space, block input
                return true;
            }

            // Insert character
            editor.Document.Insert(caretOffset, c.ToString());
            editor.CaretOffset = caretOffset + 1;

            // Check if current line is now too long
            var updatedLine = editor.Document.GetLineByOffset(caretOffset);
            string lineText = editor.Document.GetText(updatedLine.Offset, updatedLine.Length);

            // A space triggers a split at the last space within the limit; any other character
            // only wraps once the line exceeds the limit.
            if (hardWrap && c == ' ')
            {
                // When space is typed, check for word wrapping
                CheckAndWrapCurrentLine(editor, limit);
            }
            else if (hardWrap && lineText.Length > limit)
            {
                // For character input, wrap if line gets too long
                WrapCurrentWord(editor, limit);
            }

            return true;
        }

        private static void CheckAndWrapCurrentLine(TextEditor editor, int limit)
        {
            if (editor?.Document == null)
                return;

            int caretOffset = editor.CaretOffset;
            var line = editor.Document.GetLineByOffset(caretOffset);
            string lineText = editor.Document.GetText(line.Offset, line.Length);

            if (lineText.Length <= limit)
                return;

            // Find last space within limit
            int lastSpace = -1;
            // Index `limit` itself is checked, so a space exactly one past the limit counts: with
            // limit 10 and a space at index 10, the line splits there.
            for (int i = Math.Min(limit, lineText.Length - 1); i >= 0; i--)
            {
                if (lineText[i] == ' ')
                {
                    lastSpace = i;
                    break;
                }
            }

            // A space at index 0 is not used as a split point, so a line starting with its only
            // space is left as is.
            if (lastSpace > 0)
            {
                // Split at the last space
                int splitPos = line.Offset + lastSpace;
                string remainder = lineText.Substring(lastSpace + 1);

                // Remove the remainder and insert it on new line
                editor.Document.Remove(splitPos, lineText.Length - lastSpace);
                editor.Document.Insert(splitPos, Environment.NewLine + remainder);

                // Adjust caret position
                if (caretOffset > splitPos)
                {
                    // The -1 accounts for the removed space. Example: split at offset 20, caret at
                    // 25, newline length 2 gives 20 + 2 + 4 = 26.
                    int newCaretPos = splitPos + Environment.NewLine.Length + (caretOffset - splitPos - 1);
                    editor.CaretOffset = Math.Min(newCaretPos, editor.Document.TextLength);
                }
            }
        }

        private static void WrapCurrentWord(TextEditor editor, int limit)
        {
            if (editor?.Document == null)
                return;

            int caretOffset = editor.CaretOffset;
            var line = editor.Document.GetLineByOffset(caretOffset);
            string lineText = editor.Document.GetText(line.Offset, line.Length);

            // If line doesn't exceed limit, no need to wrap
            if (lineText.Length <= limit)
                return;

            int caretColumn = caretOffset - line.Offset;

            // Calculate how much exceeds the limit
            int excessChars = lineText.Length - limit;

            // Find a safe break point
            int breakPoint = -1;

            // Look for the last space before the limit
            for (int i = limit; i >= Math.Max(0, limit - 10); i--)
            {
                if (i < lineText.Length && lineText[i] == ' ')
                {
                    breakPoint = i;
                    break;
                }
            }

            // If no space found, search again back from the allowed length
            if (breakPoint == -1)
            {
                // lineText.Length - excessChars equals limit, so this second search covers the
                // same range as the first.
                for (int i = lineText.Length - excessChars; i >= Math.Max(0, lineText.Length - excessChars - 10); i--)
                {
                    if (i < lineText.Length && lineText[i] == ' ')
                    {
                        breakPoint = i;
                        break;
                    }
                }
            }

            // If still no break point found, break at limit (hard break)
            if (breakPoint == -1)
            {
                // With no space nearby the word is cut mid-word exactly at the limit.
                breakPoint = limit;
            }

            // Get the parts
            string partBeforeBreak = lineText.Substring(0, breakPoint);
            string partAfterBreak = lineText.Substring(breakPoint);

            // Drop the space at the break point
            if (partAfterBreak.StartsWith(" "))
            {
                partAfterBreak = partAfterBreak.Substring(1);
            }

            // Update the document
            editor.Document.Remove(line.Offset, line.Length);
            editor.Document.Insert(line.Offset, partBeforeBreak);

            // Insert remaining part on new line
            if (!string.IsNullOrEmpty(partAfterBreak))
            {
                // First, try to merge with the next line if possible
                if (TryMergeToNextLine(editor, line.LineNumber, partAfterBreak, limit))
                {
                    // Merged successfully
                }
                else
                {
                    // Create a new line
                    editor.Document.Insert(line.Offset + partBeforeBreak.Length, Environment.NewLine + partAfterBreak);
                }
            }

            // Set the caret position
            if (caretColumn <= breakPoint)
            {
                editor.CaretOffset = line.Offset + caretColumn;
            }
            else
            {
                int adjustment = caretColumn - breakPoint;
                // When the break was at a space that was dropped, the caret moves one column less
                // on the new line.
                if (lineText[breakPoint] == ' ')
                {
                    adjustment--;
                }
                // This assumes the overflow went onto a new line right after the current one; both
                // the merged and new-line cases put it there.
                editor.CaretOffset = line.Offset + partBeforeBreak.Length + Environment.NewLine.Length + Math.Max(0, adjustment);
            }
        }

        private static bool TryMergeToNextLine(TextEditor editor, int currentLineNumber, string textToWrap, int limit)
        {
            if (editor?.Document == null || string.IsNullOrEmpty(textToWrap))
                return false;

            // LineCount is 1-based, so the last line has no next line to merge into.
            if (currentLineNumber >= editor.Document.LineCount)
                return false;

            var nextLine = editor.Document.GetLineByNumber(currentLineNumber + 1);
            string nextLineText = editor.Document.GetText(nextLine.Offset, nextLine.Length);

            if (string.IsNullOrEmpty(nextLineText))
                return false;

            // Check if we can merge without exceeding the limit
            int textLength = textToWrap.Length + 1; // +1 for space
            // The space is counted as taking one column: a next line of 30 with limit 40 fits up
            // to 9 moved characters.
            int availableSpace = limit - nextLineText.Length;

            if (availableSpace >= textLength)
            {
                editor.Document.Insert(nextLine.Offset, textToWrap + " ");
                return true;
            }
            else if (availableSpace > 5) // If there's reasonable space, try to fit part of the text
            {
                // Find a good break point within available space
                int maxLength = availableSpace - 1; // -1 for space
                int breakAt = -1;

                // Look for the last space within the text we want to move
                for (int i = 0; i < Math.Min(maxLength, textToWrap.Length); i++)
                {
                    if (textToWrap[i] == ' ')
                    {
                        breakAt = i;
                    }
                }

                if (breakAt > 0)
                {
                    string firstPart = textToWrap.Substring(0, breakAt);
                    string remainder = textToWrap.Substring(breakAt + 1);

                    // The first part goes on a line of its own before the next line, so the
                    // remainder can follow it and the words keep their order
                    editor.Document.Insert(nextLine.Offset, firstPart + Environment.NewLine);

                    // Recursively try to wrap the remainder
                    if (!string.IsNullOrEmpty(remainder))
                    {
                        // The remainder goes to the start of the old next line if it fits there,
                        // else onto a new line right after the first part.
                        if (!TryMergeToNextLine(editor, currentLineNumber + 1, remainder, limit))
                        {
                            // If can't merge further, create new line after the next line
                            var updatedNextLine = editor.Document.GetLineByNumber(currentLineNumber + 1);
                            editor.Document.Insert(updatedNextLine.Offset + updatedNextLine.Length, Environment.NewLine + remainder);
                        }
                    }
                    return true;
                }
            }

            return false;
        }

        private static void ApplyInitialWrapping(TextEditor editor)
        {
            int limit = GetMaxColumnsPerLine(editor);
            bool hardWrap = GetEnableHardWrapping(editor);

            // Whole-document wrapping runs only in hard-wrap mode with a positive limit.
            if (limit <= 0 || editor.Document == null || !hardWrap)
                return;

            // Store caret position
            int caretOffset = editor.CaretOffset;

            // Process all lines
            var lines = editor.Document.Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            bool changed = false;

            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length > limit)
                {
                    // Wrap the line
                    lines[i] = WrapLine(lines[i], limit);
                    changed = true;
                }
            }

            if (changed)
            {
                // Lines are rejoined with the platform newline, so CRLF and LF input both come out
                // normalised.
                string wrappedText = string.Join(Environment.NewLine, lines);
                SetIsProcessingTextChange(editor, true);
                editor.Document.Text = wrappedText;
                // The caret keeps its offset, clamped to the new length; it is not mapped through
                // the inserted breaks.
                editor.CaretOffset = Math.Min(caretOffset, editor.Document.TextLength);
                // The wrapped text is written back to the bound property as well.
                editor.SetValue(BoundTextProperty, wrappedText, BindingPriority.LocalValue);
                SetIsProcessingTextChange(editor, false);
            }
        }

        private static string WrapLine(string line, int limit)
        {
            if (line.Length <= limit)
                return line;

            StringBuilder result = new StringBuilder();
            int start = 0;

            while (start < line.Length)
            {
                if (start + limit >= line.Length)
                {
                    result.Append(line.Substring(start));
                    break;
                }

                // Find the last space before the limit
                int end = start + limit;
                // Searches backward from the limit over `limit` characters, staying inside the
                // current segment.
                int lastSpace = line.LastIndexOf(' ', Math.Min(end, line.Length - 1), limit);

                // A space at the segment start would give an empty line, so that case hard-breaks
                // instead.
                if (lastSpace > start)
                {
                    result.AppendLine(line.Substring(start, lastSpace - start));
                    start = lastSpace + 1;
                }
                else
                {
                    // No space found, hard break at limit
                    result.AppendLine(line.Substring(start, limit));
                    start += limit;
                }
            }

            // AppendLine leaves a trailing newline only after the last hard break; it is trimmed
            // here.
            return result.ToString().TrimEnd('\r', '\n');
        }

        // Helper method to insert character at current position - can be called from view
        public static void InsertBrailleCharWithWrap(TextEditor editor, char c)
        {
            if (editor?.Document == null)
                return;

            int limit = GetMaxColumnsPerLine(editor);
            bool hardWrap = GetEnableHardWrapping(editor);

            // Use the helper's character input logic
            if (limit > 0)
            {
                // The flag keeps the TextChanged handler from syncing BoundText at each step of
                // this insert and its wrapping; the result is synced once at the end.
                SetIsProcessingTextChange(editor, true);
                HandleCharacterInput(editor, c, limit, hardWrap);
                editor.SetValue(BoundTextProperty, editor.Text, BindingPriority.LocalValue);
                SetIsProcessingTextChange(editor, false);
            }
            else
            {
                // If no limit, just insert normally
                int caretOffset = editor.CaretOffset;
                editor.Document.Insert(caretOffset, c.ToString());
                editor.CaretOffset = caretOffset + 1;
            }
        }
    }
}

/*
 * Shows a window listing the program's keyboard shortcuts alongside their localized action names.
 * The constructor builds a fixed table pairing each key combination with a string key, then maps
 * each key through LocalizedStrings.Get into a new list. That list is bound to the AbbrevList
 * control. The text is localized once, when the window is constructed, so a language change later
 * does not update a window that is already open.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using System.Collections.Generic;

namespace BraillePrinterApp.Views
{
    public partial class AbbreviationsGuideWindow : Window
    {
        public AbbreviationsGuideWindow()
        {
            // This must run before AbbrevList is used below, because the control is created from
            // the XAML markup during this call.
            InitializeComponent();

            // Meaning holds a lookup key at this stage, not display text; the loop below replaces
            // it. Entries appear in the list in this order.
            var abbreviations = new List<AbbreviationItem>
            {
                new AbbreviationItem { Code = "Ctrl+N", Meaning = "NewFile" },
                new AbbreviationItem { Code = "Ctrl+O", Meaning = "OpenFile" },
                new AbbreviationItem { Code = "Ctrl+Shift+S", Meaning = "SaveAsTxt" },
                new AbbreviationItem { Code = "F9", Meaning = "QuranSearchNoTashkel" },
                new AbbreviationItem { Code = "F10", Meaning = "QuranSearchTashkel" },
                new AbbreviationItem { Code = "Ctrl+E", Meaning = "SaveBrf" },
                new AbbreviationItem { Code = "Ctrl+S", Meaning = "SaveFileTxt" },
                new AbbreviationItem { Code = "Ctrl+Shift+E", Meaning = "ExportAsBrf" },
                new AbbreviationItem { Code = "Ctrl+P", Meaning = "Emboss" },
                new AbbreviationItem { Code = "Ctrl+Shift+P", Meaning = "PreviewPrint" },
                new AbbreviationItem { Code = "Escape", Meaning = "Close" },
                new AbbreviationItem { Code = "Ctrl+Q", Meaning = "Exit" },
                new AbbreviationItem { Code = "Ctrl+Z", Meaning = "Undo" },
                new AbbreviationItem { Code = "Ctrl+Y", Meaning = "Redo" },
                new AbbreviationItem { Code = "Ctrl+X", Meaning = "Cut" },
                new AbbreviationItem { Code = "Ctrl+C", Meaning = "Copy" },
                new AbbreviationItem { Code = "Ctrl+V", Meaning = "Paste" },
                new AbbreviationItem { Code = "Shift+Delete", Meaning = "Clear" },
                new AbbreviationItem { Code = "Ctrl+A", Meaning = "SelectAll" },
                new AbbreviationItem { Code = "Shift+F3", Meaning = "ChangeCase" },
                new AbbreviationItem { Code = "Ctrl+F", Meaning = "Find" },
                new AbbreviationItem { Code = "F6", Meaning = "Replace" },
                new AbbreviationItem { Code = "Ctrl+U", Meaning = "BrailleOutput" },
                new AbbreviationItem { Code = "Ctrl+B", Meaning = "EditBraille" },
                new AbbreviationItem { Code = "Ctrl+M", Meaning = "PageNumbering" },
                new AbbreviationItem { Code = "Ctrl+H", Meaning = "Header" },
                new AbbreviationItem { Code = "Ctrl+T", Meaning = "Footer" },
                new AbbreviationItem { Code = "Ctrl+R", Meaning = "ViewTables" },
                new AbbreviationItem { Code = "Ctrl+G", Meaning = "EmbosserSetup" },
                new AbbreviationItem { Code = "Ctrl+D", Meaning = "Fonts" },
                new AbbreviationItem { Code = "Ctrl+L", Meaning = "ApplicationLanguage" },
                new AbbreviationItem { Code = "F1", Meaning = "About" },
                new AbbreviationItem { Code = "F2", Meaning = "AbbreviationsGuide" },
                new AbbreviationItem { Code = "F3", Meaning = "FeedBack" },
                new AbbreviationItem { Code = "F4", Meaning = "UserGuide" },
                new AbbreviationItem { Code = "F5", Meaning = "CheckForUpdates" }
            };

            // Localize meanings
            var localized = new List<AbbreviationItem>();
            // Code and Meaning are init-only, so each localized entry is built as a new object
            // rather than by updating the existing one.
            foreach (var item in abbreviations)
            {
                string localizedMeaning = BraillePrinterApp.Services.Locale.LocalizedStrings.Get(item.Meaning);
                localized.Add(new AbbreviationItem { Code = item.Code, Meaning = localizedMeaning });
            }
            // ItemsSource gets a plain List, which raises no change notifications, so adding
            // entries after this assignment would not show in the control.
            AbbrevList.ItemsSource = localized;
        }

        private void OnCellClicked(object sender, RoutedEventArgs e) { }

        /// <summary>
        /// Holds one row of the list. Both properties default to empty strings, so an item never
        /// exposes null text.
        /// </summary>
        private sealed class AbbreviationItem
        {
            public string Code { get; init; } = string.Empty;
            public string Meaning { get; init; } = string.Empty;
            /// <summary>
            /// Produces text such as "Ctrl+N, " followed by the localized name, for any display
            /// that falls back to ToString.
            /// </summary>
            public override string ToString() => $"{Code}, {Meaning}";
        }
    }
}

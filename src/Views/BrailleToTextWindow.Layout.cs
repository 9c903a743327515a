/*
 * Builds the whole window in code. It registers the converters as resources, sets the title from a
 * localized label joined with the opened file name, and docks a main menu, a toolbar and a
 * two-column grid: the braille editor with its status bar on the left, the read-only text pane on
 * the right. Named controls go into one name scope, which is attached to the window at the end so
 * that name lookups in the other part of the class can find them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Platform;
using Avalonia.Themes.Fluent;
using Avalonia.Threading;
using AvaloniaEdit;
using AvaloniaEdit.Document;
using BraillePrinterApp.Controls;
using BraillePrinterApp.Converters;
using BraillePrinterApp.Helpers;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services;
using BraillePrinterApp.Services.Locale;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Mail;
using System.Text.Json;

namespace BraillePrinterApp.Views
{
    public partial class BrailleToTextWindow : Window
    {
        /// <summary>
        /// Data-context property that drives IsEnabled for every entry created with bindEnabled
        /// set, so those entries stay disabled while it is false.
        /// </summary>
        private const string EnabledPath = "IsFileLoaded";

        private Menu MainMenu = null!;
        private MenuItem Emboss = null!;
        private TextEditor BrailleOutputTextBlock = null!;
        private StackPanel StatusBar = null!;
        private TextBlock StatusText = null!;
        private TextEditor TextOutputTextBlock = null!;

        private LocalizedStringConverter _locConverter = null!;

        /// <summary>
        /// _locConverter must be assigned first, because LocalizedText reads it each time it builds
        /// a binding, and every header and title below is built through it.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = new NameScope();

            _locConverter = new LocalizedStringConverter();
            var combineTitleConverter = new CombineTitleConverter();
            Resources.Add("Loc", _locConverter);
            Resources.Add("BrailleFormatter", new BrailleLayoutFormatterConverter());
            Resources.Add("CombineTitleConverter", combineTitleConverter);

            Width = 1000;
            Height = 600;
            MinWidth = 850;
            MinHeight = 500;
            WindowState = WindowState.Maximized;
            Icon = new WindowIcon(AssetLoader.Open(new Uri("avares://BraillePrinterApp/Assets/Braille-Logo.png")));

            this.Bind(TitleProperty, new MultiBinding
            {
                Converter = combineTitleConverter,
                Bindings =
                {
                    LocalizedText("BrailleToText"),
                    new Binding("OpenedFileName")
                }
            });

            var dockPanel = new DockPanel { LastChildFill = true };
            Content = dockPanel;

            // Main menu
            MainMenu = new Menu { Name = "MainMenu" };
            DockPanel.SetDock(MainMenu, Dock.Top);
            nameScope.Register("MainMenu", MainMenu);
            dockPanel.Children.Add(MainMenu);

            var fileMenu = CreateMenuItem("File", null, null, false);
            fileMenu.Items.Add(CreateMenuItem("NewFile", OnNewFile, "Ctrl+N", false));
            fileMenu.Items.Add(CreateMenuItem("OpenFile", OnOpenFile, "Ctrl+O", false));
            fileMenu.Items.Add(new Separator());
            fileMenu.Items.Add(CreateMenuItem("SaveBrf", OnSaveBrf, "Ctrl+E", true));
            fileMenu.Items.Add(CreateMenuItem("SaveAsTxt", OnSaveTxtFile, "Ctrl+Shift+S", true));
            fileMenu.Items.Add(CreateMenuItem("ExportAsBrf", OnExportBrf, "Ctrl+Shift+E", true));
            Emboss = CreateMenuItem("Emboss", OnSendToEmbosser, "Ctrl+P", true);
            Emboss.Name = "Emboss";
            nameScope.Register("Emboss", Emboss);
            fileMenu.Items.Add(Emboss);
            fileMenu.Items.Add(new Separator());
            fileMenu.Items.Add(CreateMenuItem("Close", OnClose, "Escape", true));
            fileMenu.Items.Add(CreateMenuItem("Exit", OnExit, "Ctrl+Q", false));
            MainMenu.Items.Add(fileMenu);

            var editMenu = CreateMenuItem("Edit", null, null, true);
            editMenu.Items.Add(CreateMenuItem("Undo", OnUndo, "Ctrl+Z", false));
            editMenu.Items.Add(CreateMenuItem("Redo", OnRedo, "Ctrl+Y", false));
            editMenu.Items.Add(CreateMenuItem("Cut", OnCut, "Ctrl+X", false));
            editMenu.Items.Add(CreateMenuItem("Copy", OnCopy, "Ctrl+C", false));
            editMenu.Items.Add(CreateMenuItem("Paste", OnPaste, "Ctrl+V", false));
            editMenu.Items.Add(CreateMenuItem("Clear", OnClear, "Shift+Delete", false));
            editMenu.Items.Add(new Separator());
            editMenu.Items.Add(CreateMenuItem("Find", OnFind, "Ctrl+F", false));
            editMenu.Items.Add(CreateMenuItem("Replace", OnReplace, "F6", false));
            MainMenu.Items.Add(editMenu);

            var documentMenu = CreateMenuItem("Document", null, null, true);
            documentMenu.Items.Add(CreateMenuItem("PreviewPrint", OnPreviewPrint, "Ctrl+Shift+P", false));
            documentMenu.Items.Add(CreateMenuItem("BrailleOutput", OnOpenSettings, "Ctrl+U", false));
            documentMenu.Items.Add(CreateMenuItem("PageNumbering", OnOpenPageNumberingSettings, "Ctrl+M", false));
            documentMenu.Items.Add(CreateMenuItem("Header", OnOpenHeaderSettings, "Ctrl+H", false));
            documentMenu.Items.Add(CreateMenuItem("Footer", OnOpenFooterSettings, "Ctrl+T", false));
            MainMenu.Items.Add(documentMenu);

            var tableMenu = CreateMenuItem("Table", null, null, false);
            tableMenu.Items.Add(CreateMenuItem("ViewTables", OnOpenBrailleTable, "Ctrl+R", false));
            MainMenu.Items.Add(tableMenu);

            var settingsMenu = CreateMenuItem("Settings", null, null, false);
            settingsMenu.Items.Add(CreateMenuItem("EmbosserSetup", OnOpenSetupEmbosser, "Ctrl+G", false));
            settingsMenu.Items.Add(new Separator());
            settingsMenu.Items.Add(CreateMenuItem("Fonts", OnOpenTextFontSettings, "Ctrl+D", false));
            settingsMenu.Items.Add(CreateMenuItem("ApplicationLanguage", OnOpenAppLanguageSelection, "Ctrl+L", false));
            MainMenu.Items.Add(settingsMenu);

            var helpMenu = CreateMenuItem("Help", null, null, false);
            helpMenu.IsEnabled = true;
            helpMenu.Items.Add(CreateMenuItem("About", OnAbout, "F1", false));
            helpMenu.Items.Add(CreateMenuItem("AbbreviationsGuide", OnOpenAbbreviationsGuide, "F2", false));
            helpMenu.Items.Add(CreateMenuItem("FeedBack", OnSendFeedback, "F3", false));
            helpMenu.Items.Add(CreateMenuItem("UserGuide", OnOpenUserGuide, "F4", false));
            helpMenu.Items.Add(CreateMenuItem("CheckForUpdates", OnCheckForUpdates, "F5", false));
            MainMenu.Items.Add(helpMenu);

            // Toolbar
            var toolbar = new Menu { Focusable = false };
            DockPanel.SetDock(toolbar, Dock.Top);
            dockPanel.Children.Add(toolbar);

            toolbar.Items.Add(CreateToolbarItem("🆕", "NewFile", OnNewFile, "Ctrl+N", false));
            toolbar.Items.Add(CreateToolbarItem("📂", "OpenFile", OnOpenFile, "Ctrl+O", false));
            toolbar.Items.Add(CreateToolbarItem("📝", "SelectAll", OnSelectAll, "Ctrl+A", true));
            toolbar.Items.Add(CreateToolbarItem("💾", "SaveAsTxt", OnSaveTxtFile, "Ctrl+Shift+S", true));
            toolbar.Items.Add(CreateToolbarItem("📤", "ExportAsBrf", OnExportBrf, null, true));

            var previewItem = new MenuItem();
            previewItem.Click += OnPreviewPrint;
            previewItem.Bind(InputElement.IsEnabledProperty, new Binding(EnabledPath));
            previewItem.Focusable = false;
            var previewLabel = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            previewLabel.Bind(TextBlock.TextProperty, LocalizedText("PreviewPrint"));
            previewItem.Header = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center,
                Spacing = 5,
                Children =
                {
                    new TextBlock { Text = "👁", FontSize = 14, VerticalAlignment = VerticalAlignment.Center },
                    previewLabel
                }
            };
            toolbar.Items.Add(previewItem);

            toolbar.Items.Add(CreateToolbarItem("🖨", "Emboss", OnSendToEmbosser, null, true));
            toolbar.Items.Add(CreateToolbarItem("⚙", "BrailleOutput", OnOpenSettings, null, false));

            // Editors
            var rootGrid = new Grid
            {
                RowDefinitions = new RowDefinitions("Auto,*"),
                Margin = new Thickness(10)
            };
            dockPanel.Children.Add(rootGrid);

            var contentGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("3*,2*"),
                ColumnSpacing = 20,
                FlowDirection = FlowDirection.LeftToRight
            };
            Grid.SetRow(contentGrid, 1);
            rootGrid.Children.Add(contentGrid);

            // Braille pane
            var brailleBorder = CreatePaneBorder();
            Grid.SetRow(brailleBorder, 0);
            Grid.SetColumn(brailleBorder, 0);
            contentGrid.Children.Add(brailleBorder);

            var brailleGrid = new Grid { RowDefinitions = new RowDefinitions("Auto,*,Auto") };
            brailleBorder.Child = brailleGrid;

            var brailleTitle = new TextBlock
            {
                FontWeight = FontWeight.Bold,
                Margin = new Thickness(0, 0, 0, 10)
            };
            brailleTitle.Bind(TextBlock.TextProperty, LocalizedText("Braille"));
            Grid.SetRow(brailleTitle, 0);
            brailleGrid.Children.Add(brailleTitle);

            BrailleOutputTextBlock = new TextEditor { Name = "BrailleOutputTextBlock" };
            nameScope.Register("BrailleOutputTextBlock", BrailleOutputTextBlock);
            Grid.SetRow(BrailleOutputTextBlock, 1);
            BrailleOutputTextBlock.Bind(BrailleEditorHelper.BoundTextProperty, new Binding("BrailleInput")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            BrailleEditorHelper.SetEnableHardWrapping(BrailleOutputTextBlock, true);
            BrailleOutputTextBlock.FontSize = 24;
            BrailleOutputTextBlock.Bind(TemplatedControl.FontFamilyProperty, new Binding("AppSettingsViewModel.BrailleFontFamily"));
            BrailleOutputTextBlock.WordWrap = true;
            BrailleOutputTextBlock.BorderThickness = new Thickness(0);
            BrailleOutputTextBlock.Background = new ImmutableSolidColorBrush(0xFFFFFFFFu);
            BrailleOutputTextBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
            BrailleOutputTextBlock.VerticalAlignment = VerticalAlignment.Stretch;
            BrailleOutputTextBlock.KeyDown += BrailleOutputTextBlock_KeyDown;
            BrailleOutputTextBlock.KeyUp += BrailleOutputTextBlock_KeyUp;
            brailleGrid.Children.Add(BrailleOutputTextBlock);

            StatusBar = new StackPanel
            {
                Name = "StatusBar",
                Background = new ImmutableSolidColorBrush(0xFFEEEEEEu),
                Height = 25,
                Orientation = Orientation.Horizontal
            };
            nameScope.Register("StatusBar", StatusBar);
            Grid.SetRow(StatusBar, 2);
            brailleGrid.Children.Add(StatusBar);

            StatusText = new TextBlock
            {
                Name = "StatusText",
                Text = "Ready",
                Margin = new Thickness(5, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = 16,
                Foreground = new ImmutableSolidColorBrush(0xFF000000u)
            };
            nameScope.Register("StatusText", StatusText);
            StatusBar.Children.Add(StatusText);

            // Text pane
            var textBorder = CreatePaneBorder();
            Grid.SetRow(textBorder, 0);
            Grid.SetColumn(textBorder, 1);
            contentGrid.Children.Add(textBorder);

            var textGrid = new Grid { RowDefinitions = new RowDefinitions("Auto,*") };
            textBorder.Child = textGrid;

            var textTitle = new TextBlock
            {
                FontWeight = FontWeight.Bold,
                Margin = new Thickness(0, 0, 0, 10)
            };
            textTitle.Bind(TextBlock.TextProperty, LocalizedText("Text"));
            textGrid.Children.Add(textTitle);

            TextOutputTextBlock = new TextEditor { Name = "TextOutputTextBlock" };
            nameScope.Register("TextOutputTextBlock", TextOutputTextBlock);
            Grid.SetRow(TextOutputTextBlock, 1);
            TextOutputTextBlock.Bind(TemplatedControl.FontSizeProperty, new Binding("AppSettingsViewModel.TextFontSize"));
            TextOutputTextBlock.IsReadOnly = true;
            TextOutputTextBlock.Bind(TemplatedControl.FontFamilyProperty, new Binding("AppSettingsViewModel.TextFontFamily"));
            TextOutputTextBlock.WordWrap = true;
            TextOutputTextBlock.Background = new ImmutableSolidColorBrush(0xFFFFFFFFu);
            TextOutputTextBlock.Bind(TextEditorHelper.BoundTextProperty, new Binding("OutputText")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            TextOutputTextBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
            TextOutputTextBlock.VerticalAlignment = VerticalAlignment.Stretch;
            textGrid.Children.Add(TextOutputTextBlock);

            NameScope.SetNameScope(this, nameScope);
            nameScope.Complete();
        }

        /// <summary>
        /// The binding has no path, so its source value is the data context itself, handed to the
        /// converter together with the key as the parameter.
        /// </summary>
        private IBinding LocalizedText(string key)
        {
            return new Binding
            {
                Converter = _locConverter,
                ConverterParameter = key
            };
        }

        /// <summary>
        /// Builds a menu entry whose header follows the current language. A null click gives a
        /// submenu container; bindEnabled ties the entry to EnabledPath on the data context.
        /// </summary>
        private MenuItem CreateMenuItem(string key, EventHandler<RoutedEventArgs>? click, string? hotKey, bool bindEnabled)
        {
            var item = new MenuItem();
            if (click != null)
                item.Click += click;
            if (hotKey != null)
            {
                // Menu entries get both a HotKey, which makes the shortcut fire, and an
                // InputGesture, which only shows its text. Toolbar items set just the gesture, so
                // a shortcut shared with a menu entry is bound only once.
                item.HotKey = KeyGesture.Parse(hotKey);
                item.InputGesture = KeyGesture.Parse(hotKey);
            }
            if (bindEnabled)
                item.Bind(InputElement.IsEnabledProperty, new Binding(EnabledPath));
            item.Bind(MenuItem.HeaderProperty, LocalizedText(key));
            return item;
        }

        private MenuItem CreateToolbarItem(string icon, string key, EventHandler<RoutedEventArgs> click, string? inputGesture, bool bindEnabled)
        {
            var item = new MenuItem();
            item.Click += click;
            if (inputGesture != null)
                item.InputGesture = KeyGesture.Parse(inputGesture);
            if (bindEnabled)
                item.Bind(InputElement.IsEnabledProperty, new Binding(EnabledPath));
            item.Focusable = false;

            var label = new TextBlock();
            label.Bind(TextBlock.TextProperty, LocalizedText(key));
            item.Header = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Children =
                {
                    new TextBlock { Text = icon, Margin = new Thickness(0, 0, 5, 0) },
                    label
                }
            };
            return item;
        }

        private static Border CreatePaneBorder()
        {
            return new Border
            {
                BorderBrush = new ImmutableSolidColorBrush(0xFFCCCCCCu),
                BorderThickness = new Thickness(1),
                Padding = new Thickness(10),
                Background = new ImmutableSolidColorBrush(0xFFF9F9F9u)
            };
        }
    }
}

/*
 * Builds the window's whole visual tree in code: converters stored as resources, a localized menu
 * bar and toolbar, a text input pane and a braille output pane. Most control state comes from
 * bindings to the window's data context. IsFileLoaded enables editing commands, and
 * IsEditBrailleOutputEnabled is shared by the braille key toggle, the editor's read-only flag and
 * the Edit Braille menu item. Named controls go into one name scope, which is attached and
 * completed only after every control exists.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Platform;
using Avalonia.Styling;
using BraillePrinterApp.Controls;
using BraillePrinterApp.Converters;
using BraillePrinterApp.Helpers;
using BraillePrinterApp.Services.Locale;

namespace BraillePrinterApp.Views;

public partial class TextToBrailleWindow : Window
{
    private const string EditorEnabledPath = "IsFileLoaded";
    private const string BrailleKeyModePath = "IsEditBrailleOutputEnabled";

    private AccessibleTextEditor InputEditor = null!;

    private void InitializeComponent()
    {
        var nameScope = new NameScope();

        var loc = new LocalizedStringConverter();
        var brailleFormatter = new BrailleLayoutFormatterConverter();
        var combineTitleConverter = new CombineTitleConverter();
        Resources["Loc"] = loc;
        Resources["BrailleFormatter"] = brailleFormatter;
        Resources["CombineTitleConverter"] = combineTitleConverter;

        Width = 1000;
        Height = 600;
        MinWidth = 850;
        MinHeight = 500;
        WindowState = WindowState.Maximized;
        Icon = new WindowIcon(AssetLoader.Open(new Uri("avares://BraillePrinterApp/Assets/Braille-Logo.png")));

        // Dynamic title: localized caption combined with the current file name
        var titleBinding = new MultiBinding { Converter = combineTitleConverter };
        titleBinding.Bindings.Add(LocBinding(loc, "TextToBraille"));
        titleBinding.Bindings.Add(new Binding("OpenedFileName"));
        this.Bind(TitleProperty, titleBinding);

        var root = new DockPanel { LastChildFill = true };
        Content = root;

        // ========== Main Menu ==========
        var mainMenu = new Menu { Name = "MainMenu" };
        DockPanel.SetDock(mainMenu, Dock.Top);
        nameScope.Register("MainMenu", mainMenu);
        root.Children.Add(mainMenu);

        var fileMenu = CreateMenuItem(loc, "File");
        fileMenu.Items.Add(CreateMenuItem(loc, "NewFile", OnNewFile, "Ctrl+N"));
        fileMenu.Items.Add(CreateMenuItem(loc, "OpenFile", OnOpenFile, "Ctrl+O"));
        fileMenu.Items.Add(new Separator());
        fileMenu.Items.Add(CreateMenuItem(loc, "SaveFileTxt", OnSaveTxt, "Ctrl+S", EditorEnabledPath));
        fileMenu.Items.Add(CreateMenuItem(loc, "SaveAsTxt", OnSaveTxtFile, "Ctrl+Shift+S", EditorEnabledPath));
        fileMenu.Items.Add(CreateMenuItem(loc, "ExportAsBrf", OnExportBrf, "Ctrl+Shift+E", EditorEnabledPath));
        var embossItem = CreateMenuItem(loc, "Emboss", OnSendToEmbosser, "Ctrl+P", EditorEnabledPath);
        embossItem.Name = "Emboss";
        nameScope.Register("Emboss", embossItem);
        fileMenu.Items.Add(embossItem);
        fileMenu.Items.Add(new Separator());
        fileMenu.Items.Add(CreateMenuItem(loc, "Close", OnClose, "Escape", EditorEnabledPath));
        fileMenu.Items.Add(CreateMenuItem(loc, "Exit", OnExit, "Ctrl+Q"));
        mainMenu.Items.Add(fileMenu);

        var editMenu = CreateMenuItem(loc, "Edit", enabledPath: EditorEnabledPath);
        editMenu.Items.Add(CreateMenuItem(loc, "Undo", OnUndo, "Ctrl+Z"));
        editMenu.Items.Add(CreateMenuItem(loc, "Redo", OnRedo, "Ctrl+Y"));
        editMenu.Items.Add(CreateMenuItem(loc, "Cut", OnCut, "Ctrl+X"));
        editMenu.Items.Add(CreateMenuItem(loc, "Copy", OnCopy, "Ctrl+C"));
        editMenu.Items.Add(CreateMenuItem(loc, "Paste", OnPaste, "Ctrl+V"));
        editMenu.Items.Add(CreateMenuItem(loc, "Clear", OnClear, "Shift+Delete"));
        editMenu.Items.Add(new Separator());
        editMenu.Items.Add(CreateMenuItem(loc, "ChangeCase", OnChangeCase, "Shift+F3"));
        editMenu.Items.Add(new Separator());
        editMenu.Items.Add(CreateMenuItem(loc, "Find", OnFind, "Ctrl+F"));
        editMenu.Items.Add(CreateMenuItem(loc, "Replace", OnReplace, "F6"));
        mainMenu.Items.Add(editMenu);

        var searchMenu = CreateMenuItem(loc, "QuranSearch");
        searchMenu.Items.Add(CreateMenuItem(loc, "QuranSearchNoTashkel", OnOpenQuranSearch, "F9"));
        searchMenu.Items.Add(CreateMenuItem(loc, "QuranSearchTashkel", OnOpenQuranSearchTashkel, "F10"));
        mainMenu.Items.Add(searchMenu);

        var documentMenu = CreateMenuItem(loc, "Document", enabledPath: EditorEnabledPath);
        documentMenu.Items.Add(CreateMenuItem(loc, "BrailleOutput", OnOpenSettings, "Ctrl+U"));
        documentMenu.Items.Add(CreateMenuItem(loc, "EditBraille", OnOpenBrailleEditor, "Ctrl+B", BrailleKeyModePath));
        documentMenu.Items.Add(CreateMenuItem(loc, "PageNumbering", OnOpenPageNumberingSettings, "Ctrl+M"));
        documentMenu.Items.Add(CreateMenuItem(loc, "Header", OnOpenHeaderSettings, "Ctrl+H"));
        documentMenu.Items.Add(CreateMenuItem(loc, "Footer", OnOpenFooterSettings, "Ctrl+T"));
        mainMenu.Items.Add(documentMenu);

        var tableMenu = CreateMenuItem(loc, "Table");
        tableMenu.Items.Add(CreateMenuItem(loc, "ViewTables", OnOpenBrailleTable, "Ctrl+R"));
        mainMenu.Items.Add(tableMenu);

        var settingsMenu = CreateMenuItem(loc, "Settings");
        settingsMenu.Items.Add(CreateMenuItem(loc, "EmbosserSetup", OnOpenSetupEmbosser, "Ctrl+G"));
        settingsMenu.Items.Add(new Separator());
        settingsMenu.Items.Add(CreateMenuItem(loc, "Fonts", OnOpenTextFontSettings, "Ctrl+D"));
        settingsMenu.Items.Add(CreateMenuItem(loc, "ApplicationLanguage", OnOpenAppLanguageSelection, "Ctrl+L"));
        mainMenu.Items.Add(settingsMenu);

        var helpMenu = CreateMenuItem(loc, "Help");
        helpMenu.IsEnabled = true;
        helpMenu.Items.Add(CreateMenuItem(loc, "About", OnAbout, "F1"));
        helpMenu.Items.Add(CreateMenuItem(loc, "AbbreviationsGuide", OnOpenAbbreviationsGuide, "F2"));
        helpMenu.Items.Add(CreateMenuItem(loc, "FeedBack", OnSendFeedback, "F3"));
        helpMenu.Items.Add(CreateMenuItem(loc, "UserGuide", OnOpenUserGuide, "F4"));
        helpMenu.Items.Add(CreateMenuItem(loc, "CheckForUpdates", OnCheckForUpdates, "F5"));
        mainMenu.Items.Add(helpMenu);

        // ========== Toolbar ==========
        var toolbar = new Menu { Focusable = false };
        DockPanel.SetDock(toolbar, Dock.Top);
        root.Children.Add(toolbar);
        toolbar.Items.Add(CreateToolbarItem(loc, "🆕", "NewFile", OnNewFile, "Ctrl+N", null));
        toolbar.Items.Add(CreateToolbarItem(loc, "📂", "OpenFile", OnOpenFile, "Ctrl+O", null));
        toolbar.Items.Add(CreateToolbarItem(loc, "📝", "SelectAll", OnSelectAll, "Ctrl+A", EditorEnabledPath));
        toolbar.Items.Add(CreateToolbarItem(loc, "💾", "SaveAsTxt", OnSaveTxtFile, "Ctrl+Shift+S", EditorEnabledPath));
        toolbar.Items.Add(CreateToolbarItem(loc, "📤", "ExportAsBrf", OnExportBrf, null, EditorEnabledPath));
        toolbar.Items.Add(CreateToolbarItem(loc, "🖨", "Emboss", OnSendToEmbosser, null, EditorEnabledPath));
        toolbar.Items.Add(CreateToolbarItem(loc, "⚙", "BrailleOutput", OnOpenSettings, null, null));

        // ========== Content ==========
        var contentGrid = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,*"),
            Margin = new Thickness(10)
        };
        root.Children.Add(contentGrid);

        var panesGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("3*,2*"),
            ColumnSpacing = 20,
            FlowDirection = FlowDirection.LeftToRight
        };
        Grid.SetRow(panesGrid, 1);
        contentGrid.Children.Add(panesGrid);

        // Input pane
        var inputBorder = CreatePaneBorder();
        Grid.SetRow(inputBorder, 0);
        Grid.SetColumn(inputBorder, 1);
        panesGrid.Children.Add(inputBorder);

        var inputGrid = new Grid { RowDefinitions = new RowDefinitions("*,Auto") };
        inputBorder.Child = inputGrid;

        var inputEditor = new AccessibleTextEditor
        {
            Name = "InputEditor",
            WordWrap = true,
            Background = new ImmutableSolidColorBrush(0xFFFFFFFF),
            VerticalAlignment = VerticalAlignment.Stretch,
            MinHeight = 100
        };
        nameScope.Register("InputEditor", inputEditor);
        InputEditor = inputEditor;
        Grid.SetRow(inputEditor, 0);
        inputEditor.Bind(TemplatedControl.FontSizeProperty, new Binding("AppSettingsViewModel.TextFontSize"));
        inputEditor.Bind(TemplatedControl.FontFamilyProperty, new Binding("AppSettingsViewModel.TextFontFamily"));
        inputEditor.Bind(AvaloniaEdit.TextEditor.IsReadOnlyProperty, new Binding(BrailleKeyModePath));
        TextEditorHelper.SetEnableAccessibility(inputEditor, true);
        inputEditor.Bind(TextEditorHelper.BoundTextProperty, new Binding("InputText") { Mode = BindingMode.TwoWay });
        inputEditor.Bind(InputElement.IsEnabledProperty, new Binding(EditorEnabledPath));
        inputGrid.Children.Add(inputEditor);

        var statusBar = new StackPanel
        {
            Name = "StatusBar",
            Background = new ImmutableSolidColorBrush(0xFFEEEEEE),
            Height = 25,
            Orientation = Orientation.Horizontal
        };
        nameScope.Register("StatusBar", statusBar);
        Grid.SetRow(statusBar, 1);
        inputGrid.Children.Add(statusBar);

        var statusText = new TextBlock
        {
            Name = "StatusText",
            Text = "Ready",
            Margin = new Thickness(5, 0, 0, 0),
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 16,
            Foreground = new ImmutableSolidColorBrush(0xFF000000)
        };
        nameScope.Register("StatusText", statusText);
        statusBar.Children.Add(statusText);

        // Braille output pane
        var outputBorder = CreatePaneBorder();
        Grid.SetRow(outputBorder, 0);
        Grid.SetColumn(outputBorder, 0);
        panesGrid.Children.Add(outputBorder);

        var outputGrid = new Grid { RowDefinitions = new RowDefinitions("*,Auto") };
        outputBorder.Child = outputGrid;

        var scrollViewer = new ScrollViewer
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto
        };
        Grid.SetRow(scrollViewer, 0);
        outputGrid.Children.Add(scrollViewer);

        var outputStack = new StackPanel();
        scrollViewer.Content = outputStack;

        var brailleCaption = new TextBlock
        {
            FontWeight = FontWeight.Bold,
            Margin = new Thickness(0, 0, 0, 10)
        };
        brailleCaption.Bind(TextBlock.TextProperty, LocBinding(loc, "Braille"));
        outputStack.Children.Add(brailleCaption);

        var brailleOutput = new TextBlock
        {
            Name = "BrailleOutputTextBlock",
            FontSize = 24,
            TextWrapping = TextWrapping.NoWrap,
            HorizontalAlignment = HorizontalAlignment.Left
        };
        nameScope.Register("BrailleOutputTextBlock", brailleOutput);
        brailleOutput.Bind(TextBlock.FontFamilyProperty, new Binding("AppSettingsViewModel.BrailleFontFamily"));
        brailleOutput.Bind(InputElement.IsEnabledProperty, new Binding(EditorEnabledPath));
        var brailleTextBinding = new MultiBinding { Converter = brailleFormatter };
        brailleTextBinding.Bindings.Add(new Binding("BrailleOutput"));
        brailleTextBinding.Bindings.Add(new Binding("SelectedEmbosserProfile"));
        brailleTextBinding.Bindings.Add(new Binding("PageNumberingViewModel"));
        brailleTextBinding.Bindings.Add(new Binding("HeaderViewModel"));
        brailleTextBinding.Bindings.Add(new Binding("FooterViewModel"));
        brailleOutput.Bind(TextBlock.TextProperty, brailleTextBinding);
        outputStack.Children.Add(brailleOutput);

        var brailleKeyToggle = new ToggleButton
        {
            Margin = new Thickness(0, 10, 0, 0),
            Padding = new Thickness(10, 4, 10, 4),
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalContentAlignment = VerticalAlignment.Center,
            HorizontalContentAlignment = HorizontalAlignment.Center,
            Width = 110,
            Foreground = new ImmutableSolidColorBrush(0xFFFFFFFF),
            BorderThickness = new Thickness(1),
            FontWeight = FontWeight.Bold,
            CornerRadius = new CornerRadius(8)
        };
        Grid.SetRow(brailleKeyToggle, 1);
        brailleKeyToggle.Bind(ContentControl.ContentProperty, LocBinding(loc, "BrailleKey"));
        brailleKeyToggle.Bind(ToggleButton.IsCheckedProperty, new Binding(BrailleKeyModePath) { Mode = BindingMode.TwoWay });

        var uncheckedStyle = new Style(x => x.OfType<ToggleButton>().Class(":unchecked").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
        uncheckedStyle.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(0xFF6C757D)));
        brailleKeyToggle.Styles.Add(uncheckedStyle);

        var checkedStyle = new Style(x => x.OfType<ToggleButton>().Class(":checked").Template().OfType<ContentPresenter>().Name("PART_ContentPresenter"));
        checkedStyle.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new ImmutableSolidColorBrush(0xFF28A745)));
        brailleKeyToggle.Styles.Add(checkedStyle);

        var borderStyle = new Style(x => x.OfType<ToggleButton>().Template().OfType<Border>().Name("borderElement"));
        borderStyle.Setters.Add(new Setter(Border.BorderBrushProperty, new ImmutableSolidColorBrush(0xFF495057)));
        brailleKeyToggle.Styles.Add(borderStyle);

        outputGrid.Children.Add(brailleKeyToggle);

        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    /// <summary>
    /// A binding with no path targets the data context itself, so the converter gets the resource
    /// key as its parameter and re-runs whenever the data context changes.
    /// </summary>
    private static Binding LocBinding(IValueConverter loc, string key)
    {
        return new Binding { Converter = loc, ConverterParameter = key };
    }

    private static Border CreatePaneBorder()
    {
        return new Border
        {
            BorderBrush = new ImmutableSolidColorBrush(0xFFCCCCCC),
            BorderThickness = new Thickness(1),
            Padding = new Thickness(10),
            Background = new ImmutableSolidColorBrush(0xFFF9F9F9)
        };
    }

    private static MenuItem CreateMenuItem(IValueConverter loc, string key, EventHandler<RoutedEventArgs>? click = null, string? gesture = null, string? enabledPath = null)
    {
        var item = new MenuItem();
        if (click != null)
            item.Click += click;
        if (gesture != null)
        {
            // HotKey makes the gesture trigger Click, while InputGesture only shows the shortcut
            // text beside the header.
            item.HotKey = KeyGesture.Parse(gesture);
            item.InputGesture = KeyGesture.Parse(gesture);
        }
        if (enabledPath != null)
            item.Bind(InputElement.IsEnabledProperty, new Binding(enabledPath));
        item.Bind(HeaderedSelectingItemsControl.HeaderProperty, LocBinding(loc, key));
        return item;
    }

    private static MenuItem CreateToolbarItem(IValueConverter loc, string icon, string key, EventHandler<RoutedEventArgs> click, string? gesture, string? enabledPath)
    {
        var item = new MenuItem();
        item.Click += click;
        // Only the displayed gesture is set here, so a toolbar entry never registers a second
        // hotkey alongside the matching menu item's.
        if (gesture != null)
            item.InputGesture = KeyGesture.Parse(gesture);
        if (enabledPath != null)
            item.Bind(InputElement.IsEnabledProperty, new Binding(enabledPath));
        item.Focusable = false;

        var caption = new TextBlock();
        caption.Bind(TextBlock.TextProperty, LocBinding(loc, key));

        var header = new StackPanel { Orientation = Orientation.Horizontal };
        header.Children.Add(new TextBlock { Text = icon, Margin = new Thickness(0, 0, 5, 0) });
        header.Children.Add(caption);
        item.Header = header;
        return item;
    }
}

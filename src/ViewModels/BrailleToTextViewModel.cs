/*
 * Translates braille typed into BrailleInput back to text in OutputText, using the selected
 * language and the grade from settings. Each input change, and each change of language or grade,
 * sends the current braille to one shared debounced processor. The queued work translates on the
 * thread pool and posts the result to the UI thread. Inputs over 50000 characters are translated
 * in 8000-character pieces. The class also re-raises change notices from the embosser setup,
 * header, footer and page numbering objects, so bindings that go through its own properties
 * refresh.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Avalonia.Threading;
using BraillePrinterApp.Services;
using BraillePrinterApp.Services.Translate;
using BraillePrinterApp.Services.Translate.BrailleToText;
using CommunityToolkit.Mvvm.ComponentModel;

namespace BraillePrinterApp.ViewModels;

public partial class BrailleToTextViewModel : ObservableObject
{
    private readonly LanguageSelectionViewModel _languageSelector;
    private readonly SettingsViewModel _appSettings;
    private readonly SetupEmbosserViewModel _setupEmbosser;

    [ObservableProperty]
    private string outputText;                // text section

    [ObservableProperty]
    private string brailleInput;             // braille section

    /// <summary>
    /// When true, translation returns the braille unchanged, so OutputText mirrors BrailleInput
    /// instead of holding a translation.
    /// </summary>
    [ObservableProperty]
    private bool isEditBrailleOutputEnabled; // edit mode

    [ObservableProperty]
    private bool isFileLoaded;               // file loaded flag

    [ObservableProperty]
    private bool isTranslating;             // translation state

    public string? OpenedFilePath { get; set; }
    public string? OpenedFileName { get; set; }

    public LanguageSelectionViewModel LanguageSelector => _languageSelector;
    public SettingsViewModel AppSettingsViewModel => _appSettings;
    public HeaderViewModel HeaderViewModel { get; }
    public FooterViewModel FooterViewModel { get; }
    public PageNumberingViewModel PageNumberingViewModel { get; }

    /// <summary>
    /// Passes straight through to the shared embosser setup; the change notice is raised only when
    /// the stored profile differs, so assigning the same profile is silent.
    /// </summary>
    public Models.EmbosserProfile? SelectedEmbosserProfile
    {
        get => _setupEmbosser.SelectedProfile;
        set
        {
            if (_setupEmbosser.SelectedProfile != value)
            {
                _setupEmbosser.SelectedProfile = value;
                OnPropertyChanged(nameof(SelectedEmbosserProfile));
            }
        }
    }

    /// <summary>
    /// Input, language and grade changes all queue their work through this one processor.
    /// </summary>
    private readonly DebouncedTextProcessor _translator = new(600);

    public BrailleToTextViewModel(
        LanguageSelectionViewModel languageSelector,
        SettingsViewModel appSettings,
        SetupEmbosserViewModel setupEmbosser,
        HeaderViewModel headerViewModel,
        FooterViewModel footerViewModel,
        PageNumberingViewModel pageNumberingViewModel)
    {
        _languageSelector = languageSelector;
        _appSettings = appSettings;
        _setupEmbosser = setupEmbosser;
        HeaderViewModel = headerViewModel;
        FooterViewModel = footerViewModel;
        PageNumberingViewModel = pageNumberingViewModel;

        // Subscriptions are wired before the blank document is set up. BrailleInput starts as
        // null, so setting it to empty counts as a change and runs OnBrailleInputChanged("")
        // through its blank branch.
        SubscribeToChanges();
        
        // Initialize with blank document
        StartNewBlankDocument();
    }

    /// <summary>
    /// IsTranslating brackets the work, and the finally clears it even if translation throws.
    /// Callers ignore the returned task.
    /// </summary>
    private async Task QueueTranslation(string text)
    {
        await _translator.ProcessAsync(async () =>
        {
            IsTranslating = true;
            try
            {
                var translated = await TranslateBrailleToTextAsync(text);

                // Show translated text on the UI thread
                Dispatcher.UIThread.Post(() =>
                {
                    // Post queues this on the UI thread without waiting, so the finally below can
                    // clear IsTranslating before OutputText actually changes.
                    OutputText = translated;
                });
            }
            finally
            {
                IsTranslating = false;
            }
        });
    }

    /// <summary>
    /// Runs on the thread pool. The language and grade are read when the work starts, not when it
    /// was queued. A null language counts as English, and only the exact string "Arabic" selects
    /// "ar"; any other value gives "en".
    /// </summary>
    private async Task<string> TranslateBrailleToTextAsync(string text)
    {
        return await Task.Run(() =>
        {
            // Case 1: Editing braille output → skip translation, keep as plain text.
            if (IsEditBrailleOutputEnabled)
                return text;

            // Determine language code for OutputText translation.
            var languageCode = (_languageSelector.SelectedLanguage ?? "English") == "Arabic"
                ? "ar"
                : "en";

            // Case 2: Large text → chunk it for performance.
            if (text.Length > 50000)
            {
                // Only inputs strictly over 50000 characters take this path; an input of exactly
                // 50000 is translated in one call.
                return ProcessLargeTextInChunks(text, languageCode);
            }

            // Case 3: Small/medium text → translate directly using Grade/language.
            return TranslateText(text, languageCode);
        });
    }

    private string ProcessLargeTextInChunks(string text, string langCode)
    {
        var result = new StringBuilder();
        const int chunkSize = 8000;

        for (int i = 0; i < text.Length; i += chunkSize)
        {
            // Math.Min trims the last piece. For example, 50001 characters give six full pieces of
            // 8000 and a final piece of 2001. Piece boundaries fall every 8000 characters,
            // whatever the content.
            var chunk = text.Substring(i, Math.Min(chunkSize, text.Length - i));
            result.Append(TranslateText(chunk, langCode));
        }

        return result.ToString();
    }

    /// <summary>
    /// Grade 1 and 2 pick their translators. Any other grade returns the braille unchanged.
    /// </summary>
    private string TranslateText(string text, string langCode)
    {
        // Grade determines which Grade translator to use.
        switch (_appSettings.AppSettings.Grade)
        {
            case 1:
                return GradeOneBr.Translate(text, langCode);

            case 2:
                return GradeTwoBr.Translate(text, langCode);

            default:
                // Fallback: no translation, just return original.
                return text;
        }
    }

    /// <summary>
    /// Clears both panes and marks the document as loaded, so a fresh blank document counts as
    /// open.
    /// </summary>
    public void StartNewBlankDocument()
    {
        OutputText = string.Empty;   // text
        BrailleInput = string.Empty;  // braille
        IsFileLoaded = true;
    }

    private void SubscribeToChanges()
    {
        _languageSelector.PropertyChanged += (s, e) =>
        {
            // On a language change, the current braille is translated again; a null input is
            // passed as an empty string.
            if (e.PropertyName == nameof(LanguageSelectionViewModel.SelectedLanguage))
                QueueTranslation(BrailleInput ?? string.Empty);
        };

        _appSettings.AppSettings.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(Models.AppSettings.Grade))
                QueueTranslation(BrailleInput ?? string.Empty);
        };

        _setupEmbosser.PropertyChanged += (s, e) =>
        {
            // nameof yields only the bare member name, so this matches whenever the setup reports
            // a change named SelectedProfilePaperLayout, as well as SelectedProfile.
            if (e.PropertyName == nameof(SetupEmbosserViewModel.SelectedProfile) ||
                e.PropertyName == nameof(Models.EmbosserProfile.SelectedProfilePaperLayout))
            {
                OnPropertyChanged(nameof(SelectedEmbosserProfile));
            }
        };
        
        // For the header, only BrailleHeaderOutput is forwarded. Footer and page numbering changes
        // below are forwarded whatever property changed.
        HeaderViewModel.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(HeaderViewModel.BrailleHeaderOutput))
                OnPropertyChanged(nameof(HeaderViewModel));
        };
        
        FooterViewModel.PropertyChanged += (_, __) => OnPropertyChanged(nameof(FooterViewModel));
        PageNumberingViewModel.PropertyChanged += (_, __) => OnPropertyChanged(nameof(PageNumberingViewModel));
    }

    /// <summary>
    /// Blank or whitespace input clears the output at once instead of waiting out the debounce,
    /// and drops the translation still waiting.
    /// </summary>
    partial void OnBrailleInputChanged(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            _ = _translator.ProcessAsync(() => Task.CompletedTask);
            OutputText = string.Empty;
            return;
        }
        // Reached only for input with at least one non-whitespace character.
        QueueTranslation(value);
    }
}

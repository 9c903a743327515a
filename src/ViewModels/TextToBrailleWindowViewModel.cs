/*
 * Translates text typed into InputText to braille in BrailleOutput, using the selected language
 * and the grade from settings. Each input, language or grade change cancels the previous request's
 * token and queues a new request through a shared debounced processor. The request translates on
 * the thread pool, checks its token between steps, and writes the result on the UI thread only if
 * no newer request has replaced it. Handlers are named methods so that Dispose can detach them,
 * cancel the pending work and dispose the processor.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using Avalonia.Threading;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services;
using BraillePrinterApp.Services.Translate;
using CommunityToolkit.Mvvm.ComponentModel;

namespace BraillePrinterApp.ViewModels
{
    public partial class TextToBrailleWindowViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// Source text. Every change runs OnInputTextChanged, which queues a translation unless
        /// edit mode is on.
        /// </summary>
        [ObservableProperty]
        private string inputText;

        [ObservableProperty]
        private string brailleOutput;

        /// <summary>
        /// While true, typing in InputText does not translate again, so hand edits to BrailleOutput
        /// stay. The language and grade handlers do not check this flag, so those changes still
        /// queue a translation.
        /// </summary>
        [ObservableProperty]
        private bool isEditBrailleOutputEnabled;

        [ObservableProperty]
        private bool isFileLoaded;

        [ObservableProperty]
        private bool isTranslating;

        public string? OpenedFilePath { get; set; }
        public string? OpenedFileName { get; set; }

        public LanguageSelectionViewModel LanguageSelector => _languageSelector;
        public SettingsViewModel AppSettingsViewModel => _appSettings;
        public HeaderViewModel HeaderViewModel { get; }
        public FooterViewModel FooterViewModel { get; }
        public PageNumberingViewModel PageNumberingViewModel { get; }

        public EmbosserProfile? SelectedEmbosserProfile
        {
            get => _setupEmbosser.SelectedProfile;
            set
            {
                if (_setupEmbosser.SelectedProfile != value)
                {
                    _setupEmbosser.SelectedProfile = value;
                    OnPropertyChanged(nameof(this.SelectedEmbosserProfile));
                }
            }
        }

        private readonly DebouncedTextProcessor _translator = new(600);
        private readonly LanguageSelectionViewModel _languageSelector;
        private readonly SettingsViewModel _appSettings;
        private readonly SetupEmbosserViewModel _setupEmbosser;
        /// <summary>
        /// Replaced on every request, so only the newest request holds a token that has not been
        /// cancelled.
        /// </summary>
        private CancellationTokenSource? _translationCts;
        /// <summary>
        /// Makes a second Dispose call return at once.
        /// </summary>
        private bool _disposed;

        public TextToBrailleWindowViewModel(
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

            SubscribeToChanges();
            StartNewBlankDocument();
        }

        /// <summary>
        /// The old source is cancelled before it is disposed. Its request captured its token
        /// earlier, so that request still sees the cancellation and skips its write.
        /// </summary>
        private async Task QueueTranslation(string text)
        {
            // Cancel any existing translation
            _translationCts?.Cancel();
            _translationCts?.Dispose();
            _translationCts = new CancellationTokenSource();
            var currentToken = _translationCts.Token;

            await _translator.ProcessAsync(async () =>
            {
                // The processor may run this callback after a newer request has already cancelled
                // this one, so the token is checked before any work.
                if (currentToken.IsCancellationRequested)
                    return;

                IsTranslating = true;
                try
                {
                    // Any exception from translation is caught below, so BrailleOutput keeps its
                    // previous value.
                    var translated = await TranslateToBrailleAsync(text, currentToken);

                    if (!currentToken.IsCancellationRequested)
                    {
                        // Awaiting InvokeAsync means the output is set before the finally clears
                        // IsTranslating.
                        await Dispatcher.UIThread.InvokeAsync(() => BrailleOutput = translated);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Translation was cancelled, this is expected
                }
                catch (Exception)
                {
                    // Other translation errors are ignored
                }
                finally
                {
                    // A cancelled request leaves the flag alone, because the newer request that
                    // cancelled it now owns IsTranslating.
                    if (!currentToken.IsCancellationRequested)
                        IsTranslating = false;
                }
            });
        }

        /// <summary>
        /// Passing the token to Task.Run cancels the task if it has not started yet; the check
        /// inside covers cancellation after it starts. Either way the await rethrows
        /// OperationCanceledException, which QueueTranslation catches.
        /// </summary>
        private async Task<string> TranslateToBrailleAsync(string text, CancellationToken cancellationToken)
        {
            return await Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();

                // A null language counts as English; only the exact "Arabic" gives "ar".
                var languageCode = (_languageSelector.SelectedLanguage ?? "English") == "Arabic" ? "ar" : "en";

                // Input strictly longer than 50000 characters is split. For example, 50001
                // characters become seven chunks: six of 8000 and one of 2001.
                if (text.Length > 50000)
                    return ProcessLargeTextInChunks(text, languageCode, cancellationToken);

                return TranslateText(text, languageCode);

            }, cancellationToken);
        }

        private string ProcessLargeTextInChunks(string text, string langCode, CancellationToken cancellationToken)
        {
            var result = new StringBuilder();
            const int chunkSize = 8000;

            for (int i = 0; i < text.Length; i += chunkSize)
            {
                // The token is checked before each chunk, so after cancellation at most the chunk
                // already in progress finishes.
                cancellationToken.ThrowIfCancellationRequested();
                var chunk = text.Substring(i, Math.Min(chunkSize, text.Length - i));
                result.Append(TranslateText(chunk, langCode));
            }

            return result.ToString();
        }

        private string TranslateText(string text, string langCode)
        {
            // Grade 1 and 2 choose their translators; any other grade returns the text unchanged.
            switch (_appSettings.AppSettings.Grade)
            {
                case 1:
                    return GradeOne.Translate(text, langCode);
                case 2:
                    return GradeTwo.Translate(text, langCode);
                default:
                    return text;
            }
        }

        /// <summary>
        /// Leaves InputText as it is. Clearing BrailleOutput starts no translation, since only
        /// InputText has a change hook.
        /// </summary>
        public void StartNewBlankDocument()
        {
            IsFileLoaded = true;
            BrailleOutput = string.Empty;
        }

        private void SubscribeToChanges()
        {
            // Named handlers, unlike lambdas, can be removed again in UnsubscribeFromChanges.
            _languageSelector.PropertyChanged += OnLanguageSelectorChanged;
            _appSettings.AppSettings.PropertyChanged += OnAppSettingsChanged;
            _setupEmbosser.PropertyChanged += OnSetupEmbosserChanged;
            HeaderViewModel.PropertyChanged += OnHeaderViewModelChanged;
            FooterViewModel.PropertyChanged += OnFooterViewModelChanged;
            PageNumberingViewModel.PropertyChanged += OnPageNumberingViewModelChanged;
        }

        private void UnsubscribeFromChanges()
        {
            if (_languageSelector != null)
                _languageSelector.PropertyChanged -= OnLanguageSelectorChanged;
            if (_appSettings?.AppSettings != null)
                _appSettings.AppSettings.PropertyChanged -= OnAppSettingsChanged;
            if (_setupEmbosser != null)
                _setupEmbosser.PropertyChanged -= OnSetupEmbosserChanged;
            if (HeaderViewModel != null)
                HeaderViewModel.PropertyChanged -= OnHeaderViewModelChanged;
            if (FooterViewModel != null)
                FooterViewModel.PropertyChanged -= OnFooterViewModelChanged;
            if (PageNumberingViewModel != null)
                PageNumberingViewModel.PropertyChanged -= OnPageNumberingViewModelChanged;
        }

        /// <summary>
        /// On a language change, InputText is translated again; null is passed as an empty string.
        /// </summary>
        private void OnLanguageSelectorChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LanguageSelectionViewModel.SelectedLanguage))
                QueueTranslation(InputText ?? string.Empty);
        }

        private void OnAppSettingsChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AppSettings.Grade))
                QueueTranslation(InputText ?? string.Empty);
        }

        /// <summary>
        /// Forwards every setup change, whatever property changed.
        /// </summary>
        private void OnSetupEmbosserChanged(object? sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(SelectedEmbosserProfile));
        }

        private void OnHeaderViewModelChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(HeaderViewModel.BrailleHeaderOutput))
                OnPropertyChanged(nameof(HeaderViewModel));
        }

        private void OnFooterViewModelChanged(object? sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(FooterViewModel));
        }

        private void OnPageNumberingViewModelChanged(object? sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(PageNumberingViewModel));
        }

        partial void OnInputTextChanged(string value)
        {
            // The first non-blank text marks the document as loaded. StartNewBlankDocument already
            // sets this flag, so this step matters only after something else clears it.
            if (!IsFileLoaded && !string.IsNullOrWhiteSpace(value))
            {
                IsFileLoaded = true;
            }

            if (IsEditBrailleOutputEnabled)
                return;

            // Blank or whitespace text is still queued and translated; it does not clear the
            // output directly.
            QueueTranslation(value ?? string.Empty);
        }

        /// <summary>
        /// The flag is set first. Cancelling the pending token makes a queued or running request
        /// skip its write. Unsubscribing stops events from queuing new work. The processor is
        /// disposed only if it implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;
            _translationCts?.Cancel();
            _translationCts?.Dispose();
            _translationCts = null;

            UnsubscribeFromChanges();

            if (_translator is IDisposable disposableTranslator)
                disposableTranslator.Dispose();
        }
    }
}

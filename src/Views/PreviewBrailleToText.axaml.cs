/*
 * Backs a preview window whose data context is the injected braille-to-text view model, and sends
 * that model's braille text to an embosser. The parameterless constructor resolves the view model
 * from the app's service container and forwards to the injected constructor. On a send request it
 * checks the paper layout, asks for copies and a page range, then hands everything to the print
 * service.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using BraillePrinterApp.Models;
using BraillePrinterApp.Services;
using BraillePrinterApp.ViewModels;
using DocumentFormat.OpenXml.Bibliography;
using DocumentFormat.OpenXml.InkML;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace BraillePrinterApp.Views
{
    public partial class PreviewBrailleToText : Window
    {
        private readonly BrailleToTextViewModel _viewModel;

        // Public parameterless constructor (required by XAML previewer, Avalonia runtime)
        public PreviewBrailleToText() : this(App.Services.GetRequiredService<BrailleToTextViewModel>())
        {
            // This forwards to the injected constructor
        }

        // The main DI-friendly constructor
        public PreviewBrailleToText(BrailleToTextViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = _viewModel;
        }

        private async void OnSendToEmbosser(object? sender, RoutedEventArgs e)
        {
            var profile = _viewModel.SelectedEmbosserProfile;

            // A missing profile and a profile without a paper layout both take this branch,
            // because the null-conditional yields null in either case.
            if (profile?.SelectedProfilePaperLayout == null)
            {
                var errorWindow = new ErrorMessage("PaperLayoutMessage");
                await errorWindow.ShowDialog(this);
                return;
            }

            var embossCopiesWindow = new EmbossCopiesWindow();
            // The dialog yields null when closed without a result, which the check below treats
            // the same as zero copies.
            var result = await embossCopiesWindow.ShowDialog<EmbossCopiesResult?>(this);

            // Check if dialog was canceled or 0 copies selected
            if (result == null || result.NumberOfCopies <= 0)
                return;

            int numberOfCopies = result.NumberOfCopies;
            var startPage = result.StartPage;
            var endPage = result.EndPage;

            // Read after the checks above, so profile and layout are known to be non-null here.
            var layout = profile.SelectedProfilePaperLayout;

            // Null braille input becomes an empty string, and an unset duplex mode is passed as
            // false. The output option enum is passed as its integer value.
            await PrintService.ExportBrfAndPrintAsync(
                this, //to know where to show the popup error
                _viewModel.BrailleInput ?? "",
                layout,
                profile.DuplexMode ?? false,
                _viewModel.PageNumberingViewModel.PageNumberingMode,
                numberOfCopies,
                (int)profile.OutputOption,
                profile.Type,
                startPage,
                endPage,
                profile.OutputFileName,
                profile.PrinterNameOrIp,
                _viewModel.HeaderViewModel.BrailleHeaderOutput,
                _viewModel.FooterViewModel.BrailleFooterOutput);
        }

    }
}

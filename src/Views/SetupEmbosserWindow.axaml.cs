/*
 * Lets the user pick an embosser profile and set its paper layout, using a view model taken from
 * the app's service provider. The constructor adds digit-only filtering to four text boxes, can
 * preselect a profile, and starts a one-time profile load without awaiting it. Every close is
 * stopped unless a save flag is set. A stopped close rolls back pending changes and then closes
 * again with the flag set. Saving validates the profile, asks the user to confirm, writes the four
 * layout values, saves, and closes with the profile as the result.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using BraillePrinterApp.Models;
using BraillePrinterApp.ViewModels;
using Microsoft.Extensions.DependencyInjection;

namespace BraillePrinterApp.Views;

public partial class SetupEmbosserWindow : Window
{
    private readonly SetupEmbosserViewModel _viewModel;
    /// <summary>
    /// Set just before each deliberate Close, so OnClosing lets that close go through instead of
    /// cancelling it and rolling back again.
    /// </summary>
    private bool _isSaving;

    public SetupEmbosserWindow() : this(currentProfile: null) { }


      public SetupEmbosserWindow(EmbosserProfile? currentProfile = null)
      {
          InitializeComponent();

          _viewModel = App.Services.GetRequiredService<SetupEmbosserViewModel>();
          DataContext = _viewModel;

          // Tunnel routing runs OnTextInput before the text box inserts the text, so marking the
          // event handled discards the input.
          CharsPerLineBox.AddHandler(InputElement.TextInputEvent, OnTextInput, RoutingStrategies.Tunnel);
          LinesPerPageBox.AddHandler(InputElement.TextInputEvent, OnTextInput, RoutingStrategies.Tunnel);
          MarginInLinesBox.AddHandler(InputElement.TextInputEvent, OnTextInput, RoutingStrategies.Tunnel);
          BindingMarginCharBox.AddHandler(InputElement.TextInputEvent, OnTextInput, RoutingStrategies.Tunnel);

          if (currentProfile != null)
              _viewModel.SelectedProfile = currentProfile;

          // Not awaited, so the constructor returns at once and the list fills in when loading
          // finishes.
          _ = LoadProfilesOnceAsync();
      }
    
    protected override void OnClosing(WindowClosingEventArgs e)
    {
        if (_isSaving)
        {
            base.OnClosing(e); // Allow save
            return;
        }

        // The close is cancelled first because the rollback is asynchronous and OnClosing cannot
        // wait for it.
        e.Cancel = true;
        HandleCancelClose();
    }

    private async void HandleCancelClose()
    {
        await _viewModel.CancelChangesAsync(); // Rollback pending changes
        // Without this, Close would re-enter OnClosing, cancel again and start another rollback.
        _isSaving = true; // avoid recursion on Close
        Close();
    }

    public EmbosserProfile? SelectedProfile => _viewModel.SelectedProfile;

    /// <summary>
    /// For example, typing "7" parses and is accepted, while "x" or "." fails and is blocked.
    /// </summary>
    private void OnTextInput(object? sender, TextInputEventArgs e)
    {
        // Only accept numbers
        if (!int.TryParse(e.Text, out _))
            e.Handled = true;
    }

    private async Task LoadProfilesOnceAsync()
    {
        // Loads only when the list is empty, so an already filled list is not fetched again.
        if (_viewModel.AvailableEmbosserProfiles.Count == 0)
        {
            await _viewModel.LoadEmbosserProfilesAsync();
        }
    }
    public async void OnAddClick(object? sender, RoutedEventArgs e)
    {
        var dialog = new EmbosserModelSelectionWindow();
        var result = await dialog.ShowDialog<bool>(this);

        if (result)
        {
            await _viewModel.LoadEmbosserProfilesAsync(); // Refresh list if new was saved
        }
    }

    public async void OnRemoveClick(object? sender, RoutedEventArgs e)
    {
        // Uses the list box's selection, not the view model's SelectedProfile.
        if (EmbosserProfilesListBox.SelectedItem is EmbosserProfile selectedProfile)
        {
            await _viewModel.RemoveEmbosserProfileAsync(selectedProfile.Id);
        }
    }



    private async void OnSaveClicked(object? sender, RoutedEventArgs e)
    {
        var validationResult = await _viewModel.ValidateSelectedProfileAsync();

        if (!validationResult.HasValue)
        {
            Console.WriteLine("No profile selected or layout invalid.");
            return;
        }

        var (chars, margin, lines, topMargin) = validationResult.Value;

        // The dialog takes lines before margin, which differs from the tuple's order.
        var confirmDialog = new PaperLayoutConfirmMessage(chars, lines, margin, topMargin);
        var confirmed = await confirmDialog.ShowDialogAsync(this);
        if (!confirmed)
            return;

        // Apply the new layout
        var paperLayout = _viewModel.SelectedProfile!.SelectedProfilePaperLayout!;
        // The layout is changed only after confirmation, then saved below.
        paperLayout.CharsPerLine = chars;
        paperLayout.BindingMarginChars = margin;
        paperLayout.LinesPerPage = lines;
        paperLayout.TopMarginInLines = topMargin;

        await _viewModel.SaveSelectedProfileAsync();

        _isSaving = true;
        // The selected profile is passed back as the dialog result.
        Close(_viewModel.SelectedProfile);
    }

    // For the Cancel button
    private void OnCancelClicked(object? sender, RoutedEventArgs e)
    {
        // Shares the rollback-then-close path used when the window is closed directly.
        HandleCancelClose();
    }


    private async void OnEditClick(object? sender, RoutedEventArgs e)
    {
        if (_viewModel.SelectedProfile is { } selectedProfile)
        {
            Console.WriteLine($"Editing profile: {selectedProfile.Id}");

            var editWindow = new EditEmbosserModelWindow(selectedProfile.Id);

            var result = await editWindow.ShowDialog<bool>(this);

            // Profiles are reloaded only when the edit dialog returns true.
            if (result)
            {
                await _viewModel.LoadEmbosserProfilesAsync();
            }
        }
    }
}

/*
 * Turns prepared braille text into output: it either sends it to a named printer through
 * RawPrinterHelper or writes it as an ASCII BRF file chosen in a save picker, reporting each
 * outcome in a success or error dialog. ExportBrfAndPrintAsync is the combined path: it configures
 * an embosser driver from the layout and print options, asks it for the final content, then routes
 * that content by the output option.
 */
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using BraillePrinterApp.API;
using BraillePrinterApp.EmbosserDriver;
using BraillePrinterApp.Models;
using BraillePrinterApp.Views;
using System.Text;

namespace BraillePrinterApp.Services;

public static class PrintService
{
    public static async Task SaveBrfFileAsync(Window parent, string fileName, string formattedBrailleContent, string openedFilePath = null)
    {
        // With no parent window there is nothing to host the picker or dialogs, so the method
        // returns silently.
        if (parent == null) return;

        var options = new FilePickerSaveOptions
        {
            Title = "Save Braille File",
            SuggestedFileName = fileName,
            DefaultExtension = "brf",
            FileTypeChoices = new List<FilePickerFileType>
            {
                new FilePickerFileType("Braille File (*.brf)")
                {
                    Patterns = new[] { "*.brf" },
                    MimeTypes = new[] { "application/x-brf" },
                    AppleUniformTypeIdentifiers = new[] { "org.gnu.brf" }
                }
            }
        };
        // set suggested directory to be the same as the opened file
        if (!string.IsNullOrEmpty(openedFilePath))
        {
            try
            {
                var directory = Path.GetDirectoryName(openedFilePath);
                if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
                {
                    options.SuggestedStartLocation = await parent.StorageProvider
                        .TryGetFolderFromPathAsync(directory);
                }
            }
            catch
            {
                Console.WriteLine("Failed to set suggested directory for saving file.");
            }
        }

        var file = await parent.StorageProvider.SaveFilePickerAsync(options);
        if (file == null) return;

        // The file is written by its local path rather than through the picked storage item's
        // stream.
        string localPath = file.Path.LocalPath;

        try
        {
            // Trailing whitespace is trimmed and the text is encoded as ASCII, so any non-ASCII
            // character, such as Unicode braille, is written as '?'; the content must already be
            // in ASCII braille form.
            await File.WriteAllTextAsync(
                localPath,
                formattedBrailleContent.TrimEnd(),
                Encoding.ASCII);

            await new SuccessMessage("FileSaveSuccess").ShowDialog(parent);
        }
        catch (Exception ex)
        {
            await new ErrorMessage("FileSaveError: " + ex.Message).ShowDialog(parent);
        }

    }

    public static async Task PrintFormattedBraille(Window parent, string printerName, string finalContent)
    {
        if (string.IsNullOrWhiteSpace(printerName))
        {
            await new ErrorMessage("Printer name is missing. Cannot send to printer.").ShowDialog(parent);
            return;
        }


        // The helper's boolean result alone chooses between the success and error dialogs.
        if (RawPrinterHelper.SendStringToPrinter(printerName, finalContent, null))
            await new SuccessMessage("PrintSuccess").ShowDialog(parent);
        else
            await new ErrorMessage("PrintError").ShowDialog(parent);
    }

    public static async Task ExportBrfAndPrintAsync(
        Window parent,
        string brailleContent,
        ProfilePaperLayout layout,
        bool isDoubleSided,
        int pageNumberingMode,
        int numberOfCopies,
        int outputOption,
        string embosserType,
        int? startPage,
        int? endPage,
        string fileName,
        string printerName,
        string header = null,
        string footer = null)
    {
        try
        {
            // The driver is chosen by embosserType, and every setting is assigned before
            // GetFinalContent is called, since the content is requested from the configured
            // driver.
            var driver = EmbosserUtils.GetDriver(embosserType);

            // Set parameters
            driver.Layout = layout;
            driver.Duplex = isDoubleSided;
            driver.PageNumberingMode = pageNumberingMode;
            driver.StartPage = startPage;
            driver.EndPage = endPage;
            driver.NumberOfCopies = numberOfCopies;
            driver.brailleContent = brailleContent;
            driver.header = header;
            driver.footer = footer;

            string finalContent = driver.GetFinalContent();


            // outputOption is compared with the integer values of OutputType; any other value ends
            // in an invalid-option dialog.
            if (outputOption == (int)OutputType.Printer)
            {
                // Print
                await PrintFormattedBraille(parent, printerName, finalContent);


            }
            else if (outputOption == (int)OutputType.File)
            {
                // Export BRF
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    await new ErrorMessage("File name is missing. Cannot save BRF.").ShowDialog(parent);
                    return;
                }
                // The null start path means the save picker is not pointed at any particular
                // folder.
                await SaveBrfFileAsync(parent, fileName, finalContent, null);

            }
            else
            {
                await new ErrorMessage("Invalid output option selected.").ShowDialog(parent);
            }
        }
        catch (NotSupportedException ex)
        {
            // Only NotSupportedException is turned into a dialog here; any other exception
            // propagates to the caller.
            await new ErrorMessage("Error: " + ex.Message).ShowDialog(parent);
        }
    }
}

/*
 * Lets the user pick a text, Word or BRF file through the window's storage provider and returns
 * its text as a FileOpenResult, and saves text through a save picker. Opening records the
 * lowercased extension in a shared static property before reading, so callers can tell how the
 * last content was obtained. Word documents are read from their body paragraphs, and BRF content
 * is turned into Unicode braille by FormatAsciiDocument with its page breaks flattened. Saving can
 * start the picker in the folder of a previously opened file.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using BraillePrinterApp.Services.Formatter;

namespace BraillePrinterApp.Services
{
    public static class FileService
    {
        /// <summary>
        /// Holds the dotted, lowercased extension such as ".brf"; it is set once the extension
        /// passes the check and stays set even if the Word body later proves empty and null is
        /// returned.
        /// </summary>
        public static string LastOpenedExtension { get; private set; }

        public static async Task<FileOpenResult?> OpenTextFileAsync(Window owner = null)
        {
            // Without an owner the app's top-level window is used; if none exists the method
            // returns null before any dialog opens.
            var topLevel = owner ?? App.GetTopLevelWindow();
            if (topLevel == null)
                return null;

            var files = await topLevel.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = "Open Text or BRF File",
                AllowMultiple = false,
                FileTypeFilter = new[]
                    {
                            new FilePickerFileType("Text File") { Patterns = new[] { "*.txt" } },
                            new FilePickerFileType("Word File") { Patterns = new[] { "*.docx" } },
                            new FilePickerFileType("BRF File") { Patterns = new[] { "*.brf" } },
                            new FilePickerFileType("All Files") { Patterns = new[] { "*" } }
                        }
            });

            if (files.Count == 0)
                return null;

            var file = files[0];
            string filePath = file.Path.LocalPath;
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            string extension = Path.GetExtension(filePath).ToLowerInvariant();
            // The "All Files" filter lets any file be picked, so this check is what limits input;
            // any other extension yields null and LastOpenedExtension keeps its previous value.
            if (extension != ".txt" && extension != ".docx" && extension != ".brf")
                return null;

            LastOpenedExtension = extension;

            await using var stream = await file.OpenReadAsync();

            if (extension == ".docx")
            {
                // The picked stream is copied into memory so the Open XML package is read from a
                // seekable stream; the rewind matters because the copy leaves Position at the end.
                using var memStream = new MemoryStream();

                await stream.CopyToAsync(memStream);
                memStream.Position = 0; // Important: rewind!

                using var wordDoc = WordprocessingDocument.Open(memStream, false);
                var body = wordDoc.MainDocumentPart?.Document.Body;
                if (body == null)
                    return null;

                // Only paragraphs that are direct children of the body are taken, each as its
                // concatenated text, one per line; paragraphs nested inside tables are not
                // included.
                var paragraphs = body.Elements<Paragraph>().Select(p => p.InnerText);
                string content = string.Join(Environment.NewLine, paragraphs);

                return new FileOpenResult
                {
                    Content = content,
                    FilePath = filePath,
                    FileName = fileName
                };
            }
            else
            {
                using var reader = new StreamReader(stream);
                string content = await reader.ReadToEndAsync();

                if (extension == ".brf")
                {
                    // BRF text is mapped to Unicode braille, then form feeds (page breaks) are
                    // removed so the editor shows continuous text. A form feed that ends a line
                    // itself (as the program's own BRF pages do) becomes a line break.
                    content = FormatAsciiDocument.ConvertAsciiToUnicode(content);
                    // For example "a\n\fb" and "a\fb" both come out as "a\nb"; doing the two
                    // replacements in this order keeps the first case from producing an empty
                    // line.
                    content = content.Replace("\n\u000C", "\n").Replace("\u000C", "\n");

                }

                return new FileOpenResult
                {
                    Content = content,
                    FilePath = filePath,
                    FileName = fileName
                };
            }
        }

        /// <summary>
        /// extension is given without a dot, e.g. "txt" gives the title "Save TXT File", the
        /// suggested name "name.txt" and the filter "*.txt".
        /// </summary>
        public static async Task SaveFileAsync(string content, string suggestedFileName, string extension, Window owner = null, string openedFilePath = null)
        {
            // Get top-level window
            var topLevel = owner ?? App.GetTopLevelWindow();
            if (topLevel == null)
                return;

            var saveOptions = new FilePickerSaveOptions
            {
                Title = $"Save {extension.ToUpper()} File",
                SuggestedFileName = $"{suggestedFileName}.{extension}",
                DefaultExtension = extension,
                FileTypeChoices = new[]
                {
                    new FilePickerFileType($"{extension.ToUpper()} File")
                    {
                        Patterns = new[] { $"*.{extension}" }
                    }
                }
            };
            // set suggested directory to be the same as the opened file
            if (!string.IsNullOrEmpty(openedFilePath))
            {
                // Any failure while resolving the folder is only logged, and the picker still
                // opens at its default location.
                try
                {
                    var directory = Path.GetDirectoryName(openedFilePath);
                    if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
                    {
                        saveOptions.SuggestedStartLocation = await topLevel.StorageProvider
                            .TryGetFolderFromPathAsync(directory);
                    }
                }
                catch
                {
                    Console.WriteLine("Failed to set suggested directory for saving file.");
                }
            }

            var file = await topLevel.StorageProvider.SaveFilePickerAsync(saveOptions);



            // A cancelled picker returns null, which ends the method with nothing written.
            if (file == null)
                return;



            await using var stream = await file.OpenWriteAsync();
            // The writer is disposed before the stream, flushing the text into it; StreamWriter's
            // default encoding is UTF-8.
            using var writer = new StreamWriter(stream);
            await writer.WriteAsync(content);

        }
    }


}

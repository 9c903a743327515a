/*
 * Carries a loaded file's text, full local path and name without extension.
 */
namespace BraillePrinterApp.Services;

public class FileOpenResult
{
    public string Content { get; set; } = string.Empty;
    public string FilePath { get; set; } = string.Empty;
    public string FileName { get; set; } = string.Empty;
}

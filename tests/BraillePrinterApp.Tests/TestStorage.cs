using System.Reflection;
using Avalonia;
using Avalonia.Controls.Platform;
using Avalonia.Platform.Storage;

namespace BraillePrinterApp.Tests;

/// <summary>
/// The file pickers of the headless tests: each picker answers with the file the test chose in
/// NextFile, or with none when it is null. Avalonia lets no user code implement its storage
/// interfaces, so the factory and the provider are proxies and the file is Avalonia's own file on
/// a local path.
/// </summary>
public class TestStorage : DispatchProxy
{
    public static string? NextFile { get; set; }

    private static readonly Type LocalFile = typeof(IStorageFile).Assembly.GetType("Avalonia.Platform.Storage.FileIO.BclStorageFile")!;

    /// <summary>
    /// Makes every window's StorageProvider come from here (Avalonia keeps its service locator
    /// for its own code, so it is reached by reflection).
    /// </summary>
    public static void Register()
    {
        var locator = typeof(AvaloniaLocator).GetProperty("CurrentMutable", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)!.GetValue(null)!;
        var binding = locator.GetType().GetMethod("Bind")!.MakeGenericMethod(typeof(IStorageProviderFactory)).Invoke(locator, null)!;
        binding.GetType().GetMethod("ToConstant")!.MakeGenericMethod(typeof(IStorageProviderFactory)).Invoke(binding, [Create<IStorageProviderFactory, TestStorage>()]);
    }

    private static IStorageFile? Chosen() =>
        NextFile == null ? null : (IStorageFile)Activator.CreateInstance(LocalFile, new FileInfo(NextFile))!;

    protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
    {
        "CreateProvider" => Create<IStorageProvider, TestStorage>(),
        "get_CanOpen" or "get_CanSave" => true,
        "OpenFilePickerAsync" => Task.FromResult<IReadOnlyList<IStorageFile>>(Chosen() is { } file ? [file] : []),
        "SaveFilePickerAsync" => Task.FromResult(Chosen()),
        "TryGetFolderFromPathAsync" => Task.FromResult<IStorageFolder?>(null),
        _ => throw new NotSupportedException(method.Name)
    };
}

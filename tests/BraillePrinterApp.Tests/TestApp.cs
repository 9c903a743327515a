using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Dialogs;
using Avalonia.Headless;
using BraillePrinterApp.Data;
using Microsoft.EntityFrameworkCore;

[assembly: AvaloniaTestApplication(typeof(BraillePrinterApp.Tests.TestApp))]
// The tests share the interface culture, the settings folder and the headless UI thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BraillePrinterApp.Tests;

// Runs the [AvaloniaFact] tests on a headless UI thread.
public static class TestApp
{
    // The program's settings and database go to a home folder of the test run's own.
    [ModuleInitializer]
    internal static void UseOwnHomeFolder() =>
        Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);

    // The program's file pickers are Avalonia's managed dialogs, which the headless platform can
    // show and the tests answer.
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false })
            .UseManagedSystemDialogs();

    // Opens the SQLite database in the file, as the program does.
    internal static DbContextOptions<AppDbContext> Database(string file) =>
        new DbContextOptionsBuilder<AppDbContext>().UseSqlite($"Data Source={file}").Options;

    // A migrated database in a new temporary file.
    internal static DbContextOptions<AppDbContext> NewDatabase()
    {
        var options = Database(Path.Combine(Path.GetTempPath(), $"braille-{Guid.NewGuid():N}.db"));
        using var db = new AppDbContext(options);
        db.Database.Migrate();
        return options;
    }

    /// <summary>
    /// Lets the UI thread run while waiting, up to five seconds, for the condition.
    /// </summary>
    public static async Task WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++)
            await Task.Delay(50);
        Assert.True(condition());
    }
}

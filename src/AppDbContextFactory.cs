/*
 * Builds an AppDbContext over the app.db SQLite file in the app data folder, so EF Core
 * design-time tools such as migrations can create the context outside the running app.
 */
using System.IO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using BraillePrinterApp.Data;

namespace BraillePrinterApp;

public class AppDbContextFactory : IDesignTimeDbContextFactory<AppDbContext>
{
    private const string DatabaseFileName = "app.db";
    /// <summary>
    /// The tools' command-line args are ignored; the database path is fixed.
    /// </summary>
    public AppDbContext CreateDbContext(string[] args)
    {
        var optionsBuilder = new DbContextOptionsBuilder<AppDbContext>();

        var dbPath = Path.Combine(Paths.GetAppDataFolder(), DatabaseFileName);
            
        optionsBuilder.UseSqlite($"Data Source={dbPath}");
            
        return new AppDbContext(optionsBuilder.Options);
    }
}

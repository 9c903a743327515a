using System.Text.Json;
using BraillePrinterApp.Models;

namespace BraillePrinterApp.Data;

/// <summary>
/// Fills the Embossers and PaperLayouts tables from Data/Embossers.json beside the executable.
/// </summary>
public static class EmbosserSeeder
{
    /// <summary>
    /// Does nothing when the Embossers table already holds a model, so it can run at every start.
    /// </summary>
    public static void Seed(AppDbContext db)
    {
        if (db.Embossers.Any())
            return;

        var path = Path.Combine(AppContext.BaseDirectory, "Data", "Embossers.json");
        var embossers = JsonSerializer.Deserialize<List<Embosser>>(File.ReadAllText(path))!;
        db.Embossers.AddRange(embossers);
        db.SaveChanges();
    }
}

/*
 * Describes the database model. Embossers and paper layouts share a many-to-many join table. Each
 * embosser profile owns its profile paper layouts and may point at one of them as its current
 * selection.
 */
using BraillePrinterApp.Models;
using Microsoft.EntityFrameworkCore;

namespace BraillePrinterApp.Data;

public class AppDbContext : DbContext
{
    public DbSet<Embosser> Embossers { get; set; }
    public DbSet<PaperLayout> PaperLayouts { get; set; }
    public DbSet<EmbosserProfile> EmbosserProfiles { get; set; }
    public DbSet<ProfilePaperLayout> ProfilePaperLayouts { get; set; }


    public AppDbContext(DbContextOptions<AppDbContext> options) : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The join table is named explicitly, so EF Core stores the pairs in EmbosserPaperLayouts
        // instead of a generated default table name.
        modelBuilder.Entity<Embosser>()
            .HasMany(e => e.PaperLayouts)
            .WithMany(p => p.Embossers)
            .UsingEntity(j => j.ToTable("EmbosserPaperLayouts"));

        // Deleting a profile also deletes all of its profile paper layouts.
        modelBuilder.Entity<EmbosserProfile>()
            .HasMany(p => p.ProfilePaperLayouts)
            .WithOne(p => p.EmbosserProfile)
            .HasForeignKey(p => p.EmbosserProfileId)
            .OnDelete(DeleteBehavior.Cascade);
            
        // SetNull clears the selection when the selected layout is deleted, as the migrations do,
        // and avoids a second cascade path to the same rows.
        modelBuilder.Entity<EmbosserProfile>()
            .HasOne(p => p.SelectedProfilePaperLayout)
            .WithMany()
            .HasForeignKey(p => p.SelectedProfilePaperLayoutId)
            .OnDelete(DeleteBehavior.SetNull);
    }
}

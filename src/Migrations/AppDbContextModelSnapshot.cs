/*
 * Snapshot of the whole entity model as it currently stands. When a new migration is added, Entity
 * Framework compares this snapshot with the model built from AppDbContext and turns the
 * differences into that migration's schema changes. Its content matches AddEmbosserId's target
 * model, including the nullable EmbosserId column on EmbosserProfiles. The tooling rewrites this
 * snapshot when migrations are added or removed. A manual edit here changes what the next
 * generated migration will contain.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using BraillePrinterApp;
using BraillePrinterApp.Data;

#nullable disable

namespace BraillePrinterApp.Migrations
{
    [DbContext(typeof(AppDbContext))]
    partial class AppDbContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// Entities are registered in blocks keyed by name; a later block for a name already
        /// declared, such as EmbosserProfile, adds to that entity rather than redefining it.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "9.0.6");

            modelBuilder.Entity("BraillePrinterApp.Models.Embosser", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Relational:JsonPropertyName", "id");

                    // Name and Type are required TEXT columns, so an Embosser cannot be saved with
                    // either left null.
                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasAnnotation("Relational:JsonPropertyName", "name");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasAnnotation("Relational:JsonPropertyName", "type");

                    b.HasKey("Id");

                    b.ToTable("Embossers");
                });

            modelBuilder.Entity("BraillePrinterApp.Models.EmbosserProfile", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("DuplexMode")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("EmbosserId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // OutputFileName and PrinterNameOrIp are both optional, so either may be NULL
                    // whatever OutputOption holds; the model itself enforces no pairing between
                    // them.
                    b.Property<string>("OutputFileName")
                        .HasColumnType("TEXT");

                    // Non-nullable, so every profile stores an output option, which is 0 when the
                    // property was never set.
                    b.Property<int>("OutputOption")
                        .HasColumnType("INTEGER");

                    b.Property<string>("PrinterNameOrIp")
                        .HasColumnType("TEXT");

                    b.Property<int?>("SelectedProfilePaperLayoutId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("SelectedProfilePaperLayoutId");

                    b.ToTable("EmbosserProfiles");
                });

            // PaperLayout has the same layout columns as ProfilePaperLayout but is not owned by
            // any profile; it reaches embossers only through the EmbosserPaperLayouts join table.
            modelBuilder.Entity("BraillePrinterApp.Models.PaperLayout", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("BindingMarginChars")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Relational:JsonPropertyName", "bindingMarginChars");

                    b.Property<int>("CharsPerLine")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Relational:JsonPropertyName", "charsPerLine");

                    b.Property<int>("LinesPerPage")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Relational:JsonPropertyName", "linesPerPage");

                    b.Property<int>("MaxCharsPerLine")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Relational:JsonPropertyName", "maxCharPerLine");

                    b.Property<int>("MaxLinesPerPage")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Relational:JsonPropertyName", "maxLinesPerPage");

                    b.Property<string>("PaperSize")
                        .IsRequired()
                        .HasColumnType("TEXT")
                        .HasAnnotation("Relational:JsonPropertyName", "paperSize");

                    b.Property<int>("TopMarginInLines")
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Relational:JsonPropertyName", "topMarginInLines");

                    b.HasKey("Id");

                    b.ToTable("PaperLayouts");
                });

            // Profile-owned copy of layout values in its own table, so changing a row here leaves
            // PaperLayout rows untouched.
            modelBuilder.Entity("BraillePrinterApp.Models.ProfilePaperLayout", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("BindingMarginChars")
                        .HasColumnType("INTEGER");

                    b.Property<int>("CharsPerLine")
                        .HasColumnType("INTEGER");

                    b.Property<int>("EmbosserProfileId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("LinesPerPage")
                        .HasColumnType("INTEGER");

                    b.Property<int>("MaxCharsPerLine")
                        .HasColumnType("INTEGER");

                    b.Property<int>("MaxLinesPerPage")
                        .HasColumnType("INTEGER");

                    b.Property<string>("PaperSize")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("TopMarginInLines")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    // Index on the owning key, used when loading a profile's ProfilePaperLayouts
                    // collection and when cascading a profile delete.
                    b.HasIndex("EmbosserProfileId");

                    b.ToTable("ProfilePaperLayouts");
                });

            modelBuilder.Entity("EmbosserPaperLayout", b =>
                {
                    b.Property<int>("EmbossersId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("PaperLayoutsId")
                        .HasColumnType("INTEGER");

                    // Neither key column is generated, so each join row takes both ids from
                    // existing Embosser and PaperLayout rows.
                    b.HasKey("EmbossersId", "PaperLayoutsId");

                    b.HasIndex("PaperLayoutsId");

                    b.ToTable("EmbosserPaperLayouts", (string)null);
                });

            modelBuilder.Entity("BraillePrinterApp.Models.EmbosserProfile", b =>
                {
                    // Example: if profile 5 selects layout 9 and layout 9 is deleted, profile 5
                    // remains with SelectedProfilePaperLayoutId set to NULL.
                    b.HasOne("BraillePrinterApp.Models.ProfilePaperLayout", "SelectedProfilePaperLayout")
                        .WithMany()
                        .HasForeignKey("SelectedProfilePaperLayoutId")
                        .OnDelete(DeleteBehavior.SetNull);

                    b.Navigation("SelectedProfilePaperLayout");
                });

            modelBuilder.Entity("BraillePrinterApp.Models.ProfilePaperLayout", b =>
                {
                    // Nothing here requires the selected layout to be one of the profile's own
                    // layouts. If layout 9 belongs to profile 3 while profile 5 selects it,
                    // deleting profile 3 cascades to layout 9, which then clears profile 5's
                    // selection.
                    b.HasOne("BraillePrinterApp.Models.EmbosserProfile", "EmbosserProfile")
                        .WithMany("ProfilePaperLayouts")
                        .HasForeignKey("EmbosserProfileId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("EmbosserProfile");
                });

            modelBuilder.Entity("EmbosserPaperLayout", b =>
                {
                    // Both join links are required and cascade, so a join row can exist only while
                    // its embosser and its layout both exist.
                    b.HasOne("BraillePrinterApp.Models.Embosser", null)
                        .WithMany()
                        .HasForeignKey("EmbossersId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("BraillePrinterApp.Models.PaperLayout", null)
                        .WithMany()
                        .HasForeignKey("PaperLayoutsId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();
                });

            modelBuilder.Entity("BraillePrinterApp.Models.EmbosserProfile", b =>
                {
                    // Exposes the collection filled by the owning link, so a query for a profile
                    // can include its ProfilePaperLayouts.
                    b.Navigation("ProfilePaperLayouts");
                });
#pragma warning restore 612, 618
        }
    }
}

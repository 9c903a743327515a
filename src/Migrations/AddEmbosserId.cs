/*
 * Schema migration that adds a nullable integer EmbosserId column to the EmbosserProfiles table
 * and removes it again on rollback. Up and Down are inverses, so applying and then reverting
 * leaves the table as before, except that any values written to EmbosserId are lost.
 * BuildTargetModel records the full entity model as it stands once Up has run. The Migration
 * attribute's identifier places this step among the other migrations. Inside that model, each
 * entity's properties and keys are declared first, then relationships, then navigations.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using BraillePrinterApp;
using BraillePrinterApp.Data;

#nullable disable

namespace BraillePrinterApp.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20250921162538_AddEmbosserId")]
    public partial class AddEmbosserId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable with no default value, so every row already in EmbosserProfiles gets NULL
            // here, and inserts that omit the column also store NULL; a non-nullable column would
            // need a default to fill the existing rows.
            migrationBuilder.AddColumn<int>(
                name: "EmbosserId",
                table: "EmbosserProfiles",
                type: "INTEGER",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Discards the column together with any values stored in it; running Up again restores
            // the column, but every row gets NULL.
            migrationBuilder.DropColumn(
                name: "EmbosserId",
                table: "EmbosserProfiles");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "9.0.6");

            modelBuilder.Entity("BraillePrinterApp.Models.Embosser", b =>
                {
                    // ValueGeneratedOnAdd on an integer key lets the database assign Id on insert,
                    // so new entities are saved without an Id set.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasAnnotation("Relational:JsonPropertyName", "id");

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

                    // A nullable bool kept in an INTEGER column: NULL means no duplex setting was
                    // stored, otherwise the value is 0 or 1.
                    b.Property<bool?>("DuplexMode")
                        .HasColumnType("INTEGER");

                    // The column added by Up; the model gives it no foreign key, navigation or
                    // index, so nothing ties its value to a row in Embossers.
                    b.Property<int?>("EmbosserId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("OutputFileName")
                        .HasColumnType("TEXT");

                    b.Property<int>("OutputOption")
                        .HasColumnType("INTEGER");

                    b.Property<string>("PrinterNameOrIp")
                        .HasColumnType("TEXT");

                    // Nullable so that a profile can exist with no selected layout; the SetNull
                    // rule further down clears it when the referenced layout is deleted.
                    b.Property<int?>("SelectedProfilePaperLayoutId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // Index on the foreign key column, used when looking up or clearing profiles
                    // that point at a given ProfilePaperLayout.
                    b.HasIndex("SelectedProfilePaperLayoutId");

                    b.ToTable("EmbosserProfiles");
                });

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

            modelBuilder.Entity("BraillePrinterApp.Models.ProfilePaperLayout", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("BindingMarginChars")
                        .HasColumnType("INTEGER");

                    b.Property<int>("CharsPerLine")
                        .HasColumnType("INTEGER");

                    // Non-nullable, so every ProfilePaperLayout must belong to exactly one
                    // EmbosserProfile.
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

                    b.HasIndex("EmbosserProfileId");

                    b.ToTable("ProfilePaperLayouts");
                });

            // Join entity for the many-to-many link between Embosser and PaperLayout, identified
            // by the string name EmbosserPaperLayout rather than by a model class; each row pairs
            // one embosser with one layout.
            modelBuilder.Entity("EmbosserPaperLayout", b =>
                {
                    b.Property<int>("EmbossersId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("PaperLayoutsId")
                        .HasColumnType("INTEGER");

                    // The composite key makes each embosser and layout pair unique, so linking the
                    // same pair twice fails; its leading column EmbossersId already serves lookups
                    // by embosser, which is why a separate index is declared only on
                    // PaperLayoutsId.
                    b.HasKey("EmbossersId", "PaperLayoutsId");

                    b.HasIndex("PaperLayoutsId");

                    // A null schema keeps the table in the database's default schema.
                    b.ToTable("EmbosserPaperLayouts", (string)null);
                });

            modelBuilder.Entity("BraillePrinterApp.Models.EmbosserProfile", b =>
                {
                    // A profile points to one selected ProfilePaperLayout, and WithMany() with no
                    // argument gives the layout no collection pointing back. Deleting that layout
                    // sets SelectedProfilePaperLayoutId to NULL on any profile using it, instead
                    // of deleting the profile.
                    b.HasOne("BraillePrinterApp.Models.ProfilePaperLayout", "SelectedProfilePaperLayout")
                        .WithMany()
                        .HasForeignKey("SelectedProfilePaperLayoutId")
                        .OnDelete(DeleteBehavior.SetNull);

                    b.Navigation("SelectedProfilePaperLayout");
                });

            modelBuilder.Entity("BraillePrinterApp.Models.ProfilePaperLayout", b =>
                {
                    // Required owning link: deleting an EmbosserProfile also deletes all of its
                    // ProfilePaperLayouts, so the two tables reference each other in both
                    // directions.
                    b.HasOne("BraillePrinterApp.Models.EmbosserProfile", "EmbosserProfile")
                        .WithMany("ProfilePaperLayouts")
                        .HasForeignKey("EmbosserProfileId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("EmbosserProfile");
                });

            modelBuilder.Entity("EmbosserPaperLayout", b =>
                {
                    // Deleting either an Embosser or a PaperLayout removes its join rows, but
                    // never the entity on the other side of the link.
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
                    // Declares the inverse collection of the owning link configured above; it
                    // comes last because navigations follow all relationships.
                    b.Navigation("ProfilePaperLayouts");
                });
#pragma warning restore 612, 618
        }
    }
}

using System;
using BraillePrinterApp.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace BraillePrinterApp.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20250725234958_InitialCreate")]
    partial class InitialCreate
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "9.0.6");

            modelBuilder.Entity("BraillePrinterApp.Models.Embosser", b =>
                {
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

                    b.Property<bool?>("DuplexMode")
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

                    b.Property<int?>("SelectedProfilePaperLayoutId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Type")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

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

            modelBuilder.Entity("EmbosserPaperLayout", b =>
                {
                    b.Property<int>("EmbossersId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("PaperLayoutsId")
                        .HasColumnType("INTEGER");

                    b.HasKey("EmbossersId", "PaperLayoutsId");

                    b.HasIndex("PaperLayoutsId");

                    b.ToTable("EmbosserPaperLayouts", (string)null);
                });

            modelBuilder.Entity("BraillePrinterApp.Models.EmbosserProfile", b =>
                {
                    b.HasOne("BraillePrinterApp.Models.ProfilePaperLayout", "SelectedProfilePaperLayout")
                        .WithMany()
                        .HasForeignKey("SelectedProfilePaperLayoutId")
                        .OnDelete(DeleteBehavior.SetNull);

                    b.Navigation("SelectedProfilePaperLayout");
                });

            modelBuilder.Entity("BraillePrinterApp.Models.ProfilePaperLayout", b =>
                {
                    b.HasOne("BraillePrinterApp.Models.EmbosserProfile", "EmbosserProfile")
                        .WithMany("ProfilePaperLayouts")
                        .HasForeignKey("EmbosserProfileId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("EmbosserProfile");
                });

            modelBuilder.Entity("EmbosserPaperLayout", b =>
                {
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
                    b.Navigation("ProfilePaperLayouts");
                });
#pragma warning restore 612, 618
        }
    }
}

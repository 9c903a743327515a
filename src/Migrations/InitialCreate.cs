/*
 * Builds the SQLite schema for embossers, paper layouts and embosser profiles, and removes it
 * again. Up creates five tables: Embossers and PaperLayouts joined many-to-many through
 * EmbosserPaperLayouts, plus EmbosserProfiles and ProfilePaperLayouts, which reference each other.
 * Because of that cycle, the reference from a profile to its selected layout is added only after
 * both tables exist. Down reverses the work, dropping that reference first and each referencing
 * table before the table it points at.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace BraillePrinterApp.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The Sqlite:Autoincrement annotation gives the key SQLite's AUTOINCREMENT, so ids of
            // deleted rows are not handed out again.
            migrationBuilder.CreateTable(
                name: "Embossers",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: false),
                    Type = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Embossers", x => x.Id);
                });

            // These layout columns are all non-null integers except PaperSize, so each row must
            // carry a full set of values.
            migrationBuilder.CreateTable(
                name: "PaperLayouts",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PaperSize = table.Column<string>(type: "TEXT", nullable: false),
                    MaxCharsPerLine = table.Column<int>(type: "INTEGER", nullable: false),
                    MaxLinesPerPage = table.Column<int>(type: "INTEGER", nullable: false),
                    CharsPerLine = table.Column<int>(type: "INTEGER", nullable: false),
                    LinesPerPage = table.Column<int>(type: "INTEGER", nullable: false),
                    BindingMarginChars = table.Column<int>(type: "INTEGER", nullable: false),
                    TopMarginInLines = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PaperLayouts", x => x.Id);
                });

            // This join table has no key column of its own; a row exists only as a link between
            // one embosser and one paper layout.
            migrationBuilder.CreateTable(
                name: "EmbosserPaperLayouts",
                columns: table => new
                {
                    EmbossersId = table.Column<int>(type: "INTEGER", nullable: false),
                    PaperLayoutsId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key allows each embosser and layout pair only once, and its
                    // leading column already serves lookups by EmbossersId.
                    table.PrimaryKey("PK_EmbosserPaperLayouts", x => new { x.EmbossersId, x.PaperLayoutsId });
                    // Deleting an embosser removes its link rows but leaves the paper layouts
                    // themselves in place.
                    table.ForeignKey(
                        name: "FK_EmbosserPaperLayouts_Embossers_EmbossersId",
                        column: x => x.EmbossersId,
                        principalTable: "Embossers",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a paper layout likewise removes only its links, so embossers keep
                    // existing.
                    table.ForeignKey(
                        name: "FK_EmbosserPaperLayouts_PaperLayouts_PaperLayoutsId",
                        column: x => x.PaperLayoutsId,
                        principalTable: "PaperLayouts",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Created without the foreign key on SelectedProfilePaperLayoutId, because
            // ProfilePaperLayouts does not exist yet at this point.
            migrationBuilder.CreateTable(
                name: "EmbosserProfiles",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: false),
                    Type = table.Column<string>(type: "TEXT", nullable: false),
                    SelectedProfilePaperLayoutId = table.Column<int>(type: "INTEGER", nullable: true),
                    OutputOption = table.Column<int>(type: "INTEGER", nullable: false),
                    DuplexMode = table.Column<bool>(type: "INTEGER", nullable: true),
                    OutputFileName = table.Column<string>(type: "TEXT", nullable: true),
                    PrinterNameOrIp = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // DuplexMode is a nullable boolean stored as INTEGER, so a profile can leave
                    // it unset rather than choose true or false.
                    table.PrimaryKey("PK_EmbosserProfiles", x => x.Id);
                });

            // Holds the same layout columns as PaperLayouts plus the owning EmbosserProfileId, so
            // each profile keeps its own layout rows.
            migrationBuilder.CreateTable(
                name: "ProfilePaperLayouts",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PaperSize = table.Column<string>(type: "TEXT", nullable: false),
                    MaxCharsPerLine = table.Column<int>(type: "INTEGER", nullable: false),
                    MaxLinesPerPage = table.Column<int>(type: "INTEGER", nullable: false),
                    CharsPerLine = table.Column<int>(type: "INTEGER", nullable: false),
                    LinesPerPage = table.Column<int>(type: "INTEGER", nullable: false),
                    BindingMarginChars = table.Column<int>(type: "INTEGER", nullable: false),
                    TopMarginInLines = table.Column<int>(type: "INTEGER", nullable: false),
                    EmbosserProfileId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProfilePaperLayouts", x => x.Id);
                    // Deleting a profile deletes every layout row it owns.
                    table.ForeignKey(
                        name: "FK_ProfilePaperLayouts_EmbosserProfiles_EmbosserProfileId",
                        column: x => x.EmbosserProfileId,
                        principalTable: "EmbosserProfiles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Speeds lookups of the embossers linked to a given paper layout, which the composite
            // key's column order does not cover.
            migrationBuilder.CreateIndex(
                name: "IX_EmbosserPaperLayouts_PaperLayoutsId",
                table: "EmbosserPaperLayouts",
                column: "PaperLayoutsId");

            // Indexes the selected-layout column that the foreign key added at the end of Up will
            // check.
            migrationBuilder.CreateIndex(
                name: "IX_EmbosserProfiles_SelectedProfilePaperLayoutId",
                table: "EmbosserProfiles",
                column: "SelectedProfilePaperLayoutId");

            // Supports finding all layouts of one profile and the cascade from profile deletes.
            migrationBuilder.CreateIndex(
                name: "IX_ProfilePaperLayouts_EmbosserProfileId",
                table: "ProfilePaperLayouts",
                column: "EmbosserProfileId");

            // Closes the cycle now that both tables exist. SetNull means deleting a selected
            // layout clears the profile's choice instead of deleting the profile.
            migrationBuilder.AddForeignKey(
                name: "FK_EmbosserProfiles_ProfilePaperLayouts_SelectedProfilePaperLayoutId",
                table: "EmbosserProfiles",
                column: "SelectedProfilePaperLayoutId",
                principalTable: "ProfilePaperLayouts",
                principalColumn: "Id",
                onDelete: ReferentialAction.SetNull);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removing this reference first breaks the cycle, so the two profile tables can then
            // be dropped in order.
            migrationBuilder.DropForeignKey(
                name: "FK_EmbosserProfiles_ProfilePaperLayouts_SelectedProfilePaperLayoutId",
                table: "EmbosserProfiles");

            // The join table goes before Embossers and PaperLayouts because its foreign keys point
            // at both.
            migrationBuilder.DropTable(
                name: "EmbosserPaperLayouts");

            migrationBuilder.DropTable(
                name: "Embossers");

            migrationBuilder.DropTable(
                name: "PaperLayouts");

            // ProfilePaperLayouts must go before EmbosserProfiles, since its EmbosserProfileId
            // column still references that table.
            migrationBuilder.DropTable(
                name: "ProfilePaperLayouts");

            migrationBuilder.DropTable(
                name: "EmbosserProfiles");
        }
    }
}

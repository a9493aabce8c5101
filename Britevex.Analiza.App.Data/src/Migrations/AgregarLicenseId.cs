/*
 * Adds a required text column named LicenseId to the IntegrationFiles and Archivos tables, and
 * Down drops it from both again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Britevex.Analiza.App.Data.Migrations
{
    /// <inheritdoc />
    public partial class AgregarLicenseId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so rows already in the table receive the given default;
            // SQLite rejects adding a NOT NULL column without a non-null default.
            migrationBuilder.AddColumn<string>(
                name: "LicenseId",
                table: "IntegrationFiles",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            // Archivos is the table the model maps the MetadataFile entity to.
            migrationBuilder.AddColumn<string>(
                name: "LicenseId",
                table: "Archivos",
                type: "TEXT",
                nullable: false,
                defaultValue: "");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards stored LicenseId values; running Up again refills rows with the
            // default only.
            migrationBuilder.DropColumn(
                name: "LicenseId",
                table: "IntegrationFiles");

            migrationBuilder.DropColumn(
                name: "LicenseId",
                table: "Archivos");
        }
    }
}

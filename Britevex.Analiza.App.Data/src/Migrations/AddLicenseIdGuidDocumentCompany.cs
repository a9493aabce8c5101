/*
 * Adds a required LicenseId column to Sincronizaciones and two optional GuidCompany and
 * GuidDocument columns to SincronizacionDocs; Down drops the same three columns.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace Britevex.Analiza.App.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddLicenseIdGuidDocumentCompany : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows get an empty string, so the non-null rule holds when the column is
            // added to a table that already has data.
            migrationBuilder.AddColumn<string>(
                name: "LicenseId",
                table: "Sincronizaciones",
                type: "TEXT",
                nullable: false,
                defaultValue: "");

            // Nullable, so existing document rows are left without a value and need no default.
            migrationBuilder.AddColumn<string>(
                name: "GuidCompany",
                table: "SincronizacionDocs",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "GuidDocument",
                table: "SincronizacionDocs",
                type: "TEXT",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards its data; running Up again gives LicenseId back only as
            // empty strings.
            migrationBuilder.DropColumn(
                name: "LicenseId",
                table: "Sincronizaciones");

            migrationBuilder.DropColumn(
                name: "GuidCompany",
                table: "SincronizacionDocs");

            migrationBuilder.DropColumn(
                name: "GuidDocument",
                table: "SincronizacionDocs");
        }
    }
}

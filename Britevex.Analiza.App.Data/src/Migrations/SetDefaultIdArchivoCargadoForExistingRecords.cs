/*
 * Fills IdArchivoCargado on existing SincronizacionDocs rows once the preceding migration has
 * added the column. Down reverses this with raw SQL.
 */
using Britevex.Analiza.App.Data;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Britevex.Analiza.App.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(BritevexAnalizaDbContext))]
    [Migration("20260414163100_SetDefaultIdArchivoCargadoForExistingRecords")]
    public class SetDefaultIdArchivoCargadoForExistingRecords : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only NULL rows change, so rows that already hold a value keep it. Afterward no row
            // has a NULL IdArchivoCargado.
            migrationBuilder.Sql(@"
                UPDATE SincronizacionDocs
                SET IdArchivoCargado = '00000000-0000-0000-0000-000000000000'
                WHERE IdArchivoCargado IS NULL;
            ");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down cannot tell rows set by Up from rows that held the all-zero GUID text
            // beforehand, so both kinds become NULL.
            migrationBuilder.Sql(@"
                UPDATE SincronizacionDocs
                SET IdArchivoCargado = NULL
                WHERE IdArchivoCargado = '00000000-0000-0000-0000-000000000000';
            ");
        }
    }
}

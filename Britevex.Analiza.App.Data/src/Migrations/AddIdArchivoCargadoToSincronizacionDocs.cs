/*
 * Adds a nullable TEXT column IdArchivoCargado to the SincronizacionDocs table, and Down removes
 * it again. Its migration ID sorts just before SetDefaultIdArchivoCargadoForExistingRecords, so
 * that migration runs after the column exists.
 */
using Britevex.Analiza.App.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Britevex.Analiza.App.Data.Migrations
{
    [DbContext(typeof(BritevexAnalizaDbContext))]
    [Migration("20260414163000_AddIdArchivoCargadoToSincronizacionDocs")]
    public class AddIdArchivoCargadoToSincronizacionDocs : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in the table stay valid without a value until the
            // follow-up migration fills them.
            migrationBuilder.AddColumn<string>(
                name: "IdArchivoCargado",
                table: "SincronizacionDocs",
                type: "TEXT",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every value stored in it.
            migrationBuilder.DropColumn(
                name: "IdArchivoCargado",
                table: "SincronizacionDocs");
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // The target model here holds only the product version annotation, with no entity
            // definitions.
            modelBuilder.HasAnnotation("ProductVersion", "9.0.0");
        }
    }
}

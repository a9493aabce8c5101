/*
 * Adds two SQLite tables with no foreign keys to each other or to earlier tables: PolizaOutbox and
 * CfdiSyncCursor. PolizaOutbox holds payload rows, each carrying a batch, counts, a Status, an
 * attempt count, a next-attempt time and timestamps. CfdiSyncCursor holds rows of dates keyed by
 * EmpresaGuid and Direccion. Up creates both tables and then their indexes. Down drops the two
 * tables, which also removes their indexes.
 */
using System;
using Britevex.Analiza.App.Data;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Britevex.Analiza.App.Data.Migrations
{
    /// <summary>
    /// The DbContext attribute binds this migration to BritevexAnalizaDbContext, and EF Core orders
    /// migrations by the id in the Migration attribute, so that id decides when this one runs.
    /// </summary>
    [DbContext(typeof(BritevexAnalizaDbContext))]
    [Migration("20260421120000_AddPolizaOutboxAndCfdiSyncCursor")]
    public class AddPolizaOutboxAndCfdiSyncCursor : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // DateTime columns are stored as TEXT by the SQLite provider. NextAttemptAt, UpdatedAt
            // and SentAt are nullable, so a new row can leave them empty. The Sqlite:Autoincrement
            // annotation keeps SQLite from reusing the id of a deleted row.
            migrationBuilder.CreateTable(
                name: "PolizaOutbox",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    BatchId = table.Column<string>(type: "TEXT", nullable: false),
                    EmpresaGuid = table.Column<string>(type: "TEXT", nullable: false),
                    Tenant = table.Column<string>(type: "TEXT", nullable: false),
                    License = table.Column<string>(type: "TEXT", nullable: false),
                    CompanyLink = table.Column<string>(type: "TEXT", nullable: true),
                    Payload = table.Column<string>(type: "TEXT", nullable: false),
                    TotalUuids = table.Column<int>(type: "INTEGER", nullable: false),
                    TotalPolizas = table.Column<int>(type: "INTEGER", nullable: false),
                    Status = table.Column<string>(type: "TEXT", nullable: false),
                    Attempts = table.Column<int>(type: "INTEGER", nullable: false),
                    NextAttemptAt = table.Column<DateTime>(type: "TEXT", nullable: true),
                    LastError = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "TEXT", nullable: true),
                    SentAt = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Id is only the row identity; nothing here makes BatchId or any other column
                    // unique.
                    table.PrimaryKey("PK_PolizaOutbox", x => x.Id);
                });

            // Unlike PolizaOutbox, Tenant and License are nullable here, while EmpresaGuid,
            // Direccion and FechaVinculacion are required and ClFecha may stay empty.
            migrationBuilder.CreateTable(
                name: "CfdiSyncCursor",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    EmpresaGuid = table.Column<string>(type: "TEXT", nullable: false),
                    Tenant = table.Column<string>(type: "TEXT", nullable: true),
                    License = table.Column<string>(type: "TEXT", nullable: true),
                    Direccion = table.Column<string>(type: "TEXT", nullable: false),
                    FechaVinculacion = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ClFecha = table.Column<DateTime>(type: "TEXT", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Id is the row key; uniqueness per company and direction comes from the index
                    // created further down.
                    table.PrimaryKey("PK_CfdiSyncCursor", x => x.Id);
                });

            // Status comes first in this index, so a query that filters on Status and then ranges
            // over or sorts by NextAttemptAt can use it; a filter on NextAttemptAt alone cannot
            // seek on it.
            migrationBuilder.CreateIndex(
                name: "IX_PolizaOutbox_Status_NextAttemptAt",
                table: "PolizaOutbox",
                columns: new[] { "Status", "NextAttemptAt" });

            // Unique, so a second row with the same EmpresaGuid and Direccion fails to insert;
            // Tenant and License are not part of the key, so rows that differ only in those still
            // collide.
            migrationBuilder.CreateIndex(
                name: "IX_CfdiSyncCursor_EmpresaGuid_Direccion",
                table: "CfdiSyncCursor",
                columns: new[] { "EmpresaGuid", "Direccion" },
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Neither table references the other, so this drop order is free.
            migrationBuilder.DropTable(name: "CfdiSyncCursor");
            migrationBuilder.DropTable(name: "PolizaOutbox");
        }
    }
}

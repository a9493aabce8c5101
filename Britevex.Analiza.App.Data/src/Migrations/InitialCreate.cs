/*
 * Creates the six base SQLite tables. Sesiones is keyed by Email, while Archivos and
 * IntegrationFiles are keyed by Hash. Sincronizaciones, SincronizacionDetalles and
 * SincronizacionDocs form a parent-to-child chain with autoincrement ids, linked by foreign keys
 * declared with cascade delete, so removing a sincronización takes its detalles and their docs
 * with it. Up creates each parent before its child and then indexes both foreign key columns. Down
 * drops children before parents.
 */
using System;
using Britevex.Analiza.App.Data;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Britevex.Analiza.App.Data.Migrations
{
    /// <summary>
    /// Base tables as they stood before AgregarLicenseId; the later migrations add the rest.
    /// </summary>
    [DbContext(typeof(BritevexAnalizaDbContext))]
    [Migration("20250109000000_InitialCreate")]
    public class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Email is the primary key, so each email holds at most one row and inserting the same
            // email again fails; TotalSesiones and the dates live in that single row.
            migrationBuilder.CreateTable(
                name: "Sesiones",
                columns: table => new
                {
                    Email = table.Column<string>(type: "TEXT", nullable: false),
                    UltimoAccesso = table.Column<DateTime>(type: "TEXT", nullable: false),
                    IdentidadBritevexJson = table.Column<string>(type: "TEXT", nullable: true),
                    FechaCreacion = table.Column<DateTime>(type: "TEXT", nullable: false),
                    FechaExpiracion = table.Column<DateTime>(type: "TEXT", nullable: true),
                    TotalSesiones = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Sesiones", x => x.Email);
                });

            // Only Hash, Status and FileType are required; a second file with the same Hash cannot
            // be inserted. EF Core quotes identifiers in the SQL it generates, so a column named
            // Index works here.
            migrationBuilder.CreateTable(
                name: "Archivos",
                columns: table => new
                {
                    Hash = table.Column<string>(type: "TEXT", nullable: false),
                    Index = table.Column<string>(type: "TEXT", nullable: true),
                    TenantId = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    ZipName = table.Column<string>(type: "TEXT", nullable: true),
                    ProcessingPath = table.Column<string>(type: "TEXT", nullable: true),
                    FinalPath = table.Column<string>(type: "TEXT", nullable: true),
                    ErrorFinalPath = table.Column<string>(type: "TEXT", nullable: true),
                    ErrorMessage = table.Column<string>(type: "TEXT", nullable: true),
                    Status = table.Column<string>(type: "TEXT", nullable: false),
                    FileType = table.Column<string>(type: "TEXT", nullable: false),
                    CreateAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ValidationAt = table.Column<DateTime>(type: "TEXT", nullable: true),
                    EndAt = table.Column<DateTime>(type: "TEXT", nullable: true),
                    BatchId = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Archivos", x => x.Hash);
                });

            // Every column is required and Hash is the key; no foreign key ties these rows to
            // Archivos.
            migrationBuilder.CreateTable(
                name: "IntegrationFiles",
                columns: table => new
                {
                    Hash = table.Column<string>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false),
                    InitialPath = table.Column<string>(type: "TEXT", nullable: false),
                    TenantId = table.Column<string>(type: "TEXT", nullable: false),
                    CreateAt = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_IntegrationFiles", x => x.Hash);
                });

            // Month and Year are kept as separate integers beside the Start and End dates.
            // EsAutomatica is a bool stored as INTEGER 0 or 1. CompanyGuid may be null, while
            // IdentidadBritevex and Tenant are required.
            migrationBuilder.CreateTable(
                name: "Sincronizaciones",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    IdSincronizacionAnaliza = table.Column<string>(type: "TEXT", nullable: true),
                    CompanyGuid = table.Column<string>(type: "TEXT", nullable: true),
                    IdentidadBritevex = table.Column<string>(type: "TEXT", nullable: false),
                    Tenant = table.Column<string>(type: "TEXT", nullable: false),
                    Start = table.Column<DateTime>(type: "TEXT", nullable: false),
                    End = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Month = table.Column<int>(type: "INTEGER", nullable: false),
                    Year = table.Column<int>(type: "INTEGER", nullable: false),
                    EsAutomatica = table.Column<bool>(type: "INTEGER", nullable: false),
                    CreateAt = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Sincronizaciones", x => x.Id);
                });

            // Each row carries the four counters for one combination of Sistema, EsEmitido and
            // EsVigente. For example, Sistema ADD with EsEmitido 1 and EsVigente 0 feeds the
            // Add…CanceladosEmitidos columns of the summary view. Nothing here stops two rows of
            // the same combination under one sincronización, and Sistema has no check on its
            // values.
            migrationBuilder.CreateTable(
                name: "SincronizacionDetalles",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    SincronizacionId = table.Column<int>(type: "INTEGER", nullable: false),
                    Sistema = table.Column<string>(type: "TEXT", nullable: false),
                    EsEmitido = table.Column<bool>(type: "INTEGER", nullable: false),
                    EsVigente = table.Column<bool>(type: "INTEGER", nullable: false),
                    Ingresos = table.Column<int>(type: "INTEGER", nullable: false),
                    Egresos = table.Column<int>(type: "INTEGER", nullable: false),
                    Pagos = table.Column<int>(type: "INTEGER", nullable: false),
                    Nominas = table.Column<int>(type: "INTEGER", nullable: false),
                    CreateAt = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SincronizacionDetalles", x => x.Id);
                    // Inserting a detalle needs an existing Sincronizaciones Id when SQLite
                    // enforces foreign keys, and deleting a sincronización deletes its detalles.
                    table.ForeignKey(
                        name: "FK_SincronizacionDetalles_Sincronizaciones_SincronizacionId",
                        column: x => x.SincronizacionId,
                        principalTable: "Sincronizaciones",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Total is a decimal kept as TEXT, the SQLite provider's storage for decimals. Sistema
            // is nullable here although it is required on detalles. Each doc is linked to its
            // detalle through IdSincronizacionDetalle.
            migrationBuilder.CreateTable(
                name: "SincronizacionDocs",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    IdSincronizacionDetalle = table.Column<int>(type: "INTEGER", nullable: false),
                    Sistema = table.Column<string>(type: "TEXT", nullable: true),
                    TfdUuid = table.Column<string>(type: "TEXT", nullable: false),
                    Fecha = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Total = table.Column<decimal>(type: "TEXT", nullable: false),
                    RfcEmisor = table.Column<string>(type: "TEXT", nullable: false),
                    RazonSocialEmisor = table.Column<string>(type: "TEXT", nullable: true),
                    RfcReceptor = table.Column<string>(type: "TEXT", nullable: false),
                    RazonSocialReceptor = table.Column<string>(type: "TEXT", nullable: true),
                    TipoComprobante = table.Column<string>(type: "TEXT", nullable: false),
                    Vigente = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SincronizacionDocs", x => x.Id);
                    // The second cascade finishes the chain: a detalle's deletion, direct or
                    // cascaded from its sincronización, removes its docs.
                    table.ForeignKey(
                        name: "FK_SincronizacionDocs_SincronizacionDetalles_IdSincronizacionDetalle",
                        column: x => x.IdSincronizacionDetalle,
                        principalTable: "SincronizacionDetalles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Indexes the foreign key so that finding or cascade-deleting the detalles of one
            // sincronización does not scan the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_SincronizacionDetalles_SincronizacionId",
                table: "SincronizacionDetalles",
                column: "SincronizacionId");

            // Same purpose for docs looked up or deleted by their detalle.
            migrationBuilder.CreateIndex(
                name: "IX_SincronizacionDocs_IdSincronizacionDetalle",
                table: "SincronizacionDocs",
                column: "IdSincronizacionDetalle");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Children go first, docs then detalles then sincronizaciones, so no table is dropped
            // while another still holds a foreign key to it.
            migrationBuilder.DropTable(name: "SincronizacionDocs");
            migrationBuilder.DropTable(name: "SincronizacionDetalles");
            migrationBuilder.DropTable(name: "Sincronizaciones");
            // These three tables have no foreign keys, so their order is free.
            migrationBuilder.DropTable(name: "IntegrationFiles");
            migrationBuilder.DropTable(name: "Archivos");
            migrationBuilder.DropTable(name: "Sesiones");
        }
    }
}

/*
 * Up adds two nullable TEXT columns, InitialConciliationSnapshot and ConciliationTimestamp, to the
 * Sincronizaciones table, and Down drops them again. Both columns accept NULL, so rows that
 * already exist get NULL in them and no default value is needed.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Britevex.Analiza.App.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddConciliationSnapshotFields : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "InitialConciliationSnapshot",
                table: "Sincronizaciones",
                type: "TEXT",
                nullable: true);

            // SQLite has no date type, so this DateTime column is stored as TEXT.
            migrationBuilder.AddColumn<DateTime>(
                name: "ConciliationTimestamp",
                table: "Sincronizaciones",
                type: "TEXT",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the same two columns that Up adds, and any values stored in them are
            // lost.
            migrationBuilder.DropColumn(
                name: "InitialConciliationSnapshot",
                table: "Sincronizaciones");

            migrationBuilder.DropColumn(
                name: "ConciliationTimestamp",
                table: "Sincronizaciones");
        }
    }
}

/*
 * Maps the app's entities onto a SQLite database with Entity Framework Core. It covers session,
 * file-metadata and integration-file tables, a sync hierarchy of header, detail and document rows,
 * three views, an outbox of poliza payloads and a per-company sync cursor. Enum columns are saved
 * as member names and read back with Enum.Parse, so a stored name that matches no enum member
 * throws when the row is loaded. The fallback connection string in OnConfiguring is the same one
 * the design-time factory uses.
 */
using Britevex.Analiza.App.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using System;

namespace Britevex.Analiza.App.Data
{
    public class BritevexAnalizaDbContext : DbContext
    {
        /// <summary>
        /// Options come from the caller. When they already name a provider, OnConfiguring leaves
        /// them alone.
        /// </summary>
        public BritevexAnalizaDbContext(DbContextOptions<BritevexAnalizaDbContext> options) : base(options) { }

        public virtual DbSet<Sesion> Sesiones { get; set; }
        public virtual DbSet<MetadataFile> MetadataFiles { get; set; }
        public virtual DbSet<IntegrationFile> IntegrationFiles { get; set; }
        public virtual DbSet<SincronizacionDocs> SincronizacionDocs { get; set; }
        public virtual DbSet<SincronizacionDetalle> SincronizacionDetalles { get; set; }
        public virtual DbSet<Sincronizacion> Sincronizaciones { get; set; }
        public virtual DbSet<SincronizacionSummary> SincronizacionSummaries { get; set; }
        public virtual DbSet<LastFilesUploaded> LastFilesUploaded { get; set; }
        public virtual DbSet<LastUploadExecutionSummary> LastUploadExecutionSummary { get; set; }

        public virtual DbSet<PolizaOutbox> PolizaOutbox { get; set; }
        public virtual DbSet<CfdiSyncCursor> CfdiSyncCursor { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The fallback applies only when the options reached the constructor without a
            // provider. The relative DataSource resolves against the process working directory,
            // and Cache=Shared lets connections in the same process share one cache.
            if (!optionsBuilder.IsConfigured)
            {
                optionsBuilder.UseSqlite("DataSource=ValreTix.sqlite; Cache=Shared");
            }
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Sesion>(b =>
            {
                // Email is the primary key, so only one session row can exist per email, and
                // inserting a second one with the same email fails on save.
                b.HasKey(s => s.Email);
                b.Property(s => s.Email).IsRequired();
                b.ToTable("Sesiones");
            });
            modelBuilder.Entity<MetadataFile>(b =>
            {
                // With Hash as the key, two files carrying the same Hash value cannot both be
                // stored.
                b.HasKey(m => m.Hash); // Establece el Hash como clave primaria
                b.Property(m => m.Hash).IsRequired();
                // The enum is written as its member name, so renaming or removing a member makes
                // existing rows with the old name fail to load.
                b.Property(e => e.Status)
                .HasConversion(
                    v => v.ToString(),           // Convierte a string al guardar
                    v => Enum.Parse<FileStatus>(v) // Convierte a enum al leer
                );
                b.Property(e => e.FileType)
                  .HasConversion(
                      v => v.ToString(),           // Convierte a string al guardar
                      v => Enum.Parse<FileType>(v) // Convierte a enum al leer
                  );
                b.ToTable("Archivos");
            });
            // No ToTable call is made here, so EF Core's convention names the table after the
            // DbSet property, IntegrationFiles.
            modelBuilder.Entity<IntegrationFile>(b =>
            {
                b.HasKey(i => i.Hash); // Establece el Hash como clave primaria
                b.Property(i => i.Hash).IsRequired();
                b.Property(i => i.TenantId).IsRequired();
                b.Property(i => i.Name).IsRequired();
                b.Property(i => i.InitialPath).IsRequired();
            });
            // Configuración de SincronizacionDocs
            modelBuilder.Entity<SincronizacionDocs>(b =>
            {
                b.HasKey(d => d.Id);
                // The database assigns Id on insert, so new rows are added with Id left at its
                // default.
                b.Property(d => d.Id).ValueGeneratedOnAdd(); // Autoincremental

                b.Property(d => d.TfdUuid).IsRequired();
                b.Property(d => d.Fecha).IsRequired();
                b.Property(d => d.Total).IsRequired();
                b.Property(d => d.RfcEmisor).IsRequired();
                b.Property(d => d.RfcReceptor).IsRequired();
                b.Property(d => d.TipoComprobante).IsRequired();

                // Relación con SincronizacionDetalle
                b.HasOne(d => d.SincronizacionDetalle)
                    .WithMany(s => s.SincronizacionDocs)
                    .HasForeignKey(d => d.IdSincronizacionDetalle);

                b.ToTable("SincronizacionDocs");
            });

            // Configuración de SincronizacionDetalle
            modelBuilder.Entity<SincronizacionDetalle>(b =>
            {
                b.HasKey(d => d.Id);
                b.Property(d => d.Id).ValueGeneratedOnAdd(); // Autoincremental

                b.Property(d => d.EsEmitido).IsRequired();
                b.Property(d => d.EsVigente).IsRequired();
                b.Property(d => d.Ingresos).IsRequired();
                b.Property(d => d.Egresos).IsRequired();
                b.Property(d => d.Pagos).IsRequired();
                b.Property(d => d.Nominas).IsRequired();
                b.Property(d => d.Sistema).IsRequired();
                // SincronizacionId is the foreign key to the parent Sincronizacion, configured in
                // the header block below.
                b.Property(d => d.SincronizacionId).IsRequired();
                b.Property(d => d.CreateAt).IsRequired();

                // Relación con SincronizacionDocs
                b.HasMany(d => d.SincronizacionDocs)
                    .WithOne(s => s.SincronizacionDetalle)
                    .HasForeignKey(d => d.IdSincronizacionDetalle);


                b.ToTable("SincronizacionDetalles");
            });

            // Configuración de Sincronizacion
            modelBuilder.Entity<Sincronizacion>(b =>
            {
                b.HasKey(s => s.Id);
                b.Property(s => s.Id).ValueGeneratedOnAdd(); // Autoincremental

                b.Property(s => s.IdentidadBritevex).IsRequired();
                b.Property(s => s.LicenseId).IsRequired();
                b.Property(s => s.Tenant).IsRequired();
                b.Property(s => s.Start).IsRequired();
                b.Property(s => s.End).IsRequired();
                b.Property(s => s.CreateAt).IsRequired();

                // Relación con SincronizacionDetalle
                b.HasMany(s => s.SincronizacionDetalles)
                    .WithOne(d => d.Sincronizacion)
                    .HasForeignKey(d => d.SincronizacionId);

                b.ToTable("Sincronizaciones");
            });

            // The summary view has a key (SincronizacionId), so its rows can be tracked by
            // identity, but ToView keeps it out of migration table creation.
            modelBuilder.Entity<SincronizacionSummary>(entity =>
            {
                entity.HasKey(s => s.SincronizacionId);
                entity.ToView("SincronizacionSummary");
            });
            // Configuración de entidad como vista
            modelBuilder.Entity<LastFilesUploaded>(entity =>
            {
                // Keyless view rows can only be queried. EF Core does not track them or save
                // changes to them.
                entity.HasNoKey();
                entity.ToView("LastFilesUploaded");
            });

            modelBuilder.Entity<LastUploadExecutionSummary>(entity =>
            {
                entity.HasNoKey();
                entity.ToView("LastUploadExecutionSummary");
            });
            modelBuilder.Entity<PolizaOutbox>(b =>
            {
                b.HasKey(o => o.Id);
                b.Property(o => o.Id).ValueGeneratedOnAdd();
                b.Property(o => o.BatchId).IsRequired();
                b.Property(o => o.EmpresaGuid).IsRequired();
                b.Property(o => o.Tenant).IsRequired();
                b.Property(o => o.License).IsRequired();
                b.Property(o => o.Payload).IsRequired();
                // The outbox status is stored as its name, using the same string round-trip as the
                // file enums.
                b.Property(o => o.Status)
                   .HasConversion(
                       v => v.ToString(),
                       v => System.Enum.Parse<PolizaOutboxStatus>(v));
                // The composite index leads with Status and then NextAttemptAt, which matches
                // lookups of outbox rows in a given status ordered or filtered by their next
                // attempt time.
                b.HasIndex(o => new { o.Status, o.NextAttemptAt });
                b.ToTable("PolizaOutbox");
            });

            modelBuilder.Entity<CfdiSyncCursor>(b =>
            {
                b.HasKey(c => c.Id);
                b.Property(c => c.Id).ValueGeneratedOnAdd();
                b.Property(c => c.EmpresaGuid).IsRequired();
                // The direction is stored as its enum name, so the unique index below compares
                // those names.
                b.Property(c => c.Direccion)
                    .HasConversion(
                        v => v.ToString(),
                        v => System.Enum.Parse<Domain.Datalake.CfdiSyncDirection>(v));
                // There is at most one cursor per company and direction. Adding a second row for
                // the same pair fails on SaveChanges.
                b.HasIndex(c => new { c.EmpresaGuid, c.Direccion }).IsUnique();
                b.ToTable("CfdiSyncCursor");
            });
        }
    }
}

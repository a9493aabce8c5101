/*
 * Describes the whole current EF Core model of BritevexAnalizaDbContext using SQLite column types:
 * each entity's columns, nullability, keys, indexes, table or view mapping, and the cascade chain
 * from Sincronizacion to SincronizacionDetalle to SincronizacionDocs. The EF Core migrations
 * tooling compares this model with the DbContext's live model to decide what the next migration
 * must change, and then rewrites this class to match. A hand edit here therefore changes what the
 * next migration contains, not the database itself. Entities are named by string, and every
 * property block comes before the relationship and navigation blocks at the end.
 */
using System;
using Britevex.Analiza.App.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace Britevex.Analiza.App.Data.Migrations
{
    [DbContext(typeof(BritevexAnalizaDbContext))]
    partial class BritevexAnalizaDbContextModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// Queries do not run against the model built here; they use the DbContext configuration.
        /// This copy is the baseline that migration diffs start from.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Records the EF Core version this model was written with, 9.0.0, as an annotation on
            // the model.
            modelBuilder.HasAnnotation("ProductVersion", "9.0.0");

            // CfdiSyncCursor maps to its own table. SQLite has no date type, so every DateTime
            // here and below is stored in a TEXT column.
            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.CfdiSyncCursor", b =>
                {
                    // ValueGeneratedOnAdd on an INTEGER key lets the database assign Id on insert.
                    // A new entity can leave Id at 0 and read the assigned value back after
                    // saving.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // A nullable DateTime maps to a TEXT column that accepts NULL.
                    b.Property<DateTime?>("ClFecha")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TEXT");

                    // IsRequired makes the column NOT NULL. Direccion is also the second column of
                    // the unique index below.
                    b.Property<string>("Direccion")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("EmpresaGuid")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("FechaVinculacion")
                        .HasColumnType("TEXT");

                    // License and Tenant have no IsRequired, so both columns accept NULL.
                    b.Property<string>("License")
                        .HasColumnType("TEXT");

                    b.Property<string>("Tenant")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("UpdatedAt")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // This unique composite index allows at most one cursor row per pair of
                    // EmpresaGuid and Direccion values. For example, rows (g1, d1) and (g1, d2)
                    // can coexist, but saving a second (g1, d1) row fails with a unique constraint
                    // error. Both columns are required, so no row can escape the rule by holding
                    // NULL in one of them.
                    b.HasIndex("EmpresaGuid", "Direccion")
                        .IsUnique();

                    b.ToTable("CfdiSyncCursor", (string)null);
                });

            // IntegrationFile is keyed by Hash and has no value generation, so the caller must set
            // Hash before saving. A second row with the same Hash fails on insert.
            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.IntegrationFile", b =>
                {
                    b.Property<string>("Hash")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreateAt")
                        .HasColumnType("TEXT");

                    b.Property<string>("InitialPath")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // LicenseId has no IsRequired here, so this column accepts NULL, unlike Name
                    // and TenantId.
                    b.Property<string>("LicenseId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("TenantId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Hash");

                    // ToTable without a schema argument maps to the same default schema as the
                    // (string)null calls elsewhere.
                    b.ToTable("IntegrationFiles");
                });

            // LastFilesUploaded has no HasKey call and reads from a view, so it is a read model
            // with no primary key in this model.
            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.LastFilesUploaded", b =>
                {
                    // Every column of this entity is nullable, including Procesado as DateTime?,
                    // so NULL values returned by the view materialize as null instead of failing.
                    b.Property<string>("Archivo")
                        .HasColumnType("TEXT");

                    b.Property<string>("Empresa")
                        .HasColumnType("TEXT");

                    b.Property<string>("Error")
                        .HasColumnType("TEXT");

                    b.Property<string>("Estado")
                        .HasColumnType("TEXT");

                    b.Property<string>("Licencia")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("Procesado")
                        .HasColumnType("TEXT");

                    b.Property<string>("Ruta")
                        .HasColumnType("TEXT");

                    b.Property<string>("Tipo")
                        .HasColumnType("TEXT");

                    // A null table name means migrations create no table for this entity, and
                    // ToView sends queries to the LastFilesUploaded view. Migrations do not create
                    // views for entities mapped this way, so the view has to exist in the database
                    // already or queries on it fail.
                    b.ToTable((string)null);

                    b.ToView("LastFilesUploaded", (string)null);
                });

            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.LastUploadExecutionSummary", b =>
                {
                    // Erroneo, Listo, OtroEstatus and Totales are non-nullable int, so a NULL in
                    // any of those view columns fails when a row is materialized. The string and
                    // date columns accept NULL.
                    b.Property<int>("Erroneo")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ErrorComun")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("FechaCarga")
                        .HasColumnType("TEXT");

                    b.Property<int>("Listo")
                        .HasColumnType("INTEGER");

                    b.Property<int>("OtroEstatus")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Totales")
                        .HasColumnType("INTEGER");

                    b.ToTable((string)null);

                    // As above, no table is created, and queries read the
                    // LastUploadExecutionSummary view.
                    b.ToView("LastUploadExecutionSummary", (string)null);
                });

            // MetadataFile is keyed by the caller-supplied Hash and stored in the Archivos table.
            // Any raw SQL against it must use Archivos, not the entity name.
            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.MetadataFile", b =>
                {
                    b.Property<string>("Hash")
                        .HasColumnType("TEXT");

                    b.Property<string>("BatchId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreateAt")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("EndAt")
                        .HasColumnType("TEXT");

                    b.Property<string>("ErrorFinalPath")
                        .HasColumnType("TEXT");

                    b.Property<string>("ErrorMessage")
                        .HasColumnType("TEXT");

                    // FileType and Status are the only required strings besides the Hash key.
                    // Every other string column of this entity accepts NULL.
                    b.Property<string>("FileType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("FinalPath")
                        .HasColumnType("TEXT");

                    b.Property<string>("Index")
                        .HasColumnType("TEXT");

                    b.Property<string>("LicenseId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("ProcessingPath")
                        .HasColumnType("TEXT");

                    b.Property<string>("Status")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("TenantId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("ValidationAt")
                        .HasColumnType("TEXT");

                    b.Property<string>("ZipName")
                        .HasColumnType("TEXT");

                    b.HasKey("Hash");

                    b.ToTable("Archivos", (string)null);
                });

            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.PolizaOutbox", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("Attempts")
                        .HasColumnType("INTEGER");

                    b.Property<string>("BatchId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("CompanyLink")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreatedAt")
                        .HasColumnType("TEXT");

                    b.Property<string>("EmpresaGuid")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("LastError")
                        .HasColumnType("TEXT");

                    b.Property<string>("License")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // NextAttemptAt and SentAt are nullable, so a row may have neither value set.
                    b.Property<DateTime?>("NextAttemptAt")
                        .HasColumnType("TEXT");

                    // Payload is required, so a row cannot be saved without it, and it is stored
                    // as TEXT.
                    b.Property<string>("Payload")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("SentAt")
                        .HasColumnType("TEXT");

                    b.Property<string>("Status")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("Tenant")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("TotalPolizas")
                        .HasColumnType("INTEGER");

                    b.Property<int>("TotalUuids")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime?>("UpdatedAt")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // This is a non-unique composite index with Status as its leading column.
                    // Lookups that filter on Status, or on Status plus a NextAttemptAt range, can
                    // use it. A filter on NextAttemptAt alone cannot seek into it. Many rows may
                    // share the same pair of values.
                    b.HasIndex("Status", "NextAttemptAt");

                    b.ToTable("PolizaOutbox", (string)null);
                });

            // Sesion is keyed by Email with no value generation, so there is one row per email
            // address and the caller supplies the key. Saving a second row with the same Email
            // fails.
            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.Sesion", b =>
                {
                    b.Property<string>("Email")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("FechaCreacion")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("FechaExpiracion")
                        .HasColumnType("TEXT");

                    // IdentidadBritevexJson has no IsRequired here, so this column accepts NULL.
                    b.Property<string>("IdentidadBritevexJson")
                        .HasColumnType("TEXT");

                    b.Property<int>("TotalSesiones")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("UltimoAccesso")
                        .HasColumnType("TEXT");

                    b.HasKey("Email");

                    b.ToTable("Sesiones", (string)null);
                });

            // Sincronizacion is the root of the cascade chain configured at the end of BuildModel.
            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.Sincronizacion", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // CompanyGuid has no IsRequired, so it accepts NULL.
                    b.Property<string>("CompanyGuid")
                        .HasColumnType("TEXT");

                    // ConciliationTimestamp and InitialConciliationSnapshot are the two columns
                    // that AddConciliationSnapshotFields adds as nullable. Rows that existed
                    // before that migration hold NULL in both until code writes them.
                    b.Property<DateTime?>("ConciliationTimestamp")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreateAt")
                        .HasColumnType("TEXT");

                    b.Property<string>("CurrentDownloadRequestId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("End")
                        .HasColumnType("TEXT");

                    // bool maps to an INTEGER column that stores 0 or 1.
                    b.Property<bool>("EsAutomatica")
                        .HasColumnType("INTEGER");

                    b.Property<string>("IdSincronizacionAnaliza")
                        .HasColumnType("TEXT");

                    b.Property<string>("IdentidadBritevex")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("InitialConciliationSnapshot")
                        .HasColumnType("TEXT");

                    // LastProcessedCursorId is a nullable long in an INTEGER column with no
                    // relationship configured, so the database does not check its value against
                    // any other table's key.
                    b.Property<long?>("LastProcessedCursorId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("LicenseId")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // Month and Year are plain ints, and the model puts no range or check
                    // constraint on them, so any int value is stored.
                    b.Property<int>("Month")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Sincronizado")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("Start")
                        .HasColumnType("TEXT");

                    b.Property<string>("Tenant")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("Year")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.ToTable("Sincronizaciones", (string)null);
                });

            // Each SincronizacionDetalle belongs to one Sincronizacion through the required
            // SincronizacionId.
            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.SincronizacionDetalle", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("CreateAt")
                        .HasColumnType("TEXT");

                    b.Property<int>("Egresos")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EsEmitido")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("EsVigente")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Ingresos")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Nominas")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Pagos")
                        .HasColumnType("INTEGER");

                    b.Property<int>("SincronizacionId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Sistema")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // A non-unique index on the foreign key lets the detail rows of one
                    // Sincronizacion be found, for loading or for a cascading delete, without
                    // scanning the whole table.
                    b.HasIndex("SincronizacionId");

                    b.ToTable("SincronizacionDetalles", (string)null);
                });

            // SincronizacionDocs rows hang off a SincronizacionDetalle through
            // IdSincronizacionDetalle.
            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.SincronizacionDocs", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Diferencia")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("Fecha")
                        .HasColumnType("TEXT");

                    b.Property<string>("GuidCompany")
                        .HasColumnType("TEXT");

                    b.Property<string>("GuidDocument")
                        .HasColumnType("TEXT");

                    // IdArchivoCargado is a plain nullable string with no relationship configured,
                    // so the database does not check it against Archivos or any other table.
                    b.Property<string>("IdArchivoCargado")
                        .HasColumnType("TEXT");

                    b.Property<int>("IdSincronizacionDetalle")
                        .HasColumnType("INTEGER");

                    b.Property<string>("NoCertificado")
                        .HasColumnType("TEXT");

                    b.Property<string>("RazonSocialEmisor")
                        .HasColumnType("TEXT");

                    b.Property<string>("RazonSocialReceptor")
                        .HasColumnType("TEXT");

                    // RfcEmisor, RfcReceptor, TfdUuid and TipoComprobante are the required strings
                    // of this entity. The rest, including Sistema and both RazonSocial columns,
                    // accept NULL.
                    b.Property<string>("RfcEmisor")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("RfcReceptor")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<bool>("Sincronizado")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Sistema")
                        .HasColumnType("TEXT");

                    b.Property<string>("TfdUuid")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("TipoComprobante")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // decimal is stored in a TEXT column, so the exact decimal value round-trips
                    // as text rather than passing through a floating-point REAL.
                    b.Property<decimal>("Total")
                        .HasColumnType("TEXT");

                    b.Property<bool>("Vigente")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    // An index on the foreign key lets the documents of one detail row be found
                    // without a full scan.
                    b.HasIndex("IdSincronizacionDetalle");

                    b.ToTable("SincronizacionDocs", (string)null);
                });

            // SincronizacionSummary reads the SincronizacionSummary view and, unlike the other two
            // view entities, declares a key.
            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.SincronizacionSummary", b =>
                {
                    b.Property<int>("SincronizacionId")
                        .HasColumnType("INTEGER");

                    // The 48 nullable int columns form three groups of 16, prefixed Add, Datalake
                    // and Dif. Each group covers Egresos, Ingresos, Nominas and Pagos crossed with
                    // CanceladosEmitidos, CanceladosRecibidos, Emitidos and Recibidos, so 4 times
                    // 4 gives 16 per group. Because they are int?, a NULL from the view reads back
                    // as null rather than failing.
                    b.Property<int?>("AddEgresosCanceladosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddEgresosCanceladosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddEgresosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddEgresosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddIngresosCanceladosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddIngresosCanceladosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddIngresosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddIngresosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddNominasCanceladosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddNominasCanceladosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddNominasEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddNominasRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddPagosCanceladosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddPagosCanceladosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddPagosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("AddPagosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<string>("CompanyGuid")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreateAt")
                        .HasColumnType("TEXT");

                    b.Property<int?>("DatalakeEgresosCanceladosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakeEgresosCanceladosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakeEgresosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakeEgresosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakeIngresosCanceladosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakeIngresosCanceladosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakeIngresosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakeIngresosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakeNominasCanceladosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakeNominasCanceladosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakeNominasEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakeNominasRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakePagosCanceladosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakePagosCanceladosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakePagosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DatalakePagosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifEgresosCanceladosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifEgresosCanceladosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifEgresosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifEgresosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifIngresosCanceladosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifIngresosCanceladosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifIngresosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifIngresosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifNominasCanceladosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifNominasCanceladosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifNominasEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifNominasRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifPagosCanceladosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifPagosCanceladosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifPagosEmitidos")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DifPagosRecibidos")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Month")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Year")
                        .HasColumnType("INTEGER");

                    // SincronizacionId is the key, so EF Core can track these rows. In a tracking
                    // query, two view rows with the same SincronizacionId resolve to the same
                    // instance, so the view must yield one row per SincronizacionId for the
                    // results to be complete.
                    b.HasKey("SincronizacionId");

                    // No table is created; queries read the view, which has to exist in the
                    // database already.
                    b.ToTable((string)null);

                    b.ToView("SincronizacionSummary", (string)null);
                });

            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.SincronizacionDetalle", b =>
                {
                    // This is a required one-to-many relationship: every detail row must point at
                    // an existing Sincronizacion. With Cascade, deleting a Sincronizacion deletes
                    // its detail rows, and the next relationship deletes those details'
                    // SincronizacionDocs in turn. One delete therefore removes all three levels.
                    b.HasOne("Britevex.Analiza.App.Domain.Entities.Sincronizacion", "Sincronizacion")
                        .WithMany("SincronizacionDetalles")
                        .HasForeignKey("SincronizacionId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Names the reference navigation on the dependent side so that it pairs with
                    // the SincronizacionDetalles collection.
                    b.Navigation("Sincronizacion");
                });

            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.SincronizacionDocs", b =>
                {
                    // The same shape applies one level down: each SincronizacionDocs row requires
                    // an existing SincronizacionDetalle through IdSincronizacionDetalle, and
                    // deleting that detail deletes its documents.
                    b.HasOne("Britevex.Analiza.App.Domain.Entities.SincronizacionDetalle", "SincronizacionDetalle")
                        .WithMany("SincronizacionDocs")
                        .HasForeignKey("IdSincronizacionDetalle")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("SincronizacionDetalle");
                });

            // The collection navigations on the principals are declared last, after both
            // relationships they complete have been configured.
            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.Sincronizacion", b =>
                {
                    b.Navigation("SincronizacionDetalles");
                });

            modelBuilder.Entity("Britevex.Analiza.App.Domain.Entities.SincronizacionDetalle", b =>
                {
                    b.Navigation("SincronizacionDocs");
                });
#pragma warning restore 612, 618
        }
    }
}

/*
 * Builds the context for EF Core design-time tools such as migrations, pointing at the same
 * shared-cache SQLite file as the OnConfiguring fallback and ignoring args.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Britevex.Analiza.App.Data
{
    public class BritevexAnalizaDbContextFactory : IDesignTimeDbContextFactory<BritevexAnalizaDbContext>
    {
        public BritevexAnalizaDbContext CreateDbContext(string[] args)
        {
            var optionsBuilder = new DbContextOptionsBuilder<BritevexAnalizaDbContext>();
            optionsBuilder.UseSqlite("DataSource=ValreTix.sqlite; Cache=Shared");

            return new BritevexAnalizaDbContext(optionsBuilder.Options);
        }
    }
}

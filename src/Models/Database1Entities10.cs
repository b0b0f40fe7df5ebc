/*
 * Entity Framework context exposing five tables as DbSets, with its model taken from the named
 * connection string rather than built from code.
 */
namespace MvcApplication1.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public class Database1Entities10 : DbContext
    {
        public Database1Entities10()
            : base("name=Database1Entities10")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Stops Entity Framework from building the mapping from these classes, so the metadata
            // must come from the connection string.
            throw new UnintentionalCodeFirstException();
        }
    
        public DbSet<candidate> candidates { get; set; }
        public DbSet<election> elections { get; set; }
        public DbSet<signup> signups { get; set; }
        public DbSet<Table> Tables { get; set; }
        public DbSet<vote> votes { get; set; }
    }
}

using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Security.Cryptography;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuadeDor
{
    [Table("users")]
    class SyncDBTerminalUser
    {
        [Key]
        [Column("employee")]
        public int Employee { get; set; }
        /// <summary>
        /// A unique index on guid lets a terminal user be found by GUID while employee stays the
        /// autoincrement key.
        /// </summary>
        [Index("guid_index", IsUnique = true, IsClustered = true)]
        [Column("guid")]
        public Guid Guid { get; set; }
        [Column("cards")]
        public string Cards { get; set; }
        [Column("cards_type")]
        public string CardsType { get; set; }
        /// <summary>
        /// The three hashes let sync compare a user's parameters, photo and fingers separately and
        /// send only the parts that changed.
        /// </summary>
        [Column("params_hash")]
        public byte[] ParamsHash { get; set; }
        [Column("photo_hash")]
        public byte[] PhotoHash { get; set; }
        [Column("fingers_hash")]
        public byte[] FingersHash { get; set; }

    }

    class SyncDBTreminalContext : DbContext
    {
        public SyncDBTreminalContext(DbConnection conneciton)
            : base(conneciton, true)
        {
        }
        public DbSet<SyncDBTerminalUser> Users { get; set; }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The SQLite schema is created when the database has no users table yet; an existing
            // file's schema is not altered (EF6 itself creates no SQLite schema).
            Database.SetInitializer(new CreateSchemaIfNotExists());
            base.OnModelCreating(modelBuilder);
        }
    }

    /// <summary>The users table of SyncDBTerminalUser: employee is the autoincrement key, guid unique.</summary>
    class CreateSchemaIfNotExists : IDatabaseInitializer<SyncDBTreminalContext>
    {
        public void InitializeDatabase(SyncDBTreminalContext context)
        {
            context.Database.ExecuteSqlCommand(
                "CREATE TABLE IF NOT EXISTS users (employee INTEGER PRIMARY KEY AUTOINCREMENT, guid BLOB NOT NULL, " +
                "cards TEXT, cards_type TEXT, params_hash BLOB, photo_hash BLOB, fingers_hash BLOB)");
            context.Database.ExecuteSqlCommand("CREATE UNIQUE INDEX IF NOT EXISTS guid_index ON users (guid)");
        }
    }

    /// <summary>
    /// Names the SQLite provider to EF6 in code: Mono's DbProviderFactories finds no factory for a
    /// connection, so EF6 is given SQLite's factory and provider services here (EF6 picks this class
    /// up from the context's assembly).
    /// </summary>
    class SyncDBConfiguration : DbConfiguration
    {
        public SyncDBConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", System.Data.SQLite.SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", System.Data.SQLite.EF6.SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", (System.Data.Entity.Core.Common.DbProviderServices)
                System.Data.SQLite.EF6.SQLiteProviderFactory.Instance.GetService(typeof(System.Data.Entity.Core.Common.DbProviderServices)));
            SetProviderFactoryResolver(new SQLiteFactoryResolver());
        }

        class SQLiteFactoryResolver : System.Data.Entity.Infrastructure.IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                return connection is System.Data.SQLite.SQLiteConnection ? System.Data.SQLite.SQLiteFactory.Instance : DbProviderFactories.GetFactory(connection);
            }
        }
    }
}

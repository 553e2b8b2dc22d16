using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Security.Cryptography;
using SQLite.CodeFirst;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuadeDor
{
    [Table("users")]
    class SyncDBTerminalUser
    {
        [Key]
        [Autoincrement]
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
            // The SQLite schema is created from the model only when the database file does not
            // exist yet; an existing file's schema is not altered.
            Database.SetInitializer(new SqliteCreateDatabaseIfNotExists<SyncDBTreminalContext>(modelBuilder));
            base.OnModelCreating(modelBuilder);
        }
    }
}

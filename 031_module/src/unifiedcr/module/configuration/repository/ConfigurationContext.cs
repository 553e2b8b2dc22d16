/*
 * An EF Core context over ConfigurationModel rows keyed by Id; constructing it first runs a SQL
 * script against the database.
 */
using System;
using System.IO;
using unifiedcr.module.configuration.repository.model;
using Microsoft.EntityFrameworkCore;

namespace unifiedcr.module.configuration.repository;

public class ConfigurationContext: DbContext
{
    public DbSet<ConfigurationModel> Configurations { get; }
    public ConfigurationContext(DbContextOptions<ConfigurationContext> options):base(options)
    {
        // The script is read from disk and executed in full on every construction, before the
        // Configurations set is bound.
        var sql = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "migration", "unifiedcr.sql"));
        Database.ExecuteSqlRaw(sql);
        Configurations = this.Set<ConfigurationModel>();
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<ConfigurationModel>(entity =>
        {
            entity.HasKey(p => p.Id);
        });
        base.OnModelCreating(modelBuilder);
    }

}

/*
 * Registers the reader module's services: a SQLite-backed configuration context with its
 * repository, the messenger and reader factory as singletons, a factory delegate for Configuration
 * objects, and each driver family. AddReaderOptions binds the Readers:<section> configuration
 * section to an options type, and driver registrations use it for their settings.
 */
using Microsoft.EntityFrameworkCore;
using unifiedcr.module.configuration;
using unifiedcr.module.configuration.repository;
using unifiedcr.module.drivers.ralsalio;
using unifiedcr.module.drivers.pcsc;
using unifiedcr.module.drivers.perco;
using unifiedcr.module.drivers.virtual_driver;

namespace unifiedcr.module.drivers;

internal static class ServicesEntry
{
    internal static IServiceCollection AddReaderOptions<T>(this IServiceCollection services, string section, IConfiguration configuration) where T : class
    {
        var sectionPath = $"Readers:{section}";
        services.Configure<T>(opt => configuration.GetSection(sectionPath).Bind(opt));
        return services;
    }

    internal static IServiceCollection AddReaders(this IServiceCollection services, IConfiguration configuration)
    {
        var solutionRoot = AppContext.BaseDirectory;
        // The database file sits beside the application binaries and is created on first open if
        // it is missing.
        var connectionString = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder
        {
            DataSource = $"{solutionRoot}/unifiedcr.db",
            Mode = Microsoft.Data.Sqlite.SqliteOpenMode.ReadWriteCreate
        }.ToString();
        services.AddDbContext<ConfigurationContext>(
            options => options.UseSqlite(connectionString),
            contextLifetime: ServiceLifetime.Scoped,
            optionsLifetime: ServiceLifetime.Scoped
            );
        services.AddSingleton(new Func<string, System.Globalization.CultureInfo, Configuration>((driver, culture) =>
            new Configuration(driver, culture)));
        services.AddScoped(typeof(IRepository), typeof(Repository));
        services.AddSingleton(typeof(IMessenger), typeof(Messenger));
        // As a singleton, the factory receives its IReader instances once and keeps them for the
        // app's lifetime, even readers registered as transient.
        services.AddSingleton(typeof(IReaderFactory), typeof(ReaderFactory));
        services.AddPerco();
        services.AddPcsc();
        services.AddVirtual(configuration);
        services.AddRalsalio(configuration);
        return services;
    }
}

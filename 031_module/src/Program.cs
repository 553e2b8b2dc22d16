/*
 * Builds and runs the web host. It turns the arguments into environment settings first, then
 * layers the JSON configuration, replaces the logging providers, registers the reader services,
 * sets up the middleware and routes, and listens on the given ip and port. GetLogLevel reads the
 * stored level back: both "ALL" and "TRACE" give Trace, and an unset or unknown value disables
 * logging.
 */
using dralaria.lib.core.module.services;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using unifiedcr.module.drivers;
using unifiedcr.module.middleware;

/// <summary>
/// Application entry point hosting the card reader web service.
/// </summary>
internal class Program
{
	private static void Main( string[] args )
	{
		var builder   = WebApplication.CreateBuilder( args );
		// This has to come before ConfigureLogging, which calls GetLogLevel and reads the variable
		// set here.
		var arguments = builder.ProcessEnvironment( args );

		builder.Host
			.ConfigureAppConfiguration( ( hostingContext , config ) =>
			{
				// The settings file is required, so startup fails if it is missing from the
				// application directory.
				config.AddJsonFile( Path.Combine( AppContext.BaseDirectory , "unifiedcr.settings.json" ) , optional: false , reloadOnChange: true );

				var environment = Environment.GetEnvironmentVariable( "ACFA_ENV" );
				if( environment is not null )
				{
					// The file named by ACFA_ENV is optional and added later, so its keys override
					// the base settings.
					config.AddJsonFile( Path.Combine( AppContext.BaseDirectory , "acfa.settings." + environment + ".json" ) , optional: true , reloadOnChange: true );
				}
			} )
			.ConfigureLogging( ( hostingContext , logging ) =>
			{
				logging.SetMinimumLevel( GetLogLevel( ) )
					   .ClearProviders( )
					   .AddProvider( new FileLoggerProvider( hostingContext.Configuration ) )
					   .AddConsole( );
			} );

		ServicesEntry.AddReaders( builder.Services , builder.Configuration );

		var app = builder.Build( );
		app.UseExceptionHandling( );
		// UseDefaultFiles has to come before UseStaticFiles so that a request to a directory is
		// rewritten to its default file, which UseStaticFiles then serves.
		app.UseDefaultFiles( );
		app.UseStaticFiles( );
		app.UseWebSockets( new WebSocketOptions { KeepAliveInterval = TimeSpan.FromMinutes( 2 ) } );
		app.MapReader( )
		   .MapConfiguration( )
		   .MapWebSocket( );

		app.Run( "http://" + arguments["ip"] + ":" + arguments["port"] );
	}

	/// <summary>
	/// Resolves the minimum log level from the environment.
	/// </summary>
	internal static LogLevel GetLogLevel( )
		=> Environment.GetEnvironmentVariable( "NGP_LOG_LEVEL" ) switch
		{
			"TRACE" => LogLevel.Trace,
			"ALL"   => LogLevel.Trace,
			"DEBUG" => LogLevel.Debug,
			"INFO"  => LogLevel.Information,
			"WARN"  => LogLevel.Warning,
			"ERROR" => LogLevel.Error,
			"OFF"   => LogLevel.None,
			_       => LogLevel.None
		};
}

/*
 * Turns command-line switches into process-wide logging settings and registers the service's HTTP
 * and WebSocket routes. ProcessEnvironment has to run before logging is configured, because the
 * log level it writes as an environment variable is read back when the host builds its loggers.
 * The route groups all take a leading language segment. Handlers get the reader factory,
 * repository, messenger and logger factory injected per request. The WebSocket route keeps the
 * request open for as long as the messenger subscription runs, and on exit it may stop the whole
 * host.
 */
using dralaria.primitives.dto.meta;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using unifiedcr.module.configuration.models;
using unifiedcr.module.configuration.repository;
using unifiedcr.module.drivers;
using unifiedcr.module.model;

/// <summary>
/// Extension methods for environment setup and endpoint mapping.
/// </summary>
internal static class AppExtension
{
	/// <summary>
	/// Parses the command line and sets the log level and log path environment variables.
	/// </summary>
	internal static Arguments ProcessEnvironment( this WebApplicationBuilder builder , string[] args )
	{
		// An absent switch reads as an empty string, so every lookup below works even when no
		// arguments are given.
		var arguments = new Arguments( args );

		// Maps the numeric --log_level (or ALL, as 033 passes it) to the names GetLogLevel
		// understands. A missing or unknown value means OFF.
		var logLevel = arguments["log_level"] switch
		{
			"ALL" => "ALL",
			"0" => "OFF",
			"1" => "WARN",
			"2" => "INFO",
			"3" => "DEBUG",
			"4" => "TRACE",
			_   => "OFF"
		};
		var commonData = Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData );
		// Gives ProgramData/<company>/DralaRia on Windows. When --company is absent, its empty
		// segment is dropped by Path.Combine.
		var logPath    = Path.Combine( commonData , arguments["company"] , "DralaRia" );

		// Both values are published as environment variables rather than returned. For example,
		// --log_level=2 stores "INFO", which GetLogLevel later turns into LogLevel.Information.
		Environment.SetEnvironmentVariable( "NGP_LOG_LEVEL" , logLevel );
		Environment.SetEnvironmentVariable( "ACFA_LOG_PATH" , logPath  );

		// The caller still needs ip and port from these arguments to build the listen URL.
		return arguments;
	}

	/// <summary>
	/// Maps the reader endpoints.
	/// </summary>
	internal static WebApplication MapReader( this WebApplication app )
	{
		// This route ignores both the language segment and the cancellation token.
		app.MapGet( "/{lang}/unifiedcr/version" ,
			( IReaderFactory factory , CancellationToken token ) => factory.GetVersion( ) );

		// CultureInfo.GetCultureInfo throws CultureNotFoundException for an unrecognised lang
		// segment, and that exception leaves the handler.
		app.MapGet( "/{lang}/unifiedcr/readers" ,
			( HttpContext context , string lang , IReaderFactory factory , CancellationToken token )
				=> ResultExt.GetResult<Readers>( factory.GetReaders( CultureInfo.GetCultureInfo( lang ) , token ) , context ) );

		// The request's Driver name selects the reader from the factory, and that reader then
		// executes the request in the caller's culture.
		app.MapPost( "/{lang}/unifiedcr/reader" ,
			( HttpContext context , string lang , [FromBody] ReaderRequest readerRequest , IReaderFactory factory , ILoggerFactory loggerFactory , CancellationToken token ) =>
			{
				var logger = loggerFactory.CreateLogger( "UnifiedCR.Reader" );
				logger.LogInformation( "POST request to execute reader action for driver: {Driver}" , readerRequest.Driver );
				return ResultExt.GetResult<Result<Param[]>>( factory.GetReader( readerRequest.Driver ).UseFunction( readerRequest , CultureInfo.GetCultureInfo( lang ) , token ) , context );
			} );

		return app;
	}

	/// <summary>
	/// Maps the configuration endpoints.
	/// </summary>
	internal static WebApplication MapConfiguration( this WebApplication app )
	{
		// POST and PATCH bind the same payload type and differ only in the repository call.
		// Neither of them uses lang.
		app.MapPost( "/{lang}/unifiedcr/reader/{id}/configuration" ,
			( HttpContext context , string lang , string id , [FromBody] ConfigurationPayload readerRequest , IRepository repository , ILoggerFactory loggerFactory , CancellationToken token ) =>
			{
				var logger = loggerFactory.CreateLogger( "UnifiedCR.Configuration" );
				logger.LogInformation( "POST request to set configuration for ID: {ConfigurationId}" , id );
				return repository.SetConfiguration( id , readerRequest , token );
			} );

		app.MapMethods( "/{lang}/unifiedcr/reader/{id}/configuration" , new[] { "PATCH" } ,
			( HttpContext context , string lang , string id , [FromBody] ConfigurationPayload readerRequest , IRepository repository , ILoggerFactory loggerFactory , CancellationToken token ) =>
			{
				var logger = loggerFactory.CreateLogger( "UnifiedCR.Configuration" );
				logger.LogInformation( "PATCH request to update configuration for ID: {ConfigurationId}" , id );
				return repository.UpdateConfiguration( id , readerRequest , token );
			} );

		app.MapGet( "/{lang}/unifiedcr/reader/{id}/configuration" ,
			( HttpContext context , string lang , string id , IRepository repository , ILoggerFactory loggerFactory , CancellationToken token ) =>
			{
				var logger = loggerFactory.CreateLogger( "UnifiedCR.Configuration" );
				logger.LogInformation( "GET request to retrieve configuration for ID: {ConfigurationId}" , id );
				return repository.GetConfiguration( id , lang , token );
			} );

		// This path has one segment fewer than the routes that take an id, so the two never match
		// the same URL.
		app.MapGet( "/{lang}/unifiedcr/reader/configuration" ,
			( HttpContext context , string lang , IRepository repository , ILoggerFactory loggerFactory , CancellationToken token ) =>
			{
				var logger = loggerFactory.CreateLogger( "UnifiedCR.Configuration" );
				logger.LogInformation( "GET request to retrieve all configurations for language: {Language}" , lang );
				return repository.GetConfigurations( lang , token );
			} );

		return app;
	}

	/// <summary>
	/// Maps the WebSocket endpoint used to push messages to a session.
	/// </summary>
	internal static WebApplication MapWebSocket( this WebApplication app )
	{
		app.MapGet( "/ws" ,
			async ( HttpContext context , IMessenger messenger , IHostApplicationLifetime lifeTime , ILoggerFactory loggerFactory , [FromHeader] string session_token , [FromHeader] bool? external_process , CancellationToken token ) =>
			{
				var logger = loggerFactory.CreateLogger( "UnifiedCR.WebSocket" );
				try
				{
					// The handler needs both a real WebSocket upgrade and a non-blank
					// session_token header. Anything else falls through to a 400.
					if( context.WebSockets.IsWebSocketRequest && !string.IsNullOrWhiteSpace( session_token ) )
					{
						logger.LogInformation( "WebSocket connection request with a session token" );

						using var webSocket = await context.WebSockets.AcceptWebSocketAsync( );
						// The source is linked to the request's abort token, so the subscription
						// ends either when the client aborts or when the deferred callback cancels
						// it.
						var tcs = CancellationTokenSource.CreateLinkedTokenSource( token );
						// When the external_process header is missing or false, the deferred
						// callback stops the whole application, not just this connection.
						using var defer = new Defer( ( ) =>
						{
							tcs.Cancel( );
							tcs.Dispose( );
							if( external_process is not true )
							{
								lifeTime.StopApplication( );
							}
						} );

						// The handler stays here while the subscription runs. With using var,
						// defer is disposed before webSocket because disposal happens in reverse
						// order of declaration.
						await messenger.Subscribe( session_token , webSocket , tcs.Token );
						return;
					}

					logger.LogWarning( "WebSocket request validation failed. IsWebSocketRequest: {IsWebSocket}, SessionToken: {SessionToken}" ,
						context.WebSockets.IsWebSocketRequest ,
						string.IsNullOrWhiteSpace( session_token ) ? "missing" : "present" );
					context.Response.StatusCode = 400;
				}
				catch( Exception ex )
				{
					logger.LogError( ex , "Error occurred in WebSocket handler" );
					// After the upgrade has been accepted the response has already started and its
					// status can no longer be changed.
					if( !context.Response.HasStarted )
					{
						context.Response.StatusCode = 500;
					}
				}
			} );

		return app;
	}
}

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.ReactiveUI;
using HoneyServer;
using HoneyServer.Managers;
using HoneyServer.Transport;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Channels;
#if WINDOWS
using System.Windows.Forms;
#endif


namespace MyApp
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Arguments are deliberately not passed to the builder; address and ports come only
            // from the positional arguments parsed below.
            var builder = WebApplication.CreateBuilder();

            builder.Logging.ClearProviders();
            // Log files are named honey_server_log and rotate after roughly 10,000,000 bytes,
            // across at most five numbered parts.
            builder.Logging.AddProvider(new HoneyServer.FileLoggerProvider("honey_server_log", LogLevel.Information, 10 * 1000 * 1000, 5));
            // The pipeline minimum is Trace, but the file provider only writes entries at
            // Information or higher.
            builder.Logging.SetMinimumLevel(LogLevel.Trace);
            Console.WriteLine("Usage: dotnet run <ip> <port> <vistaport>");

            string ip;
            int serverPort;
            int vistaPort;
            if (args.Length == 3) {
                ip = args[0];
                // A non-numeric port ends the program before anything is built; ranges are not
                // checked here.
                if (!int.TryParse(args[1], out serverPort)) {
                    Console.WriteLine("Invalid port number.");
                    return;
                }
                if (!int.TryParse(args[2], out vistaPort)) {
                    Console.WriteLine("Invalid SDK VISTA port number.");
                    return;
                }
            }
            else
            {
                ip = "127.0.0.1";
                serverPort = 8888;
                vistaPort = 3000;
            }

            builder.Services.AddControllers();
            // The factory closes over vistaPort, so the parsed value reaches Manager when the
            // singleton is first resolved.
            builder.Services.AddSingleton<IManagerServer, Manager>(serviceProvider =>
            {
                var logger = serviceProvider.GetRequiredService<ILogger<Manager>>();
                var transportLogger = serviceProvider.GetRequiredService<ILogger<HoneyTransport>>();
                var lifeTime = serviceProvider.GetRequiredService<IHostApplicationLifetime>();
                return new Manager(logger, transportLogger, lifeTime, vistaPort);

            });
            builder.Services.AddEndpointsApiExplorer();
            // Shutdown is explicit only, so closing Avalonia windows never ends the process by
            // itself.
            var applifeTime = new ClassicDesktopStyleApplicationLifetime { Args = null, ShutdownMode = ShutdownMode.OnExplicitShutdown};
            // Create and configure the Avalonia application
            AppBuilder.Configure(() => new App())
                .UsePlatformDetect()
                .SetupWithLifetime(applifeTime)
                .UseReactiveUI();
            // Services must be registered before Build; after this line the container is fixed.
            var app = builder.Build();


            // Set up logging
            var logger = app.Services.GetRequiredService<ILogger<Program>>();

            Thread serverThread = new Thread(() =>
            {
                
                // Configure middleware, routing, and endpoints
                app.UseWebSockets();
                app.UseRouting();
                app.MapControllers();

                 // Resolving here forces Manager to be created before the server accepts requests,
                 // instead of lazily on first use.
                 var Transport = app.Services.GetRequiredService<IManagerServer>();
                logger.LogInformation("Starting web server...");
                // Run the web server on the specified IP and port
                app.Run($"http://{ip}:{serverPort}");
            });
            // As a background thread it does not keep the process alive on its own.
            serverThread.IsBackground = true;
            serverThread.Start();
#if WINDOWS
            // The hidden window HoneySys is Windows Forms, which exists only for net8.0-windows.
            Thread wpfThread = new Thread(() =>
            {
                System.Windows.Forms.Application.Run(new HoneySys(app));
            });
            // Windows Forms requires an STA thread for its message loop.
            wpfThread.SetApartmentState(ApartmentState.STA);
            wpfThread.Start();
#endif
            // Runs the Avalonia lifetime on the main thread, which Main marks as STA.
            applifeTime.Start(args);

            // Wait for both threads to finish
            serverThread.Join();
#if WINDOWS
            wpfThread.Join();
#endif
        }
    }
}

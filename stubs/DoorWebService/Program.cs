// The console program of the door-controller web service stand-in (Service.cs): DoorWebService.exe
// [--port N] [--page N], then commands on standard input; every call and dump is printed.
using System;
using System.Threading;

namespace DoorWebService
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 6079, page = 2;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--page") page = int.Parse(args[i + 1]);
            }
            var service = new Service(port) { PageSize = page };
            service.Log += line => Console.WriteLine(line);
            service.Start();
            Console.WriteLine("web service listening on 127.0.0.1:" + port);
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                if (line.StartsWith("sleep ")) Thread.Sleep(int.Parse(line.Substring(6)));
                else service.Command(line);
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}

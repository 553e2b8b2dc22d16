// Stands in for the face-recognition server that 002's person card asks to check a photo
// (POST http://HOST:PORT/firserver/FindFaces, JSON {findPersons, image (JPEG base64), server_id}).
// Usage: FaceServer.exe [--port 6002] [--id 1]. It listens on 127.0.0.1 only. A request for another
// server id, or whose image does not decode, gets an HTTP error. The face finder is a plain one: the
// face is the box of pixels that stand out from the image's border colour (by more than 48 of 255 in
// brightness); an image with no such pixels, or a box smaller than 32 pixels a side, has no face.
// The quality is the share of the box's pixels that stand out. Each answer is printed on standard
// output as "faceserver: ...".
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace FaceServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = 6002;
            string id = "1";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--id") id = args[i + 1];
            }
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/firserver/", port));
            listener.Start();
            Console.WriteLine("faceserver listening on 127.0.0.1:{0}, server id {1}", port, id);
            while (true)
            {
                var ctx = listener.GetContext();
                try { answer(ctx, id); }
                catch (Exception e) { Console.WriteLine("faceserver: error " + e.Message); }
                finally { ctx.Response.Close(); }
            }
        }

        static void answer(HttpListenerContext ctx, string id)
        {
            if (ctx.Request.HttpMethod != "POST" || !ctx.Request.Url.AbsolutePath.EndsWith("/FindFaces"))
            {
                reply(ctx, 404, "{\"error\":\"no such method\"}");
                return;
            }
            JObject req;
            using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                req = JObject.Parse(r.ReadToEnd());
            if ((string)req["server_id"] != id)
            {
                Console.WriteLine("faceserver: unknown server id " + req["server_id"]);
                reply(ctx, 404, "{\"error\":\"unknown server\"}");
                return;
            }
            Bitmap bmp;
            try
            {
                bmp = new Bitmap(new MemoryStream(Convert.FromBase64String((string)req["image"] ?? "")));
            }
            catch (Exception)
            {
                Console.WriteLine("faceserver: image does not decode");
                reply(ctx, 400, "{\"error\":\"bad image\"}");
                return;
            }
            var faces = new JArray();
            using (bmp)
            {
                Rectangle box;
                double quality;
                if (findFace(bmp, out box, out quality))
                    faces.Add(new JObject
                    {
                        ["faceRectLeft"] = box.Left, ["faceRectTop"] = box.Top,
                        ["faceRectWidth"] = box.Width, ["faceRectHeight"] = box.Height,
                        ["eyeLeftX"] = box.Left + box.Width * 0.3, ["eyeLeftY"] = box.Top + box.Height * 0.4,
                        ["eyeRightX"] = box.Left + box.Width * 0.7, ["eyeRightY"] = box.Top + box.Height * 0.4,
                        ["quality"] = quality, ["ProcessedPersons"] = 0, ["ProcessedPersonsDuration"] = 0,
                        ["PersonList"] = new JArray(),
                    });
                Console.WriteLine("faceserver: {0}x{1} image, {2}", bmp.Width, bmp.Height,
                    faces.Count == 0 ? "no face" : string.Format("face {0} quality {1:0.00}", box, quality));
            }
            reply(ctx, 200, new JObject { ["FaceList"] = faces, ["ProcessedFindFacesDuration"] = 0 }.ToString());
        }

        static bool findFace(Bitmap bmp, out Rectangle box, out double quality)
        {
            Func<Color, double> lum = c => 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;
            double border = 0;
            int n = 0;
            for (int x = 0; x < bmp.Width; x++) { border += lum(bmp.GetPixel(x, 0)) + lum(bmp.GetPixel(x, bmp.Height - 1)); n += 2; }
            for (int y = 0; y < bmp.Height; y++) { border += lum(bmp.GetPixel(0, y)) + lum(bmp.GetPixel(bmp.Width - 1, y)); n += 2; }
            border /= n;
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1, count = 0;
            for (int y = 0; y < bmp.Height; y++)
                for (int x = 0; x < bmp.Width; x++)
                    if (Math.Abs(lum(bmp.GetPixel(x, y)) - border) > 48)
                    {
                        left = Math.Min(left, x); right = Math.Max(right, x);
                        top = Math.Min(top, y); bottom = Math.Max(bottom, y);
                        count++;
                    }
            box = right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
            quality = box.IsEmpty ? 0 : (double)count / (box.Width * box.Height);
            return box.Width >= 32 && box.Height >= 32;
        }

        static void reply(HttpListenerContext ctx, int status, string json)
        {
            var data = Encoding.UTF8.GetBytes(json);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
        }
    }
}

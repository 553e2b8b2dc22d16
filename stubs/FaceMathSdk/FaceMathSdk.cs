// Stands in for the terminal maker's face SDK (Torlarel.FaceMathSDK), which can't be had, with
// only the members 007_QuadeDor calls. The "face" of a photo is its non-blank area; its template
// is that area shrunk to 16x16 gray levels; two templates match when their mean difference is small.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Torlarel.FaceMathSDK
{
    public enum Algo { Algo2 = 2, Algo5 = 5 }

    public struct Rect { public int x, y, width, height; }
    public struct Quality { public float blurriness; }
    public struct HeadPose { public float pitch, yaw, roll; }
    public struct MaskResult { public bool present; }
    public class Detection { public Rect rect; }

    public class RGBImage : IDisposable
    {
        internal readonly Bitmap Bitmap;
        public RGBImage(Bitmap bitmap) { Bitmap = new Bitmap(bitmap); }
        public void Dispose() { Bitmap.Dispose(); }
    }

    public class Engine : IDisposable
    {
        public Engine(string dataPath) { IsInited = true; }
        public bool IsInited { get; private set; }
        public int LastError { get; private set; }
        public void SetExtractorAlgo(int algo) { }

        static bool blank(Color c) { return c.R > 240 && c.G > 240 && c.B > 240; }

        /// <summary>One face: the box around every pixel that isn't white; none on a blank image.</summary>
        public bool DetectFace(RGBImage image, ref List<Detection> faces)
        {
            var b = image.Bitmap;
            int minX = b.Width, minY = b.Height, maxX = -1, maxY = -1;
            for (int y = 0; y < b.Height; y++)
                for (int x = 0; x < b.Width; x++)
                    if (!blank(b.GetPixel(x, y)))
                    {
                        minX = Math.Min(minX, x); maxX = Math.Max(maxX, x);
                        minY = Math.Min(minY, y); maxY = Math.Max(maxY, y);
                    }
            if (maxX >= 0)
                faces.Add(new Detection { rect = new Rect { x = minX, y = minY, width = maxX - minX + 1, height = maxY - minY + 1 } });
            return true;
        }

        public bool EstimateHeadPose(RGBImage image, Detection detection, ref HeadPose pose) { pose = new HeadPose(); return true; }
        public bool EstimateQuality(RGBImage image, Detection detection, ref Quality quality) { quality.blurriness = 1; return true; }
        public bool EstimateMaskResult(RGBImage image, Detection detection, ref MaskResult mask) { mask.present = false; return true; }

        public bool ExtractTemplate(RGBImage image, Detection detection, out byte[] template)
        {
            var r = detection.rect;
            template = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                var c = image.Bitmap.GetPixel(r.x + (i % 16) * r.width / 16, r.y + (i / 16) * r.height / 16);
                template[i] = (byte)((c.R + c.G + c.B) / 3);
            }
            return true;
        }

        public void Dispose() { IsInited = false; }
    }

    public class IdentifyCollection
    {
        readonly List<KeyValuePair<int, byte[]>> _templates = new List<KeyValuePair<int, byte[]>>();
        public void Add(int user_id, byte[] templ) { _templates.Add(new KeyValuePair<int, byte[]>(user_id, templ)); }
        public int Count { get { return _templates.Count; } }
        public void Clear() { _templates.Clear(); }
        internal KeyValuePair<int, byte[]> At(int i) { return _templates[i]; }
    }

    public class Matcher : IDisposable
    {
        public struct IdentifyCandidate { public int index; public int user_id; public int distance; }

        public Matcher(string dataPath) { IsInited = true; }
        public bool IsInited { get; private set; }
        public int LastError { get; private set; }

        /// <summary>Templates whose mean gray difference is under 10 levels, nearest first.</summary>
        public bool Identify(byte[] template, IdentifyCollection collection, ref List<IdentifyCandidate> candidates, int max_candidate_size)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                var t = collection.At(i).Value;
                if (t.Length != template.Length || t.Length == 0) continue;
                int d = (int)Enumerable.Range(0, t.Length).Average(k => Math.Abs(t[k] - template[k]));
                if (d < 10) candidates.Add(new IdentifyCandidate { index = i, user_id = collection.At(i).Key, distance = d });
            }
            candidates.Sort((a, b) => a.distance.CompareTo(b.distance));
            if (candidates.Count > max_candidate_size) candidates.RemoveRange(max_candidate_size, candidates.Count - max_candidate_size);
            return true;
        }

        public void Dispose() { IsInited = false; }
    }
}
